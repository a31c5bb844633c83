/*
 * Adds asset-loading and child-component helpers to the Text subclass, plus PassEvent for
 * forwarding pointer events upward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class JDText : Text, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Returns default(T), which is null for these reference types, whatever path is given.
        /// </summary>
        protected T LoadConfigAssets<T>(string path) where T : Object
        {
            return default(T);
        }

        /// <summary>
        /// UI图片等资源, 编辑器下和打包时候走其他加载流程，FileSystem模块
        /// </summary>
        /// <param name="loadPath"> resources下相对路径 </param>
        protected T LoadAssets<T>(string loadPath) where T : Object
        {
            return JDResources.Load<T>(loadPath);
        }

        /// <summary>
        /// 获取双系对象子节点 如没有则添加
        /// </summary>
        /// <param name="index">优先拿对象</param>
        protected T GetOrAddComponent<T>(string name, int index) where T : Component
        {
            // Reuses an existing T on the node returned by GetGameObject and adds one only when
            // none is present, so repeated calls return the same component.
            GameObject result = GetGameObject(name, index);
            T item = result.GetComponent<T>();
            if (item == null)
            {
                item = result.AddComponent<T>();
            }
            return item;
        }

        public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler
        {
            // ExecuteHierarchy starts at the parent and walks upward to the first handler of T, so
            // this label's own handler is skipped; with no parent nothing happens.
            if (gameObject != null && gameObject.transform.parent != null)
                ExecuteEvents.ExecuteHierarchy(gameObject.transform.parent.gameObject, data, function);
        }
    }
}
