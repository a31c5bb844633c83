/*
 * Frame-driven tweens that advance only when their owner calls Update, each counting its own
 * elapsed time from Time.deltaTime. UpdateTween creates tweeners whose Init reads the start value
 * from the target and marks them Playing. UpdateSequence holds tweeners and plays them one at a
 * time, moving its index past ended children and taking its status from the child it updates.
 * BaseTweener keeps the shared timing state: elapsed time, timed and indefinite pauses, the End
 * status, and a completion callback that is cleared after it runs. Value and vector subclasses
 * turn the elapsed fraction into values through Easing, and the concrete tweeners write those
 * values to a Transform, Image or CanvasGroup.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Factory methods; each reads the target's current value as the start when it is called and
/// returns a tweener that is already Playing.
/// </summary>
public class UpdateTween
{
    public static UpdateSequence Sequence()
    {
        return new UpdateSequence();
    }
    public static IUpdateTweener DoLocalMove(Transform t, Vector3 endValue, float time)
    {
        var tween = new LocalMoveTweener();
        tween.Init(t, endValue, time);
        return tween;
    }
    public static IUpdateTweener DoMove(Transform t, Vector3 endValue, float time)
    {
        var tween = new MoveTweener();
        tween.Init(t, endValue, time);
        return tween;
    }
    public static IUpdateTweener DoScale(Transform t, Vector3 endValue, float time)
    {
        var tween = new ScaleTweener();
        tween.Init(t, endValue, time);
        return tween;
    }
    public static IUpdateTweener DoFade(Image t, float endValue, float time)
    {
        var tween = new FadeTweener();
        tween.Init(t, endValue, time);
        return tween;
    }
}

/// <summary>
/// Plays its children strictly one after another; only the first child that has not ended receives
/// Update calls.
/// </summary>
public class UpdateSequence : IUpdateTweener
{
    protected List<IUpdateTweener> _list;
    protected UpdateStatus _status;
    /// <summary>
    /// Index of the first child that may still be unfinished; children before it have ended.
    /// </summary>
    protected int _curIndex = 0;
    protected Action _onComplete = null;

    /// <summary>
    /// 使用sequence的各种方法插入用来做连续操作的tweener
    /// </summary>
    public UpdateSequence()
    {
        _list = new List<IUpdateTweener>();
    }
    public UpdateSequence Append(IUpdateTweener tween)
    {
        _list.Add(tween);
        return this;
    }
    public UpdateSequence AppendInterval(float interval)
    {
        var tween = new DelayTweener();
        tween.Init(interval);
        _list.Add(tween);
        return this;
    }
    public UpdateSequence AppendCallback(Action callback, float interval = 0f)
    {
        var tween = new CallbackTweener();
        tween.Init(callback, interval);
        _list.Add(tween);
        return this;
    }


    /// <summary>
    /// Inserts at the current index, ahead of the child now playing, so the new tween runs next.
    /// Example: [A, B] with A ended and the index at 1 becomes [A, C, B], and C plays before B.
    /// </summary>
    public UpdateSequence Insert(IUpdateTweener tween)
    {
        _list.Insert(_curIndex, tween);
        return this;
    }
    public UpdateSequence InsertInterval(float interval)
    {
        var tween = new DelayTweener();
        tween.Init(interval);
        _list.Insert(_curIndex, tween);
        return this;
    }
    public UpdateSequence InsertCallback(Action callback, float interval = 0f)
    {
        var tween = new CallbackTweener();
        tween.Init(callback, interval);
        _list.Insert(_curIndex, tween);
        return this;
    }

    /// <summary>
    /// Children found ended are skipped by moving the index on, and the first unended child gets
    /// one Update; if every child has ended, the sequence ends and OnLeave runs.
    /// </summary>
    public void Update()
    {
        for (int i = _curIndex, imax = _list.Count; i < imax; i++)
        {
            var curtTween = _list[i];
            if (curtTween.IsEnd())
            {
                _curIndex += 1;
                continue;
            }
            curtTween.Update();
            // Any child status other than Playing, End included, is recorded as Pause; an ended
            // child is skipped on the next call.
            if (curtTween.IsPlaying())
            {
                _status = UpdateStatus.Playing;
            }
            else
            {
                _status = UpdateStatus.Pause;
            }
            return;
        }
        _status = UpdateStatus.End;
        OnLeave();
    }
    /// <summary>
    /// Kills every unfinished child with the same flag, so child callbacks run only when isComplete
    /// is true; the index moves past the end, and the sequence's own callback either runs through
    /// OnLeave or is dropped.
    /// </summary>
    public IUpdateTweener Kill(bool isComplete = false)
    {
        for (int i = 0, imax = _list.Count; i < imax; i++)
        {
            var curt = _list[i];
            if (!curt.IsEnd())
            {
                curt.Kill(isComplete);
            }
        }

        _curIndex = _list.Count;
        _status = UpdateStatus.End;
        if (isComplete)
        {
            OnLeave();
        }
        else
        {
            _onComplete = null;
        }
        return this;
    }
    /// <summary>
    /// Completes each unfinished child in list order, which writes their end values and fires their
    /// callbacks, then runs OnLeave.
    /// </summary>
    public IUpdateTweener Complete()
    {
        for (int i = 0, imax = _list.Count; i < imax; i++)
        {
            var curt = _list[i];
            if (!curt.IsEnd())
            {
                curt.Complete();
            }
        }
        // OnLeave empties the list and returns the index to 0.
        OnLeave();
        return this;
    }

    /// <summary>
    /// 让当前这个动画直接到达终点
    /// </summary>
    /// <returns></returns>
    public IUpdateTweener FinishCurrent()
    {
        // Completes only the child at the current index; the index is not moved here, and the next
        // Update advances past that child.
        if (_curIndex >= _list.Count)
        {
            return this;
        }
        var curt = _list[_curIndex];
        if (!curt.IsEnd())
        {
            curt.Complete();
        }
        return this;
    }

    /// <summary>
    /// 暂停规定时间
    /// ！！！不要连续调用多次不规定时间的Pause()，不要连续调用多次规定时间的Pause()
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public IUpdateTweener Pause(float time)
    {
        // Only the first child that has not ended gets the pause time.
        for (int i = _curIndex, imax = _list.Count; i < imax; i++)
        {
            var curtTween = _list[i];
            if (curtTween.IsEnd())
            {
                _curIndex += 1;
                continue;
            }
            curtTween.Pause(time);
            break;
        }
        return this;
    }
    /// <summary>
    /// 永久暂停该动画，使用Resume恢复
    /// ！！！不要连续调用多次不规定时间的Pause()，不要连续调用多次规定时间的Pause()
    /// </summary>
    /// <returns></returns>
    public IUpdateTweener Pause()
    {
        // Unlike Pause(float), this pauses every remaining child indefinitely, so each later child
        // stays paused when its turn comes until Resume is called.
        for (int i = _curIndex, imax = _list.Count; i < imax; i++)
        {
            var curtTween = _list[i];
            if (curtTween.IsEnd())
            {
                _curIndex += 1;
                continue;
            }
            curtTween.Pause();
        }
        return this;
    }
    /// <summary>
    /// 恢复被Pause暂停的动画
    /// </summary>
    /// <returns></returns>
    public IUpdateTweener Resume()
    {
        for (int i = _curIndex, imax = _list.Count; i < imax; i++)
        {
            var curtTween = _list[i];
            if (curtTween.IsEnd())
            {
                _curIndex += 1;
                continue;
            }
            // Only paused children are resumed; Resume also clears any remaining timed pause.
            if (curtTween.IsPause())
            {
                curtTween.Resume();
            }
        }
        return this;
    }



    /// <summary>
    /// 设置动画完成回调
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IUpdateTweener SetComplete(Action callback)
    {
        _onComplete = callback;
        return this;
    }
    /// <summary>
    /// 设置缓动模式，sequence没有设置缓动模式的功能！！！
    /// 如果想要设置缓动，需要设置其内部的子动画
    /// </summary>
    /// <param name="easeType"></param>
    /// <returns></returns>
    public IUpdateTweener SetEase(Easing.EaseType easeType)
    {
        throw new Exception("sequence没有设置缓动模式的功能");
    }
    /// <summary>
    /// 获得内部所有没有播放的动画的总剩余时间
    /// </summary>
    /// <returns></returns>
    public float GetLeftTime()
    {
        // Example: a current child with 0.5 s left followed by a 2 s child gives 2.5; ended
        // children add 0 because BaseTweener clamps their left time.
        float time = 0;
        for (int i = _curIndex, imax = _list.Count; i < imax; i++)
        {
            var curtTween = _list[i];
            time += curtTween.GetLeftTime();
        }
        return time;
    }
    /// <summary>
    /// 得到当前动画序列的状态，手动调用
    /// </summary>
    /// <returns></returns>
    public UpdateStatus GetStatus()
    {
        return _status;
    }

    public bool IsEnd()
    {
        return _status == UpdateStatus.End;
    }
    public bool IsPlaying()
    {
        return _status == UpdateStatus.Playing;
    }
    public bool IsPause()
    {
        return _status == UpdateStatus.Pause;
    }

    /// <summary>
    /// Runs the callback once and clears it, then empties the list, so the sequence holds no
    /// children afterwards.
    /// </summary>
    protected void OnLeave()
    {
        if (_onComplete != null)
        {
            _onComplete();
            _onComplete = null;
        }
        _list.Clear();
        _curIndex = 0;
    }



}

/// <summary>
/// Shared timing state for every tweener: elapsed time against a total, pauses, and the completion
/// callback; subclasses add what they animate.
/// </summary>
public class BaseTweener : IUpdateTweener
{
    float testTime;
    /// <summary>
    /// Stores the given time divided by the speed scale, so a larger scale shortens the tween.
    /// Example: 2 seconds at scale 2 is stored as 1; a scale of zero or less is first raised to
    /// 0.0001.
    /// </summary>
    protected float _totalTime
    {
        get
        {
            return testTime;
        }
        set
        {
            if (_speedScale <= 0)
            {
                _speedScale = 0.0001f;
            }
            // The scale is applied when the time is assigned, so a later change to _speedScale
            // leaves an already stored total unchanged.
            testTime = value / _speedScale;
        }
    }
    protected float _speedScale = 1;
    protected float _passTime = 0;
    /// <summary>
    /// Remaining time of a timed pause; while it is above zero, Update counts it down instead of
    /// advancing elapsed time.
    /// </summary>
    protected float _pauseTime = 0;
    protected UpdateStatus _status;
    protected Easing.EaseType _easeType = Easing.EaseType.Linear;
    /// <summary>
    /// Set by Pause() and cleared by Resume; while it is set, Update returns at once and elapsed
    /// time stands still.
    /// </summary>
    protected bool _foreverPause = false;
    protected Action _onComplete;

    /// <summary>
    /// Kill动画，不可恢复，可选择是否执行完成函数
    /// </summary>
    /// <param name="isComplete"></param>
    /// <returns></returns>
    public virtual IUpdateTweener Kill(bool isComplete)
    {
        // Elapsed time jumps to the total, so GetLeftTime then reports 0; the callback runs only
        // when isComplete is true and is otherwise kept.
        _passTime = _totalTime;
        _status = UpdateStatus.End;
        if (isComplete)
        {
            OnLeave();
        }
        return this;
    }
    /// <summary>
    /// 动画直接完成，执行完成函数
    /// </summary>
    /// <returns></returns>
    public virtual IUpdateTweener Complete()
    {
        return Kill(true);
    }
    /// <summary>
    /// 暂停规定时间
    /// </summary>
    /// <param name="pauseTime"></param>
    /// <returns></returns>
    public virtual IUpdateTweener Pause(float pauseTime)
    {
        _pauseTime = pauseTime;
        _status = UpdateStatus.Pause;
        return this;
    }
    /// <summary>
    /// 永久暂停该动画，使用Resume恢复
    /// </summary>
    /// <returns></returns>
    public virtual IUpdateTweener Pause()
    {
        _foreverPause = true;
        _status = UpdateStatus.Pause;
        return this;
    }
    /// <summary>
    /// 恢复被Pause暂停的动画
    /// </summary>
    /// <returns></returns>
    public virtual IUpdateTweener Resume()
    {
        // Clears both kinds of pause but leaves the status as it is; the next Update sets the
        // status again.
        _foreverPause = false;
        _pauseTime = 0;
        return this;
    }
    public virtual IUpdateTweener SetComplete(Action callback)
    {
        _onComplete = callback;
        return this;
    }
    public virtual IUpdateTweener SetEase(Easing.EaseType easeType)
    {
        _easeType = easeType;
        return this;
    }
    public virtual float GetLeftTime()
    {
        float ret = _totalTime - _passTime;
        if (ret < 0)
        {
            ret = 0;
        }
        return ret;
    }
    public virtual UpdateStatus GetStatus()
    {
        return _status;
    }
    public virtual bool IsEnd()
    {
        return _status == UpdateStatus.End;

    }
    public virtual bool IsPlaying()
    {
        return _status == UpdateStatus.Playing;
    }
    public bool IsPause() { return _status == UpdateStatus.Pause; }

    /// <summary>
    /// Order: an ended tween does nothing, an indefinite pause holds, a timed pause counts down,
    /// and otherwise elapsed time grows by deltaTime; after that, reaching the total ends the
    /// tween.
    /// </summary>
    public virtual void Update()
    {
        if (_status == UpdateStatus.End)
        {
            return;
        }
        if (_foreverPause)
        {
            _status = UpdateStatus.Pause;
            return;
        }
        if (_pauseTime > 0)
        {
            _pauseTime -= UnityEngine.Time.deltaTime;
            if (_pauseTime < 0)
            {
                // The part of this frame left after the pause ran out counts as played time.
                // Example: 0.1 s of pause and a 0.15 s frame leave -0.05, so elapsed time grows by
                // 0.05.
                _passTime -= _pauseTime;
                _pauseTime = 0;
                _status = UpdateStatus.Playing;
            }
            else
            {
                _status = UpdateStatus.Pause;
                return;
            }
        }
        else
        {
            _passTime += UnityEngine.Time.deltaTime;
        }
        // Reaching the total time sets End and runs the completion callback.
        if (_passTime >= _totalTime)
        {
            _status = UpdateStatus.End;
            OnLeave();
        }
        else
        {
            _status = UpdateStatus.Playing;
        }
    }
    /// <summary>
    /// The callback is cleared after it runs, so it fires only once even if OnLeave is reached
    /// again.
    /// </summary>
    public virtual void OnLeave()
    {
        if (_onComplete != null)
        {
            _onComplete();
            _onComplete = null;
        }
    }
}

public class ValueTweener : BaseTweener
{
    protected float _startValue;
    protected float _endValue;

    public IUpdateTweener Init(float startValue, float endValue, float time)
    {
        _startValue = startValue;
        _endValue = endValue;
        _totalTime = time;
        // Init puts easing back to Linear, so SetEase must be called after Init to take effect.
        _passTime = 0;
        _easeType = Easing.EaseType.Linear;
        _status = UpdateStatus.Playing;
        return this;
    }

    public override IUpdateTweener SetEase(Easing.EaseType easeType)
    {
        _easeType = easeType;
        return this;
    }

    public virtual float GetValue()
    {
        return GetEaseResult();
    }

    protected virtual float GetEaseResult()
    {
        // Passes the start value, the end value and the elapsed fraction to the easing function
        // for the current type. Example: 0.5 s passed of a 2 s total gives a fraction of 0.25.
        return Easing.GetEasingFunction(_easeType).Invoke(_startValue, _endValue, _passTime / _totalTime);
    }


}

public class VectorTweener : BaseTweener
{
    protected Vector3 _startVector;
    protected Vector3 _endVector;

    public IUpdateTweener Init(Vector3 startValue, Vector3 endValue, float time)
    {
        _startVector = startValue;
        _endVector = endValue;
        _totalTime = time;
        _passTime = 0;
        _easeType = Easing.EaseType.Linear;
        _status = UpdateStatus.Playing;
        return this;
    }

    public virtual Vector3 GetValue()
    {
        return GetEaseResult();
    }

    protected virtual Vector3 GetEaseResult()
    {
        var result = Easing.GetEasingFunction(_easeType).Invoke(0, 1, _passTime / _totalTime);
        // Eases a 0-to-1 fraction and blends the two vectors with it; Vector3.Lerp clamps that
        // blend to [0, 1], so the result stays between start and end.
        return Vector3.Lerp(_startVector, _endVector, result);
    }
}

public class LocalMoveTweener : VectorTweener
{
    private Transform transform;
    private bool _startRead;

    public IUpdateTweener Init(Transform t, Vector3 endValue, float time)
    {
        transform = t;
        // The start value is read when Init runs and read again on the first Update, so inside a
        // sequence it starts from where the object is when the tween plays.
        _startVector = transform.localPosition;
        _startRead = false;
        _endVector = endValue;
        _totalTime = time;
        _passTime = 0;
        _easeType = Easing.EaseType.Linear;
        _status = UpdateStatus.Playing;
        return this;
    }


    public override void Update()
    {
        // preEnd is read before base.Update, so the frame in which the tween ends still writes the
        // final position and later frames write nothing.
        bool preEnd = IsEnd();
        if (transform != null && !preEnd && !_startRead)
        {
            _startVector = transform.localPosition;
            _startRead = true;
        }
        base.Update();
        if (transform != null && !preEnd)
        {
            transform.localPosition = GetValue();
        }
    }

    /// <summary>
    /// Dropping the transform stops any later Update from writing to it.
    /// </summary>
    public override IUpdateTweener Kill(bool isComplete = false)
    {
        base.Kill(isComplete);
        transform = null;
        return this;
    }

    /// <summary>
    /// Elapsed time is set to the total and the end value is written before Kill(true) runs the
    /// callback, so the callback sees the object at its end position.
    /// </summary>
    public override IUpdateTweener Complete()
    {
        _passTime = _totalTime;
        transform.localPosition = GetValue();
        return Kill(true);
    }
}

public class MoveTweener: VectorTweener
{
    private Transform transform;

    public IUpdateTweener Init(Transform t, Vector3 endValue, float time)
    {
        transform = t;
        // The world-space start is read only here, so a move that waits in a sequence starts from
        // where the object was when Init ran.
        _startVector = transform.position;
        _endVector = endValue;
        _totalTime = time;
        _passTime = 0;
        _easeType = Easing.EaseType.Linear;
        _status = UpdateStatus.Playing;
        return this;
    }


    public override void Update()
    {
        bool preEnd = IsEnd();
        base.Update();
        if (transform != null && !preEnd)
        {
            transform.position = GetValue();
        }
    }

    public override IUpdateTweener Kill(bool isComplete = false)
    {
        base.Kill(isComplete);
        transform = null;
        return this;
    }

    public override IUpdateTweener Complete()
    {
        _passTime = _totalTime;
        transform.position= GetValue();
        return Kill(true);
    }
}

public class ScaleTweener : VectorTweener
{
    private Transform transform;

    public IUpdateTweener Init(Transform t, Vector3 endValue, float time)
    {
        transform = t;
        // As with MoveTweener, the start scale is read only at Init.
        _startVector = transform.localScale;
        _endVector = endValue;
        _totalTime = time;
        _passTime = 0;
        _easeType = Easing.EaseType.Linear;
        _status = UpdateStatus.Playing;
        return this;
    }


    public override void Update()
    {
        bool preEnd = IsEnd();
        base.Update();
        if (transform != null && !preEnd)
        {
            transform.localScale = GetValue();
        }
    }

    public override IUpdateTweener Kill(bool isComplete = false)
    {
        base.Kill(isComplete);
        transform = null;
        return this;
    }

    public override IUpdateTweener Complete()
    {
        _passTime = _totalTime;
        transform.localScale = GetValue();
        return Kill(true);
    }
}

public class FadeTweener : ValueTweener
{
    /// <summary>
    /// Either an Image or a CanvasGroup is faded, depending on which Init overload was used; only
    /// alpha changes.
    /// </summary>
    private Image _img;
    private CanvasGroup _group;
    public IUpdateTweener Init(Image img, float endValue, float time)
    {
        _img = img;
        _startValue = img.color.a;
        _endValue = endValue;
        _totalTime = time;
        _passTime = 0;
        _easeType = Easing.EaseType.Linear;
        _status = UpdateStatus.Playing;
        return this;
    }
    public IUpdateTweener Init(CanvasGroup group, float endValue, float time)
    {
        _group = group;
        _startValue = group.alpha;
        _endValue = endValue;
        _totalTime = time;
        _passTime = 0;
        _easeType = Easing.EaseType.Linear;
        _status = UpdateStatus.Playing;
        return this;
    }

    public override void Update()
    {
        bool preEnd = IsEnd();
        base.Update();
        // An Image takes priority over a CanvasGroup; the color keeps its RGB and only its alpha
        // is replaced.
        if (_img!=null && !preEnd)
        {
            _img.color = new Color(_img.color.r,_img.color.g,_img.color.b, GetValue());
        }
        else if(_group!=null && !preEnd)
        {
            _group.alpha = GetValue();
        }
    }

    public override IUpdateTweener Kill(bool isComplete = false)
    {
        base.Kill(isComplete);
        _img = null;
        _group = null;
        return this;
    }

    /// <summary>
    /// Writes the end alpha before Kill(true) clears both targets and runs the callback.
    /// </summary>
    public override IUpdateTweener Complete()
    {
        _passTime = _totalTime;
        if (_img != null)
        {
            _img.color = new Color(_img.color.r, _img.color.g, _img.color.b, GetValue());
        }
        else if (_group != null)
        {
            _group.alpha = GetValue();
        }
        return Kill(true);
    }
}

public class DelayTweener : ValueTweener
{
    /// <summary>
    /// Animates nothing and only takes up the given time, for example as a gap in a sequence.
    /// </summary>
    public IUpdateTweener Init(float time)
    {
        return Init(0, 0, time);
    }
}

public class CallbackTweener : ValueTweener
{
    public IUpdateTweener Init(Action callback, float delayTime = 0f)
    {
        // A zero delay still needs one Update to end. The callback then runs when it ends, or
        // through Kill(true) or Complete.
        Init(0, 0, delayTime);
        SetComplete(callback);
        return this;
    }
}
 
/// <summary>
/// An IEnumerator wait that adds up Time.deltaTime itself rather than reading the clock.
/// </summary>
public class _WaitForSeconds : IEnumerator
{
    private float destTime;
    private float waitTime;
    public _WaitForSeconds(float seconds)
    {
        destTime = seconds;
        waitTime = 0;
    }

    public bool MoveNext()
    {

        waitTime += Time.deltaTime;
        // True while still waiting. Example: 1 second with 0.4 s frames reaches 0.4, 0.8 and then
        // 1.2, so the third call returns false.
        return waitTime < destTime;
    }

    public void Reset()
    {
        // Only the accumulated time is cleared; the duration stays the same.
        waitTime = 0;
    }
    object IEnumerator.Current { get { return Current; } }
    public _WaitForSeconds Current
    {
        get;
        private set;
    }
}
