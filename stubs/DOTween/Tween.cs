// A small replacement of the DOTween library (DG.Tweening), written from the project's callers:
// a Tween plays its duration (after its delay) loops times, easing its value from start to end;
// a Tweener changes one value, a Sequence plays tweens and callbacks on a timeline; EaseManager
// gives each ease its curve.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object target;
        public object id;
        internal bool active = true, playing = true, started, complete, isSequenced, isRelative;
        internal bool isIndependentUpdate, autoKill = DOTween.defaultAutoKill;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // Reads the start values, the first time the tween plays.
        internal abstract void Startup();

        // Sets the value at the eased fraction e of one loop (played backwards when back is set).
        internal abstract void Apply(float e, float prevTime, bool back, bool callbacks);

        internal void Advance(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            Goto(position + dt, true);
        }

        /// <summary>Goes to position p of the whole tween (all its loops), calling the callbacks on the way.</summary>
        internal void Goto(float p, bool callbacks)
        {
            var full = FullDuration;
            var end = p >= full;
            if (end) p = full;
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            int prevLoop = LoopOf(position), loop = end ? loops - 1 : LoopOf(p);
            var prevTime = position - prevLoop * duration;
            if (loop != prevLoop && loopType == LoopType.Restart) prevTime = -1;
            var inLoop = end ? duration : p - loop * duration;
            position = p;
            complete = end;
            var back = loopType == LoopType.Yoyo && loop % 2 == 1;
            var t = duration > 0 ? inLoop / duration : 1;
            Apply(EaseManager.Evaluate(ease, null, back ? 1 - t : t, 1, 0, 0), prevTime, back, callbacks);
            onUpdate?.Invoke();
            for (var i = prevLoop; i < (end ? loops : loop); i++) onStepComplete?.Invoke();
            if (end)
            {
                playing = false;
                onComplete?.Invoke();
                if (autoKill && !isSequenced) DoKill(false);
            }
        }

        int LoopOf(float p) => duration > 0 ? (int)(p / duration) : 0;

        internal void DoKill(bool completeFirst)
        {
            if (!active || isSequenced) return;
            if (completeFirst) DoComplete(true);
            if (!active) return;
            active = false;
            DOTween.Running.Remove(this);
            onKill?.Invoke();
        }

        internal void DoComplete(bool withCallbacks)
        {
            if (active && !complete && loops >= 0) Goto(FullDuration, withCallbacks);
        }

        /// <summary>Back to the start values and playing again from the start (delay included).</summary>
        internal void DoRestart()
        {
            if (started) Rewind();
            position = elapsedDelay = 0;
            complete = false;
            playing = true;
        }

        internal virtual void Rewind()
        {
            Apply(EaseManager.Evaluate(ease, null, 0, 1, 0, 0), 0, false, false);
        }
    }

    public class Tweener : Tween
    {
        Action startup;
        Action<float> apply;

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var t = new Tweener { target = target, duration = duration };
            T start = default(T), end = endValue;
            t.startup = () =>
            {
                start = getter();
                if (t.isRelative) end = add(start, endValue);
            };
            t.apply = e => setter(e == 1 ? end : lerp(start, end, e));
            DOTween.Add(t);
            return t;
        }

        // A tween of its own kind (a punch, a shake, a blendable move): startup and apply given by the caller.
        internal static Tweener Make(object target, float duration, Action startup, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
            DOTween.Add(t);
            return t;
        }

        internal override void Startup() => startup();

        internal override void Apply(float e, float prevTime, bool back, bool callbacks) => apply(e);
    }

    public sealed class Sequence : Tween
    {
        // One tween or callback of the timeline, starting at time at.
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsert, time = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal Sequence Insert(float at, Tween t)
        {
            if (t == null || t.isSequenced) return this;
            DOTween.Running.Remove(t);
            t.isSequenced = true;
            at += t.delay;
            t.delay = 0;
            if (t.loops < 0) t.loops = 1;
            lastInsert = at;
            items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        internal Sequence InsertCallback(float at, TweenCallback callback)
        {
            items.Add(new Item { at = at, callback = callback });
            duration = Math.Max(duration, at);
            return this;
        }

        internal Sequence Prepend(float interval, Tween t)
        {
            foreach (var item in items) item.at += interval;
            duration += interval;
            return t == null ? this : Insert(0, t);
        }

        internal Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal float LastInsert => lastInsert;

        internal override void Startup() { }

        internal override void Apply(float e, float prevTime, bool back, bool callbacks)
        {
            // A new Restart loop first takes every tween back to its start.
            if (prevTime < 0 && time >= 0) Rewind();
            var to = e * duration;
            var forward = to >= time;
            var order = forward ? items : Enumerable.Reverse(items).ToList();
            foreach (var item in order)
            {
                if (item.callback != null)
                {
                    if (forward && callbacks && item.at > time && item.at <= to) item.callback();
                    continue;
                }
                var tw = item.tween;
                if (!tw.active) continue;
                var local = Math.Min(Math.Max(to - item.at, 0), tw.FullDuration);
                if (forward ? to >= item.at && !(tw.started && tw.complete) : tw.started && tw.position > local)
                    tw.Goto(local, callbacks);
            }
            time = to;
        }

        internal override void Rewind()
        {
            for (var i = items.Count - 1; i >= 0; i--)
            {
                var tw = items[i].tween;
                if (tw != null && tw.started)
                {
                    tw.Rewind();
                    tw.position = 0;
                    tw.complete = false;
                }
            }
            time = -1;
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        /// <summary>The eased fraction at time of duration (amplitude and period are not used by these eases).</summary>
        public static float Evaluate(Ease easeType, EaseFunction customEase, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (customEase != null) return customEase(time, duration, overshootOrAmplitude, period);
            var t = duration > 0 ? time / duration : 1;
            const double HalfPi = Math.PI / 2;
            switch (easeType)
            {
                case Ease.InSine: return (float)(1 - Math.Cos(t * HalfPi));
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                // Eases not listed here, such as the Back and Bounce eases, come out linear in
                // this stub, unlike DOTween, which gives each of them its own curve.
                default: return t;
            }
        }
    }
}
