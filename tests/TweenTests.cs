using System.Threading;
using UnityEngine;
using Xunit;

public class TweenTests
{
    // EquipEffect shrinks to 0.8, and its tween's OnComplete starts the way back to 1; on disable the
    // running tween is completed. Only the frame loop plays the first tween to its end.
    [Fact]
    public void EquipEffect_ShrinksThenGrowsBackOnTheFrameLoop()
    {
        var t = new GameObject("equip").transform;
        var effect = new EquipEffect(t);
        effect.OnEnable();
        var end = Time.time + 1.1f;
        while (Time.time < end)
        {
            EngineLoop.Frame();
            Thread.Sleep(10);
        }
        Assert.InRange(t.localScale.x, 0.81f, 0.99f);
        effect.OnDisable();
        Assert.Equal(Vector3.one, t.localScale);
    }

    // A timer stopped and started again before the manager's next sweep fires once an update, not twice.
    [Fact]
    public void Timer_RestartedBeforeTheSweepFiresOnceAnUpdate()
    {
        var fired = 0;
        var timer = ZensaDexObjectTimer.StartNew(new GameObject("timer"), 0, () => fired++);
        timer.Stop();
        timer.Start();
        ZensaDexObjectTimerManager.Instance.Update();
        timer.Stop();
        Assert.Equal(1, fired);
    }

    // A parallel state leaves each child once, on the tick it ends, even while a child before it in the list still runs.
    [Fact]
    public void ParallelState_LeavesEachChildOnceWhenItEnds()
    {
        const HotFix.BlackBook.Result done = HotFix.BlackBook.Result.Success;
        CountState first = new() { Next = done }, running = new(), last = new() { Next = done };
        var parallel = new ParallelAnimeState().AddState(first).AddState(running).AddState(last);
        parallel.Update(0.1f);
        parallel.Update(0.1f);
        Assert.Equal((1, 0, 1), (first.Leaves, running.Leaves, last.Leaves));
        running.Next = done;
        Assert.Equal(done, parallel.Update(0.1f));
        Assert.Equal((1, 1, 1), (first.Leaves, running.Leaves, last.Leaves));
    }

    class CountState : IStateCore
    {
        public HotFix.BlackBook.Result Next = HotFix.BlackBook.Result.Running;
        public int Leaves;
        UpdateStatus _status;
        public string Name => "count";
        public void OnEnter() => _status = UpdateStatus.Playing;
        public HotFix.BlackBook.Result Update(float deltaTime) => Next;
        public void OnLeave() { Leaves++; _status = UpdateStatus.End; }
        public IUpdateTweener Kill(bool isComplete) => null;
        public UpdateStatus GetStatus() => _status;
    }
}
