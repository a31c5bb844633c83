using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the alert windows: a message text, buttons that close the alert, and the list of the
/// alerts showing now.
/// </summary>
public class _AlertBase : MonoBehaviour
{
    public static readonly List<_AlertBase> Showing = new List<_AlertBase>();

    protected virtual void OnEnable()
    {
        Showing.Add(this);
    }

    protected virtual void OnDisable()
    {
        Showing.Remove(this);
    }

    public virtual void SetText(string msg)
    {
        transform.Find("Text").GetComponent<Text>().text = msg;
    }

    public virtual void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows label on the button at path, or hides the button when label is null. A click runs
    /// onClick, then closes the alert.
    /// </summary>
    public void SetButton(string path, string label, Action onClick)
    {
        var button = transform.Find(path).GetComponent<Button>();
        button.gameObject.SetActive(label != null);
        button.GetComponentInChildren<Text>().text = label;
        button.onClick.AddListener(() =>
        {
            if (onClick != null)
            {
                onClick();
            }
            Close();
        });
    }

    /// <summary>
    /// An alert with a title, a message and up to two buttons; it closes by itself after
    /// closeTimeMs when that is above 0.
    /// </summary>
    public static _AlertBase SelectAlert(string title, string msg, string ok, string cancel, Action onOk = null, Action onCancel = null, long closeTimeMs = 0)
    {
        var alert = JDResources.LoadInstance<GameObject>("AlertSelect").AddComponent<_AlertBase>();
        alert.transform.Find("Title").GetComponent<Text>().text = title;
        alert.SetText(msg);
        alert.SetButton("Btn_Ok", ok, onOk);
        alert.SetButton("Btn_Cancel", cancel, onCancel);
        if (closeTimeMs > 0)
        {
            Destroy(alert.gameObject, closeTimeMs / 1000f);
        }
        return alert;
    }
}
