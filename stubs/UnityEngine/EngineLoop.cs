// Stand-in of the engine: the frame loop. This is the stand-in's host hook: the host (player/) calls EngineLoop.Frame() once per frame;
// a frame advances Time, runs pending Start, Update, coroutines, Invoke timers, LateUpdate, the destroy queue, then end-of-frame work
// (WaitForEndOfFrame, scene loads).
// An exception in a script is logged and does not stop the loop, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float rate)> s_invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> s_destroy = new List<(Object, float)>();
        static readonly List<Action> s_endOfFrame = new List<Action>();
        static int s_tick;
        const int UpdatePhase = 0, EndPhase = 1;

        /// <summary>True once Application.Quit was called: the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static void Register(MonoBehaviour m) => s_behaviours.Add(m);

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.Advance();
            s_behaviours.RemoveAll(m => m.destroyed);
            var all = s_behaviours.ToArray();
            foreach (var m in all)
                if (!m.started && m.enabled && m.live) { m.started = true; m.Call("Start"); }
            if (Time.frameCount == 1) Broadcast("OnApplicationFocus", true);
            // No FixedUpdate is ever called in this loop, unlike Unity, which runs FixedUpdate in
            // fixedDeltaTime steps before Update; fixedDeltaTime here is only a stored value.
            foreach (var m in all) if (m.started && m.enabled && m.live) m.Call("Update");
            RunCoroutines(UpdatePhase);
            foreach (var inv in s_invokes.ToArray())
            {
                if (inv.at > Time.time || !s_invokes.Remove(inv)) continue;
                if (inv.rate >= 0) s_invokes.Add((inv.owner, inv.method, inv.at + Math.Max(inv.rate, 0.0001f), inv.rate));
                if (!inv.owner.destroyed) inv.owner.Call(inv.method);
            }
            foreach (var m in all) if (m.started && m.enabled && m.live) m.Call("LateUpdate");
            foreach (var d in s_destroy.ToArray())
                if (d.at <= Time.time) { s_destroy.Remove(d); Object.DestroyNow(d.obj); }
            s_tick++;
            RunCoroutines(EndPhase);
            var eof = s_endOfFrame.ToArray();
            s_endOfFrame.Clear();
            foreach (var a in eof) Run(a);
            s_tick++;
        }

        /// <summary>Sends a message (OnApplicationFocus, OnApplicationPause, OnApplicationQuit) to every live script.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var m in s_behaviours.ToArray()) if (m.live) m.Call(message, args);
        }

        static void Run(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
        internal static void AtEndOfFrame(Action a) => s_endOfFrame.Add(a);
        internal static void QueueDestroy(Object obj, float at) => s_destroy.Add((obj, at));

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            c.stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, object which)
        {
            foreach (var c in s_coroutines.ToArray())
                if (c.owner == (object)owner && (which == null || which == c || which == c.routine || which is string s && s == c.method))
                { c.done = true; s_coroutines.Remove(c); }
        }

        static void RunCoroutines(int phase)
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.live) { c.done = true; s_coroutines.Remove(c); continue; }
                if (Ready(c, phase)) Step(c);
            }
        }
        static bool Ready(Coroutine c, int phase)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return phase == EndPhase && s_tick > c.waitTick;
                case WaitForSeconds _: return phase == UpdatePhase && Time.time >= c.waitUntil;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return phase == UpdatePhase && s_tick > c.waitTick;
            }
        }
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.owner); moved = false; c.stack.Clear(); }
                if (!moved)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; s_coroutines.Remove(c); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = cur;
                c.waitTick = s_tick;
                if (cur is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate) => s_invokes.Add((owner, method, Time.time + time, rate));
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            s_invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
    }

    public static class Time
    {
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static double s_last;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// In this stub timeSinceLevelLoad is always equal to time and is not reset when a scene
        /// loads, unlike Unity, which resets it.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        /// <summary>
        /// This is the raw deltaTime, without Unity's smoothing.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This follows time, not the time of the last fixed step as in Unity.
        /// </summary>
        public static float fixedTime => time;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;

        internal static void Advance()
        {
            double now = s_clock.Elapsed.TotalSeconds;
            float dt = frameCount == 0 ? 0f : Math.Min((float)(now - s_last), maximumDeltaTime);
            s_last = now;
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }
}
