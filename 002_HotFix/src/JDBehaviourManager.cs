/*
 * A lazily created singleton that tracks plain behaviours per GameObject and ticks those
 * implementing IUpdate. AddBehaviour builds the instance, binds it, files it in DictBehaviours,
 * makes sure a JDBehaviourBridge component exists and registers it for updates. The bridge's
 * destroy listener then runs OnDestroy, which calls each behaviour's OnDestroy, drops the entry
 * and stops the object's coroutines. Destroy clears both collections and forgets the instance, so
 * the next Instance access starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class JDBehaviourManager
{
    private static JDBehaviourManager _instance;

    private readonly List<IUpdate> UpdateList = new List<IUpdate>();

    private readonly Dictionary<GameObject, List<JDBehaviour>> DictBehaviours =
        new Dictionary<GameObject, List<JDBehaviour>>();

    public static JDBehaviourManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new JDBehaviourManager();
            }
            return _instance;
        }
    }
    
    public static void Destroy()
    {
        if(_instance != null)
            _instance.Clear();
        _instance = null;
    }

    public static void RegisterOnDestroy(GameObject gameObject, Action<GameObject> onDestroy)
    {
        // When no bridge exists yet, the manager's own cleanup listener is added before onDestroy.
        // A bridge added by TryInitBridge already carries that listener.
        var bridge = gameObject.GetComponent<JDBehaviourBridge>();
        if (bridge == null)
        {
            bridge = gameObject.AddComponent<JDBehaviourBridge>();
            bridge.AddDestroyListener(Instance.OnDestroy);
        }
        bridge.AddDestroyListener(onDestroy);
    }

    public void Update()
    {
        if (UpdateList != null)
        {
            //必须倒序循环
            for (int i = UpdateList.Count - 1; i >= 0; i--)
            {
                var item = UpdateList[i];
                // Walking backward lets RemoveAt drop a dead entry without shifting entries not
                // yet visited. Entries whose object is gone are removed, while inactive ones are
                // skipped but kept.
                if (item == null || item.gameObject == null)
                {
                    UpdateList.RemoveAt(i);
                }
                else if (item.gameObject.activeInHierarchy)
                {
                    item.Update();
                }
            }
        }
    }

    /// <summary>
    /// getInstance的对象默认注册update接口
    /// </summary>
    public static void RegisterUpdateBehaviour(IUpdate behaviour)
    {
        // Duplicates are not checked, so registering the same behaviour twice makes it update
        // twice per call.
        Instance.UpdateList.Add(behaviour);
    }

    public T AddBehaviour<T>(GameObject go) where T : JDBehaviour
    {
        return (T)AddBehaviour(go, typeof(T));
    }

    public JDBehaviour AddBehaviour(GameObject go, Type type)
    {
        // Activator.CreateInstance needs a public parameterless constructor on the type. EnableNew
        // is true only across that call.
        JDBehaviour.EnableNew = true;
        var behaviour = (JDBehaviour)Activator.CreateInstance(type);
        JDBehaviour.EnableNew = false;
        behaviour.gameObject = go;
        List<JDBehaviour> behaviours;
        // Several behaviours, even of the same type, can share one object, and they are kept in
        // add order.
        if (DictBehaviours.TryGetValue(go, out behaviours))
        {
            behaviours.Add(behaviour);
        }
        else
        {
            DictBehaviours.Add(go, new List<JDBehaviour>() { behaviour });
        }
        TryInitBridge(go);

        if (behaviour is IUpdate)
        {
            RegisterUpdateBehaviour(behaviour as IUpdate);
        }

        return behaviour;
    }

    public void TryInitBridge(GameObject go)
    {
        if (go.GetComponent<JDBehaviourBridge>() == null)
        {
            go.AddComponent<JDBehaviourBridge>().AddDestroyListener(OnDestroy);
        }
    }

    private void OnDestroy(GameObject go)
    {
        // Runs from the bridge's destroy listener. The count is read once, so behaviours added
        // during these OnDestroy calls are not visited.
        List<JDBehaviour> behaviours;
        if (DictBehaviours.TryGetValue(go, out behaviours))
        {
            for (int i = 0, n = behaviours.Count; i < n; i++)
            {
                behaviours[i].OnDestroy();
            }
        }
        DictBehaviours.Remove(go);
        JDCoroutine.Instance.StopCoroutines(go);
    }

    public T GetBehaviour<T>(GameObject go) where T : JDBehaviour
    {
        List<JDBehaviour> behaviours;
        if (DictBehaviours.TryGetValue(go, out behaviours))
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                var jdBehaviour = behaviours[i];
                if (jdBehaviour is T)
                {
                    return jdBehaviour as T;
                }
            }
        }
        return null;
    }

    public object[] GetBehaviours(GameObject go)
    {
        // Returns null, not an empty array, for an object with no behaviours.
        List<JDBehaviour> behaviours;
        if (DictBehaviours.TryGetValue(go, out behaviours))
        {
            object[] behaviourArray = new object[behaviours.Count];
            for (int i = 0; i < behaviours.Count; i++)
            {
                behaviourArray[i] = behaviours[i];
            }
            return behaviourArray;
        }
        return null;
    }

    private void Clear()
    {
        UpdateList.Clear();
        DictBehaviours.Clear();
    }
}
