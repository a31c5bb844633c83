// A small replacement of the DOTween library (DG.Tweening), written from the project's callers:
// the statics, enums and delegates they use, and the hidden component whose Update advances every
// running tween on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InQuart, OutQuart, InExpo, OutCirc, OutElastic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear }
    public enum LogBehaviour { Default, ErrorsOnly }

    public static class DOTween
    {
        public static bool defaultAutoKill = true;
        public static LogBehaviour logBehaviour = LogBehaviour.Default;

        // The tweens that run on their own (a tween put in a Sequence is run by it).
        internal static readonly List<Tween> Running = new List<Tween>();
        static DOTweenComponent _runner;

        internal static void Add(Tween t)
        {
            if (_runner == null)
            {
                var go = new GameObject("[DOTween]");
                _runner = go.AddComponent<DOTweenComponent>();
                Object.DontDestroyOnLoad(go);
            }
            Running.Add(t);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, (a, b, e) => (int)System.Math.Round(a + (b - a) * e), (a, b) => a + b);
        }

        /// <summary>Kills the running tweens whose target or id is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        public static int Pause(object targetOrId)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Pause();
            return found.Count;
        }

        static List<Tween> Find(object targetOrId)
        {
            return targetOrId == null ? new List<Tween>() : Running.FindAll(t => Equals(t.target, targetOrId) || Equals(t.id, targetOrId));
        }

        /// <summary>Drops every tween without calling its callbacks.</summary>
        public static void Clear(bool destroy = false)
        {
            foreach (var t in Running) t.active = false;
            Running.Clear();
        }
    }

    /// <summary>Advances every running tween once a frame, by the scaled or the unscaled frame time.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (var t in DOTween.Running.ToArray())
            {
                if (!t.active || !t.playing) continue;
                try
                {
                    t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (System.Exception e)
                {
                    // As the library's safe mode: a tween whose target or callback fails is killed.
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
                    t.Kill();
                }
            }
        }
    }
}
