/*
 * Runs a list of steps one after another across frames: plain callbacks, time waits, and nested
 * while or for loops that repeat their own step lists. Each Update calls MoveNext on the current
 * step. It keeps moving on to the next step, resetting it first, for as long as steps report
 * completion, so steps that finish at once all run in one frame while a wait holds the timer until
 * a later frame. A nested loop ends early when one of its children sets the Break flag. Steps are
 * added first; Start resets them and runs the first Update immediately, and Update calls Stop once
 * the index passes the last step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 循环计时器，给一个或多个GameObject使用
/// 可以设置while或者for循环，设置协程
/// </summary>
public class JDLoopTimer : ZensaDexObjectTimer
{
    /// <summary>
    /// Binds the new timer to the given GameObject and sets AutoStop to false; the steps end
    /// through Update calling Stop after the last one.
    /// </summary>
    public static JDLoopTimer Create(GameObject gameObject)
    {
        JDLoopTimer ret = new JDLoopTimer();
        ret.gameObject = gameObject;
        ret.AutoStop = false;
        return ret;
    }
    
    /// <summary>
    /// Top-level steps in run order; each Add method returns the index the new step got in this
    /// list.
    /// </summary>
    readonly List<LoopStep> loopSteps = new List<LoopStep>();

    /// <summary> 
    /// 一次循环中每一步
    /// </summary>
    public abstract class LoopStep
    {
        /// <summary>
        /// Set by Break and read by the enclosing while or for loop, which ends its whole loop as
        /// soon as a child reports it; cleared again by Reset.
        /// </summary>
        internal bool _breakLoop = false;
        /// <summary>
        /// Advances the step for this frame; true means the step is finished and its owner may move
        /// on, false means call again on a later frame.
        /// </summary>
        internal abstract bool MoveNext();

        /// <summary>
        /// 跳出循环
        /// </summary>
        public virtual void Break()
        {
            _breakLoop = true;
        }
        public virtual void Reset()
        {
            _breakLoop = false;
        }

    }

    /// <summary>
    /// Runs its callback once per pass and always reports completion, so it never holds up a frame;
    /// the Action&lt;LoopStep&gt; form passes the step itself so the callback can call Break on it.
    /// </summary>
    public class LogicStep : LoopStep
    {
        Action<LoopStep> _step;
        Action _simpleStep;

        public LogicStep(Action<LoopStep> step)
        {
            _step = step;
        }

        public LogicStep(Action simpleStep)
        {
            _simpleStep = simpleStep;
        }

        /// <summary>
        /// Only one of the two callbacks is set by either constructor; a step built with null just
        /// completes.
        /// </summary>
        internal override bool MoveNext()
        {
            if (_step != null) { _step(this); }
            if (_simpleStep != null) { _simpleStep(); }
            return true;
        }
    }
    /// <summary>
    /// Finishes once Time.time reaches a target fixed at Reset, so the wait counts from the moment
    /// the step is reset, not from its first MoveNext.
    /// </summary>
    public class WaitForSeconds : LoopStep
    {
        float _targetT = 0;
        float _total = 0;

        /// <summary>
        /// When set, it is asked for a fresh duration on every Reset, so each loop pass can wait a
        /// different time.
        /// </summary>
        Func<float> _timeFunc = null;

        public WaitForSeconds(float seconds)
        {
            _total = seconds;
        }

        public WaitForSeconds(Func<float> func)
        {
            _timeFunc = func;
        }

        internal override bool MoveNext()
        {
            return Time.time >= _targetT;
        }

        public override void Reset()
        {
            base.Reset();
            if (_timeFunc != null) { _total = _timeFunc(); }
            // Example: a Reset at Time.time 10 with 1.5 seconds gives a target of 11.5, and
            // MoveNext returns true from the first frame at or after 11.5.
            _targetT = Time.time + _total;
        }
    }

    /// <summary>
    /// Repeats its child list while the condition holds, checking the condition before each pass.
    /// </summary>
    public class WhileLoopStep : LoopStep
    {
        Func<bool> _cond;
        List<LoopStep> _loopSteps;

        /// <summary>
        /// -1 means between passes: the condition must be checked before any child runs.
        /// </summary>
        int loopIndex = -1;

        public WhileLoopStep(Func<bool> cond, List<LoopStep> loopSteps)
        {
            _cond = cond;
            _loopSteps = loopSteps;
        }

        public override void Reset()
        {
            base.Reset();
            loopIndex = -1;
            ResetChildren();
        }

        private void ResetChildren()
        {
            _loopSteps.ForEach((step) => step.Reset());
        }

        internal override bool MoveNext()
        {
            while (true)
            {
                // Runs children in order within this call until one is not finished; a finished
                // child moves the index on and resets the next child so its wait starts now.
                while (loopIndex >= 0)
                {
                    var curt = _loopSteps[loopIndex];
                    bool ret = curt.MoveNext();

                    // Break is checked before the result, so a breaking child ends the loop even
                    // though it also reported completion.
                    if (curt._breakLoop)
                    {
                        return true;
                    }
                    else if (ret)
                    {
                        loopIndex++;
                        if (loopIndex >= _loopSteps.Count)
                        {
                            // The pass is done; going back to -1 leads to a new condition check
                            // within this same call.
                            loopIndex = -1;
                        }
                        else
                        {
                            _loopSteps[loopIndex].Reset();
                        }
                    }
                    else
                    {
                        return false;// 当次循环没有执行完
                    }

                }

                // A true condition starts a new pass at child 0 with all children reset; a false
                // one completes the step. Passes with no waiting child repeat within one call.
                if (_cond())
                {
                    loopIndex = 0;
                    ResetChildren();
                }
                else { return true; }// 循环结束了
            }
        }
    }

    /// <summary>
    /// Runs its child list a fixed number of times; a count of zero or less completes on the first
    /// MoveNext.
    /// </summary>
    public class ForLoopStep : LoopStep
    {
        int _loopCount;
        List<LoopStep> _loopSteps;

        /// <summary>
        /// loopIndex is the child being run in the current pass, and curtCount is the number of
        /// passes already finished.
        /// </summary>
        int loopIndex = 0;
        int curtCount = 0;

        public ForLoopStep(int loopCount, List<LoopStep> loopSteps)
        {
            _loopCount = loopCount;
            _loopSteps = loopSteps;
        }

        public override void Reset()
        {
            base.Reset();
            loopIndex = 0;
            curtCount = 0;
            ResetChildren();
        }

        private void ResetChildren()
        {
            _loopSteps.ForEach((step) => step.Reset());
        }

        internal override bool MoveNext()
        {
            while (curtCount < _loopCount)
            {
                while (loopIndex < _loopSteps.Count)
                {
                    var curt = _loopSteps[loopIndex];
                    bool ret = curt.MoveNext();
                    if (curt._breakLoop)
                    {
                        return true;
                    }
                    else if (ret)
                    {
                        loopIndex++;
                        if (loopIndex < _loopSteps.Count)
                        {
                            _loopSteps[loopIndex].Reset();
                        }
                    }
                    else
                    {
                        return false;// 当次循环没有执行完  
                    }
                }
                // Example: a count of 2 with children [callback, wait 1 s] runs the callback,
                // waits, runs it again, waits, and reports completion once the second wait ends.
                curtCount++;
                loopIndex = 0;
                ResetChildren();
            }
            return true;
        }
    }

    /// <summary>
    /// Index of the top-level step being run; Update calls Stop when it leaves the list's range.
    /// </summary>
    int curtIndex = 0;

    public int AddWaitStep(float t)
    {
        loopSteps.Add(new WaitForSeconds(t));
        return loopSteps.Count - 1;
    }

    public int AddWaitStep(Func<float> waiter)
    {
        loopSteps.Add(new WaitForSeconds(waiter));
        return loopSteps.Count - 1;
    }

    public int AddStep(Action<LoopStep> step)
    {
        loopSteps.Add(new LogicStep(step));
        return loopSteps.Count - 1;
    }

    public int AddStep(Action simpleStep)
    {
        loopSteps.Add(new LogicStep(simpleStep));
        return loopSteps.Count - 1;
    }


    /// <summary>
    /// The parameter hides the field of the same name, hence this.loopSteps for the timer's own
    /// list.
    /// </summary>
    public int AddWhileLoop(Func<bool> cond, List<LoopStep> loopSteps)
    {
        this.loopSteps.Add(new WhileLoopStep(cond, loopSteps));
        return this.loopSteps.Count - 1;
    }

    public int AddForLoop(int loopCount, List<LoopStep> loopSteps)
    {
        this.loopSteps.Add(new ForLoopStep(loopCount, loopSteps));
        return this.loopSteps.Count - 1;
    }

    public override void Update()
    {
        if (curtIndex < 0 || curtIndex >= loopSteps.Count)
        {
            Stop();
            return;
        }
        // Each finished step moves the index on, and the next step is reset before its first
        // MoveNext.
        while (loopSteps[curtIndex].MoveNext())
        {
            curtIndex++;
            if (curtIndex < 0 || curtIndex >= loopSteps.Count)
            {
                Stop();
                return;
            }
            loopSteps[curtIndex].Reset();
        }
    }

    /// <summary>
    /// Returns to the first step and resets every step, which also resets nested loops and their
    /// children.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        curtIndex = 0;
        ResetChildren();
    }

    /// <summary>
    /// Steps are reset before base.Start, and Update runs at once so leading steps that complete
    /// immediately run during Start.
    /// </summary>
    public override void Start()
    {
        ResetChildren();
        base.Start();
        Update();
    }

    private void ResetChildren()
    {
        loopSteps.ForEach((step) => step.Reset());
    }

}
