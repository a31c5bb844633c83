/*
 * Runs a list of timed steps in order; each step either waits its time and then runs, or runs and
 * then waits. Update runs every step whose target time has come and sets the next target from the
 * step just run and the one after it. A step can jump elsewhere by changing its NextStep. Steps
 * must be added before Start, which throws on an empty list, sets the first target time and calls
 * Update at once. Any next index outside the list stops the timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 计时器中断使用脚本
/// </summary>
public class ZensaDexObjectStepTimer : ZensaDexObjectTimer
{
    public class TimerStep {
        public float StepTime;

        /// <summary>
        /// For a simple step, this holds an adapter that ignores the TimerStep argument, so a
        /// simple step always moves on to the next index.
        /// </summary>
        internal Action<TimerStep> step;

        /// <summary>
        /// Set to the following index just before the step runs. The step may overwrite it to jump,
        /// and any value outside the list stops the timer.
        /// </summary>
        public int NextStep;

        internal StepType stepType;
        internal Action simpleStep;

        internal void SimpleStepWarp(TimerStep timerStep) {
            simpleStep();
        }
    }

    internal enum StepType
    {
        WaitThenStep = 0,
        StepThenWait = 1
    }

    private readonly List<TimerStep> steps = new List<TimerStep>();
    private int curtStep = 0;

    private float curtTargetTime;

    /// <summary>
    /// 返回JDGameObjectStepTimer
    /// </summary>
    public static ZensaDexObjectStepTimer Create(GameObject gameObject) {
        var ret = new ZensaDexObjectStepTimer() {
            gameObject = gameObject,
            AutoStop = false
        };
        return ret;
    }

    /// <summary>
    /// 添加一个步骤(时间间隔在前方，时间间隔结束就会执行此步骤)
    /// </summary>
    public int AddStep(float stepTime, Action<TimerStep> step) {
        steps.Add(new TimerStep {
            StepTime = stepTime,
            step = step,
            stepType = StepType.WaitThenStep
        });
        // The returned index can be used as a NextStep target.
        return steps.Count - 1;
    }
    /// <summary>
    /// 使用： int nextStepIndex = 下一个步骤的下标(在执行step方法之前可以获取到Next值)。适当设置这个值可以让步骤中断跳转。
    /// nextStepIndex>=Count时，timer关闭，其他时候将从nextStepIndex对应的步骤执行
    /// </summary>

    /// <summary>
    /// 添加一个步骤(时间间隔在前方，时间间隔结束就会执行此步骤)
    /// </summary>
    public int AddStep(float stepTime, Action simpleStep) {
        var timerStep = new TimerStep {
            StepTime = stepTime,
            stepType = StepType.WaitThenStep,
            simpleStep = simpleStep
        };
        timerStep.step = timerStep.SimpleStepWarp;
        steps.Add(timerStep);
        return steps.Count - 1;
    }

    /// <summary>
    /// 添加一个步骤(时间间隔在后方，步骤执行后停止时间间隔)
    /// </summary>
    public int AddStep(Action<TimerStep> step, float stepTime) {
        steps.Add(new TimerStep {
            StepTime = stepTime,
            step = step,
            stepType = StepType.StepThenWait
        });
        return steps.Count - 1;
    }

    /// <summary>
    /// 添加一个步骤(时间间隔在后方，步骤执行后停止时间间隔)
    /// </summary>
    public int AddStep(Action simpleStep, float stepTime) {
        var timerStep = new TimerStep {
            StepTime = stepTime,
            stepType = StepType.StepThenWait,
            simpleStep = simpleStep
        };
        timerStep.step = timerStep.SimpleStepWarp;
        steps.Add(timerStep);
        return steps.Count - 1;
    }

    /// <summary>
    /// 清除步骤列表
    /// </summary>
    public void ClearSteps() {
        steps.Clear();
        // The target time is not reset here; Start recomputes it.
        curtStep = 0;
    }

    /// <summary>
    /// 更新，如果当前时间大于计算时间
    /// </summary>
    public override void Update() {
        // The small tolerance lets a step fire at its exact target despite float rounding, and the
        // loop runs every step already due within one call.
        while (Time.time + 0.001f >= curtTargetTime) {
            var timerStep = steps[curtStep];
            timerStep.NextStep = curtStep + 1;
            timerStep.step(timerStep);
            var curtTimerStep = timerStep;
            float allowTime = 0;
            if (curtTimerStep.stepType == StepType.StepThenWait) {
                // A run-then-wait step adds its time as the delay before whatever runs next.
                allowTime = curtTimerStep.StepTime;
            }
            curtStep = curtTimerStep.NextStep;
            if (curtStep < 0 || curtStep >= steps.Count) {
                Stop();
                return;
            }
            curtTimerStep = steps[curtStep];
            if (curtTimerStep.stepType == StepType.WaitThenStep) {
                // Delays add up. For example, a run-then-wait step of 2 s followed by a
                // wait-then-run step of 1 s runs the second step 3 s later.
                curtTargetTime = Time.time + curtTimerStep.StepTime + allowTime;
            } else {
                curtTargetTime = Time.time + allowTime;
            }
        }
    }

    public override void Start() {
        if (steps.Count == 0) {
            throw new ArgumentException("steps长度为0的timer没有意义，无法启动", "steps");
        }
        SetFirstTargetTime();
        base.Start();
        Update();
    }

    /// <summary>
    /// 重置计时器
    /// </summary>
    public override void Reset() {
        // Only the step index is reset; the target time stays as it was until Start sets it again.
        curtStep = 0;
    }

    private void SetFirstTargetTime() {
        var timerStep = steps[curtStep];
        if (timerStep.stepType == StepType.WaitThenStep) {
            curtTargetTime = Time.time + timerStep.StepTime;
        } else {
            // A target of 0 is always in the past, so a run-then-wait first step fires in the
            // Update call that Start makes.
            curtTargetTime = 0;
        }
    }
}
