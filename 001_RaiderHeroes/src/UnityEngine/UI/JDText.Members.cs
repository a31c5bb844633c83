using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class JDText
    {
        /// <summary>
        /// The child at index if there is one, else the child named name, else a new child of that
        /// name.
        /// </summary>
        protected GameObject GetGameObject(string name, int index)
        {
            if (index >= 0 && index < transform.childCount)
            {
                return transform.GetChild(index).gameObject;
            }
            var child = transform.Find(name);
            if (child != null)
            {
                return child.gameObject;
            }
            var go = new GameObject(name);
            go.transform.SetParent(transform, false);
            return go;
        }

        private readonly List<Action<JDText, string>> _hyperlinkCallbacks = new List<Action<JDText, string>>();

        public void AddHyperlinkCallback(Action<JDText, string> callback)
        {
            _hyperlinkCallbacks.Add(callback);
        }

        public void SetHyperlinkCallback(Action<JDText, string> callback)
        {
            _hyperlinkCallbacks.Clear();
            _hyperlinkCallbacks.Add(callback);
        }

        /// <summary>
        /// The number before the link url's first '|', or -1 when there is none.
        /// </summary>
        public static int GetHyperLinkType(string url)
        {
            return int.TryParse(url.Split('|')[0], out var type) ? type : -1;
        }

        public void RemoveAllHyperlinkCallback()
        {
            _hyperlinkCallbacks.Clear();
        }

        /// <summary>
        /// A click on a text with a link ("&lt;MixType=Link ... Url=3|a&amp;b&gt;") hands the link's
        /// url to the hyperlink callbacks; other clicks go on to the parents.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            var link = Regex.Match(text ?? "", @"<MixType=Link [^>]*Url=([^ >]+)");
            if (!link.Success || _hyperlinkCallbacks.Count == 0)
            {
                PassEvent(eventData, ExecuteEvents.pointerClickHandler);
                return;
            }
            foreach (var callback in _hyperlinkCallbacks.ToArray())
            {
                callback(this, link.Groups[1].Value);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            PassEvent(eventData, ExecuteEvents.pointerDownHandler);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            PassEvent(eventData, ExecuteEvents.pointerUpHandler);
        }
    }
}
