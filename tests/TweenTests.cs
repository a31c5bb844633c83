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
}
