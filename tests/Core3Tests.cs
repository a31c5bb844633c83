/*
 * Checks EventCenter's push dispatch, the entering-battle flag driven by broadcasts,
 * JDEventRemover's bulk unsubscribe, guide-mark registration, and StateWarInfo's row order. Each
 * EventCenter test destroys the singleton first, so listeners from earlier tests don't fire.
 */
using System.Collections.Generic;
using Xunit;

public class Core3Tests
{
    [Fact]
    public void OnPush_CatchAllFirstThenTheOpcodesListeners()
    {
        EventCenter.Destroy();
        var ec = EventCenter.Instance;
        var calls = new List<string>();
        // The catch-all Push listener sees every opcode before the listeners registered for that
        // opcode.
        ec.Push.AddListener((op, data) => calls.Add("all:" + op));
        System.Action<int, string> listener = (op, data) => calls.Add(op + ":" + data);
        ec.AddPushListener(new[] { 2001, 2002 }, listener);
        ec.OnPush(2002, "x");
        ec.OnPush(2500, "y");
        ec.RemovePushListener(2002, listener);
        ec.OnPush(2002, "z");
        ec.OnPush(2001, "w");
        // 2500 has no opcode listener, so only the catch-all runs. Removing the listener for 2002
        // still leaves it on 2001.
        Assert.Equal(new[] { "all:2002", "2002:x", "all:2500", "all:2002", "all:2001", "2001:w" }, calls);
    }

    [Theory]
    [InlineData("Battle", "City", false)]
    [InlineData("Battle", "Battle", true)]
    [InlineData("City", "World", true)]
    public void EnteringBattle_IsClearedOnlyWhenLeavingTheBattleScene(string from, string to, bool entering)
    {
        EventCenter.Destroy();
        var ec = EventCenter.Instance;
        // The broadcast sets EnteringBattle. A scene switch clears it only when it leaves Battle
        // for another scene.
        ec.TryEnterBattle.Broadcast();
        ec.SceneSwitch.Broadcast(from, to);
        Assert.Equal(entering, ec.EnteringBattle.CurStatus);
        ec.CancelEnterBattle.Broadcast();
        // A cancel clears the flag whatever scene switch came before.
        Assert.False(ec.EnteringBattle.CurStatus);
    }

    // JDEventRemover.cs: a dialog drops all its subscriptions at once when it closes.
    [Fact]
    public void RemoveAllEvents_DropsEveryRecordedSubscriptionOnce()
    {
        EventCenter.Destroy();
        var ec = EventCenter.Instance;
        int pushes = 0, loads = 0;
        var remover = new JDEventRemover();
        remover.AddPushEvent(new[] { 2001, 2002 }, (op, data) => pushes++);
        remover.AddEvent(ec.LoadingFinish, () => loads++);
        ec.OnPush(2001, "");
        ec.LoadingFinish.Broadcast();
        remover.RemoveAllEvents();
        // A second call removes nothing more and doesn't throw.
        remover.RemoveAllEvents();
        ec.OnPush(2002, "");
        ec.LoadingFinish.Broadcast();
        Assert.Equal(1, pushes);
        Assert.Equal(1, loads);
    }

    // SingletonMark.cs: a guide's mark that removes itself is gone from the register.
    [Fact]
    public void RemoveSelf_TakesTheMarkOutOfTheRegister()
    {
        var mark = M_MoveToBuilding.Mark(10);
        // Mark registers the new mark in SingletonMark's register, where TryGetMark finds it.
        Assert.Same(mark, SingletonMark<M_MoveToBuilding>.TryGetMark());
        mark.RemoveSelf();
        Assert.False(SingletonMark<M_MoveToBuilding>.Exist());
    }

    // StateWarInfo.cs: a war's detail with the planet's NPC row (no teams) and a player's team sorts, the NPC row first.
    [Fact]
    public void WarDetail_SortsTheNpcRowWithNoTeamsFirst()
    {
        var war = Singleton<StateWarInfo>.Instance;
        var show = war.DataToInfo(new P_WarDetail { battle_info = new P_War(), def_npc = new P_WarExSoldier { npc = 100 },
            detail = new List<P_WarItem> { new P_WarItem { uid = 7, uname = "Vega", soldier = 50, htid = 3, team_id = 1 } } });
        // SortUserOrder is private, so reflection calls it on the same singleton that built the
        // list.
        typeof(StateWarInfo).GetMethod("SortUserOrder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(war, new object[] { show });
        // The NPC row carries uid 0 and comes before the player's team.
        Assert.Equal(new[] { 0, 7 }, show.userList.ConvertAll(u => u.uid));
    }
}
