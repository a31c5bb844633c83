/*
 * Gives plain C# classes a MonoBehaviour-like life bound to a GameObject without making them Unity
 * components. Instances are made only through JDBehaviourManager.AddBehaviour, which raises
 * EnableNew around construction and sets gameObject. BehaviourExtensions then calls Awake, and the
 * manager calls OnDestroy when the object's bridge reports destruction. Coroutines and delays go
 * through JDCoroutine and ZensaDexObjectTimer, keyed by the bound gameObject.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class JDBehaviour
{
    private Transform _transform;
    private GameObject _gameObject;

    /// <summary>
    /// Raised only while the manager constructs an instance. The constructor throws whenever it is
    /// false, which blocks direct new calls.
    /// </summary>
    public static bool EnableNew
    {
        get;
		set;
    }

    /// <summary>
    /// Each setter fills the other field from the value, so transform and gameObject refer to the
    /// same object. Assigning null throws on that lookup.
    /// </summary>
    public Transform transform
    {
        get { return _transform; }
        set
        {
            _transform = value;
            _gameObject = _transform.gameObject;
        }
    }

    public GameObject gameObject
    {
        get { return _gameObject; }
        set
        {
            _gameObject = value;
            _transform = _gameObject.transform;
        }
    }

    protected JDBehaviour()
    {
        if (!EnableNew)
        {
            throw new Exception("Shouldn't new JDBehaviour, use GameObject.AddBehaviour() instead!");
        }
    }

    public virtual void Awake()
    {
    }
     
    public virtual void OnDestroy()
    {
    }

    public void StartCoroutine(IEnumerator routine)
    {
        JDCoroutine.Instance.StartCoroutine(gameObject, routine);
    }

    public void StopAllCoroutines()
    {
        JDCoroutine.Instance.StopCoroutines(gameObject);
    }

    /// <summary>
    /// Goes through a one-shot interval timer of FrameTime (1/30 s), so the callback waits for that
    /// time to pass rather than for exactly one frame.
    /// </summary>
    public void PerformInNextFrame(Action callback)
    {
        ZensaDexObjectTimer.PerformInNextFrame(gameObject, callback);
    }

    /// <summary>
    /// Unlike PerformInNextFrame, this waits one JDCoroutine step and skips the callback if the
    /// object was destroyed in the meantime.
    /// </summary>
    public void NextFrameBehaviour(Action callback)
    {
        StartCoroutine(NextFrameAlive(callback));
    }

    protected IEnumerator NextFrameAlive(Action callback)
    {
        yield return null;
        if (IsAlive() && callback != null)
        {
            callback();
        }
    }

    public void PerformWithDelay(float time, Action callback)
    {
        StartCoroutine(JDCoroutine.Delay(time, callback));
    }

    public T GetComponent<T>()
    {
        return gameObject.GetComponent<T>();
    }

    public T GetComponentInChildren<T>()
    {
        return gameObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// 按路径查找 trans 下的节点或组件；logMissing 为 true 时找不到会输出警告
    /// </summary>
    protected static T Find<T>(Transform trans, string path, bool logMissing = true) where T : Object
    {
        return trans.Find<T>(path, logMissing);
    }

    /// <summary>
    /// 按路径查找本节点下的节点或组件
    /// </summary>
    protected T Find<T>(string path, bool isRecursively = false) where T : Object
    {
        return transform.Find<T>(path, isRecursively);
    }

    protected static T AddBehaviour<T>(GameObject go) where T : JDBehaviour
    {
        return go.AddBehaviour<T>();
    }

    public static T Instantiate<T>(T original) where T : Object
    {
        return Object.Instantiate(original);
    }

    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object
    {
        return Object.Instantiate(original, parent, worldPositionStays);
    }

    public bool IsAlive()
    {
        // Relies on Unity's overloaded null check, which also reports destroyed objects as null.
        return (gameObject != null);
    }

    public bool IsDestroyed()
    {
        return !IsAlive();
    }

    /// <summary>
    /// Lets code test a behaviour with if (b); the result is false for a null reference or for an
    /// unset or destroyed gameObject.
    /// </summary>
    public static implicit operator bool(JDBehaviour source)
    {
        return source != null && source.gameObject != null;
    }

    public static void Destroy(GameObject go)
    {
        // Stops the object's coroutines right away, since Object.Destroy only takes effect later
        // in the frame.
        JDCoroutine.Instance.StopCoroutines(go);
        Object.Destroy(go);
    }
}

public static class BehaviourExtensions
{
    public static T AddBehaviour<T>(this GameObject gameObject) where T:JDBehaviour
    {
        // Awake runs only after the manager has bound gameObject and registered the behaviour, so
        // Awake can already use gameObject, transform and coroutines.
        var item = JDBehaviourManager.Instance.AddBehaviour<T>(gameObject);
        item.Awake();
        return item;
    }

    public static JDBehaviour AddBehaviour(this GameObject gameObject, Type type)
    {
        var item = JDBehaviourManager.Instance.AddBehaviour(gameObject, type);
        item.Awake();
        return item;
    }

    public static T GetBehaviour<T>(this GameObject gameObject) where T : JDBehaviour
    {
        // Returns the first registered behaviour assignable to T, in add order, or null.
        return JDBehaviourManager.Instance.GetBehaviour<T>(gameObject);
    }
}
