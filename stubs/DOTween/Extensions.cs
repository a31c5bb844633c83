// A small replacement of the DOTween library (DG.Tweening), written from the project's callers:
// the settings and controls of a tween (null-safe, as the library's), the Sequence builders and the
// DO... shortcuts on the engine's components.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        static bool Ok(Tween t) => t != null && t.active;

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (Ok(t)) t.ease = ease; return t; }
        /// <summary>
        /// The stub sets the loops even on a tween that has already started, while DOTween ignores
        /// SetLoops once a tween has started.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (Ok(t)) { t.loops = loops; t.loopType = loopType; }
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (Ok(t)) t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (Ok(t)) t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (Ok(t)) t.isRelative = isRelative; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (Ok(t)) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (Ok(t)) t.target = target; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) => Ok(s) ? s.Insert(s.duration, t) : s;
        public static Sequence Join(this Sequence s, Tween t) => Ok(s) ? s.Insert(s.LastInsert, t) : s;
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => Ok(s) ? s.Insert(atPosition, t) : s;
        public static Sequence AppendInterval(this Sequence s, float interval) => Ok(s) ? s.AppendInterval(interval) : s;
        public static Sequence PrependInterval(this Sequence s, float interval) => Ok(s) ? s.Prepend(interval, null) : s;
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => Ok(s) ? s.InsertCallback(s.duration, callback) : s;
        public static Sequence PrependCallback(this Sequence s, TweenCallback callback) => Ok(s) ? s.InsertCallback(0, callback) : s;
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => Ok(s) ? s.InsertCallback(atPosition, callback) : s;
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
        public static void Complete(this Tween t) => t?.DoComplete(false);
        public static void Complete(this Tween t, bool withCallbacks) => t?.DoComplete(withCallbacks);
        public static void Restart(this Tween t) { if (t != null && t.active) t.DoRestart(); }
        public static void Rewind(this Tween t) { if (t != null && t.active) { t.DoRestart(); t.playing = false; } }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active && !t.complete) t.playing = true; return t; }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.complete;
    }

    public static class ShortcutExtensions
    {
        static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, getter, setter, endValue, duration, (a, b, e) => Snap(a + (b - a) * e, snapping), (a, b) => a + b);
        }

        static Tweener Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, getter, setter, endValue, duration,
                (a, b, e) => new Vector3(Snap(a.x + (b.x - a.x) * e, snapping), Snap(a.y + (b.y - a.y) * e, snapping), Snap(a.z + (b.z - a.z) * e, snapping)),
                (a, b) => a + b);
        }

        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        static Vector3 SetAxis(Vector3 v, int axis, float value)
            => new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);

        // Rotations tween the euler angles: FastBeyond360 to the angles as given, the AxisAdd modes
        // (and SetRelative) by them, Fast the shortest way.
        static Tweener Rotate(Transform t, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 start = Vector3.zero, end = endValue;
            Tweener tw = null;
            tw = Tweener.Make(t, duration, () =>
            {
                start = local ? t.localEulerAngles : t.eulerAngles;
                if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd || tw.isRelative) end = start + endValue;
                else if (mode == RotateMode.Fast) end = start + new Vector3(Shortest(endValue.x - start.x), Shortest(endValue.y - start.y), Shortest(endValue.z - start.z));
            }, e =>
            {
                var v = start + (end - start) * e;
                if (local) t.localEulerAngles = v; else t.eulerAngles = v;
            });
            return tw;
        }

        static float Shortest(float d) => ((d % 360) + 540) % 360 - 180;

        // A value that swings out by amount and back, ending where it began.
        static Tweener Swing(Transform t, float duration, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Func<float, Vector3> offset)
        {
            var start = Vector3.zero;
            return Tweener.Make(t, duration, () => start = getter(), e => setter(start + offset(e)));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Vector(t, () => t.position, v => t.position = v, endValue, duration, snapping);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.position.x, x => t.position = SetAxis(t.position, 0, x), endValue, duration, snapping);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.position.y, y => t.position = SetAxis(t.position, 1, y), endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.localPosition.x, x => t.localPosition = SetAxis(t.localPosition, 0, x), endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.localPosition.y, y => t.localPosition = SetAxis(t.localPosition, 1, y), endValue, duration, snapping);
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.localPosition.z, z => t.localPosition = SetAxis(t.localPosition, 2, z), endValue, duration, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
            => Float(t, () => t.localScale.x, x => t.localScale = SetAxis(t.localScale, 0, x), endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => Float(t, () => t.localScale.y, y => t.localScale = SetAxis(t.localScale, 1, y), endValue, duration);
        public static Tweener DOScaleZ(this Transform t, float endValue, float duration)
            => Float(t, () => t.localScale.z, z => t.localScale = SetAxis(t.localScale, 2, z), endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, true, endValue, duration, mode);

        /// <summary>The local position punched toward punch and back, vibrato times, ending where it began;
        /// elasticity (0..1) is how far it swings past the start.</summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
            => Swing(t, duration, () => t.localPosition, v => t.localPosition = snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v,
                e => punch * Punch(e, vibrato, elasticity));
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => Swing(t, duration, () => t.localScale, v => t.localScale = v, e => punch * Punch(e, vibrato, elasticity));

        static float Punch(float e, int vibrato, float elasticity)
        {
            var s = (1 - e) * (float)Math.Sin(e * Math.PI * (vibrato + 1));
            return s < 0 ? s * elasticity : s;
        }

        /// <summary>The local rotation shaken by up to strength, vibrato times, dying out when fadeOut, ending where it began.</summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => Swing(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v,
                e => strength * ((fadeOut ? 1 - e : 1) * (float)Math.Sin(e * Math.PI * vibrato)));

        /// <summary>The position moved along the path's points, from where it is, at an even speed.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            // pathType is never read in this stub, so the position always runs along straight
            // segments, unlike DOTween, whose curved path types bend through the points.
            var points = new List<Vector3>();
            return Tweener.Make(t, duration, () => { points.Add(t.position); points.AddRange(path); }, e =>
            {
                var length = 0f;
                for (var i = 1; i < points.Count; i++) length += Vector3.Distance(points[i - 1], points[i]);
                var left = Math.Max(0, e) * length;
                for (var i = 1; i < points.Count; i++)
                {
                    var d = Vector3.Distance(points[i - 1], points[i]);
                    if (left <= d || i == points.Count - 1)
                    {
                        t.position = points[i - 1] + (points[i] - points[i - 1]) * (d > 0 ? Math.Min(left / d, 1) : 1);
                        return;
                    }
                    left -= d;
                }
            });
        }

        /// <summary>Adds byValue to the local position over the duration, so that it adds up with other such moves.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false)
        {
            var moved = Vector3.zero;
            return Tweener.Make(t, duration, () => { }, e =>
            {
                var to = byValue * e;
                if (snapping) to = new Vector3(Snap(to.x, true), Snap(to.y, true), Snap(to.z, true));
                t.localPosition += to - moved;
                moved = to;
            });
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => Tweener.Make(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration,
                (a, b, e) => new Vector2(Snap(a.x + (b.x - a.x) * e, snapping), Snap(a.y + (b.y - a.y) * e, snapping)), (a, b) => a + b);

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => Float(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), endValue, duration);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
            => Tweener.Make(g, () => g.color, c => g.color = c, endValue, duration, (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => Float(r, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), endValue, duration);
        public static Tweener DOFade(this Material m, float endValue, float duration)
            => Float(m, () => m.color.a, a => m.color = new Color(m.color.r, m.color.g, m.color.b, a), endValue, duration);
        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false)
            => Float(s, () => s.value, v => s.value = v, endValue, duration, snapping);
        public static Tweener DOVerticalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false)
            => Float(s, () => s.verticalNormalizedPosition, v => s.verticalNormalizedPosition = v, endValue, duration, snapping);

        /// <summary>Writes endValue into the text a letter at a time.</summary>
        public static Tweener DOText(this Text t, string endValue, float duration)
            => Tweener.Make(t, () => t.text, v => t.text = v, endValue, duration,
                (a, b, e) => b.Substring(0, Math.Min(Math.Max((int)Math.Round(b.Length * e), 0), b.Length)), (a, b) => a + b);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOPause(this Component target) => DOTween.Pause(target);
    }
}
