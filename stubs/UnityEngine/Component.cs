// Stand-in of the engine: Component, Behaviour and MonoBehaviour with the script lifecycle (Awake, OnEnable, Start, Update, ...), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string t) => _gameObject.tag == t;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public Component GetComponent(string type) => _gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
        public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => _gameObject.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; (this as MonoBehaviour)?.EnabledChanged(); }
        }
        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;
        public bool useGUILayout { get; set; } = true;
        internal bool live => !destroyed && gameObject.live;

        internal void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Register(this);
                Call("Awake");
                if (destroyed || !gameObject.live) return;
            }
            if (enabled && !onEnabled) { onEnabled = true; Call("OnEnable"); }
        }
        internal void Deactivated()
        {
            if (onEnabled) { onEnabled = false; Call("OnDisable"); }
            EngineLoop.StopCoroutines(this, null);
        }
        internal void EnabledChanged()
        {
            if (!awoken || !gameObject.live) return;
            if (enabled && !onEnabled) { onEnabled = true; Call("OnEnable"); }
            else if (!enabled && onEnabled) { onEnabled = false; Call("OnDisable"); }
        }
        internal void Destroyed()
        {
            if (destroyed) return;
            if (onEnabled) { onEnabled = false; Call("OnDisable"); }
            if (awoken) Call("OnDestroy");
            destroyed = true;
            EngineLoop.StopCoroutines(this, null);
            EngineLoop.CancelInvoke(this, null);
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var mi)) return mi;
            for (var t = type; mi == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return s_methods[(type, name)] = mi;
        }
        /// <summary>Calls the script's message by name as the engine does; an exception is logged and does not stop the caller.</summary>
        internal object Call(string message, params object[] args)
        {
            var mi = Method(GetType(), message);
            int n = mi?.GetParameters().Length ?? 0;
            if (mi == null || n > args.Length) return null;
            try
            {
                var r = mi.Invoke(this, n == 0 ? null : args);
                if (r is IEnumerator e && gameObject.live) return StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, this); }
            catch (ArgumentException e) { Debug.LogException(e, this); }
            return null;
        }
        internal void CallMessage(string message, object value) => Call(message, value == null ? new object[0] : new[] { value });

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!live)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return EngineLoop.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var mi = Method(GetType(), methodName);
            var r = (IEnumerator)mi.Invoke(this, mi.GetParameters().Length == 0 ? null : new[] { value });
            // On an inactive object this overload returns null without logging the error that the
            // IEnumerator overload logs, and only after the method has already been invoked; Unity
            // logs that error for both overloads.
            return live ? EngineLoop.Start(this, r, methodName) : null;
        }
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(this, routine);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, routine);
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, null);

        public void Invoke(string methodName, float time) => EngineLoop.Invoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => EngineLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
