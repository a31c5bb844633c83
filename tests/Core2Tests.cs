/*
 * Unit tests of the UI core, run without the server: a list view reusing a removed row, a dialog
 * shown and closed once, a yes/no alert's callbacks and teardown, and a coroutine pass where one
 * step stops another object's coroutines. Each test builds its objects directly and checks
 * activity, order and counts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Core2Tests
{
    /// <summary>
    /// Counts OnCreate calls, so a reused row can be told from a freshly cloned one.
    /// </summary>
    class Row : ListItem
    {
        public int Created;
        public override void OnCreate() { Created++; }
    }

    [Fact]
    public void ListView_ReusesARemovedRowInsteadOfCloningTheModel()
    {
        var content = new GameObject("Content").transform;
        // The model sits under content, so content starts with one child; two added rows make
        // three.
        var model = new GameObject("Row");
        model.transform.SetParent(content);
        var list = ListView.Create<Row>(content, model);
        var a = list.AddItem<Row>();
        var b = list.AddItem<Row>();
        list.RemoveItem(a);
        Assert.False(a.gameObject.activeSelf);
        // With -1 the removed row comes back, placed before b in the list and in sibling order.
        Assert.Same(a, list.InsertItem<Row>(-1));
        Assert.True(a.gameObject.activeSelf);
        // Still 1: reuse does not run OnCreate again.
        Assert.Equal(1, a.Created);
        Assert.Equal(new ListItem[] { a, b }, list._listItems);
        Assert.True(a.transform.GetSiblingIndex() < b.transform.GetSiblingIndex());
        // Still three children (model, a, b): no new clone was made.
        Assert.Equal(3, content.childCount);
    }

    class TestDialog : Dialog
    {
        /// <summary>
        /// Counts OnClose calls, to show a second close does nothing.
        /// </summary>
        public int Closed;
        // The prefab's close button, which Dialog.Awake requires.
        public override void Awake()
        {
            var close = new GameObject("__BtnClose");
            close.AddComponent<Button>();
            close.transform.SetParent(transform);
            base.Awake();
        }
        protected override void InitRef() { }
        public override bool IsFullScreen() { return true; }
        protected override void OnCreate() { }
        protected override void OnClose() { Closed++; }
    }

    [Fact]
    public void Dialog_ShowsOnTopOnceAndLeavesTheShownListOnClose()
    {
        // A blank prefab also answers for the gold label, which shows the player's gold.
        Singleton<PlayerInfo>.Instance.CreateEmpty();
        var d = DialogManager.Show<TestDialog>();
        // A second Show of the same type returns the shown instance rather than opening another.
        Assert.Same(d, DialogManager.Show<TestDialog>());
        Assert.Same(d, DialogManager.GetTopDialog());
        Assert.True(d.IsShowing && d.IsVisible());
        // No game runs here to play the close sound.
        d.CloseWithAudio(false);
        // The second close finds the dialog already closed, so Closed stays 1.
        d.CloseWithAudio(false);
        Assert.Equal(1, d.Closed);
        Assert.False(d.IsVisible());
        Assert.Null(DialogManager.GetTopDialog());
    }

    class NoCloseDialog : Dialog
    {
        /// <summary>
        /// Exposes the protected gold label so the test can see it was found.
        /// </summary>
        public Text Money => textMoney;
        protected override void InitRef() { }
        public override bool IsFullScreen() { return false; }
        protected override void OnCreate() { }
    }

    // A dialog whose group has no close button still wires its top-up button and its gold label.
    [Fact]
    public void Dialog_WithoutACloseButtonStillWiresItsTopUpButton()
    {
        Singleton<PlayerInfo>.Instance.CreateEmpty();
        var go = new GameObject("NoClose");
        go.AddComponent<ObjectGroup>();
        var recharge = new GameObject("__BtnRecharge");
        recharge.AddComponent<Button>();
        recharge.transform.SetParent(go.transform);
        // The Text named Gold under __BtnRecharge is what the dialog wires as its gold label.
        new GameObject("Gold").AddComponent<Text>().transform.SetParent(recharge.transform);
        Assert.NotNull(go.AddBehaviour<NoCloseDialog>().Money);
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void AlertYesNo_YesRunsTheCallbacksAndNoClosesTheAlert()
    {
        int yes = 0, no = 0, clicks = 0;
        var a = Alert.YesNo("?", "League", () => yes++).SetNoCallback(() => no++).SetButtonClickCallback(() => clicks++);
        Assert.Same(Alert.root, a.transform.parent);
        // Yes runs both the yes callback and the shared click callback: (1, 0, 1).
        a.transform.Find("Main/Button/BtnYes").GetComponent<Button>().onClick.Invoke();
        Assert.Equal((1, 0, 1), (yes, no, clicks));
        Assert.NotNull(a);
        // No runs the no callback and the click callback again: (1, 1, 2).
        a.transform.Find("Main/Button/BtnNo").GetComponent<Button>().onClick.Invoke();
        Assert.Equal((1, 1, 2), (yes, no, clicks));
        // The No tap's teardown takes effect within one frame, after which the alert compares
        // equal to null.
        EngineLoop.Frame();
        Assert.True(a == null);
    }

    // A coroutine's step that stops another object's coroutines (a dialog closed from a delay) leaves the running list whole:
    // the stopped ones take no further step and the pass goes on to the end.
    [Fact]
    public void JDCoroutine_AStepStoppingOtherCoroutinesEndsThemWithoutBreakingThePass()
    {
        // Clears the shared instance so coroutines from other tests can't add steps.
        JDCoroutine.Destroy();
        var a = new GameObject("A");
        var b = new GameObject("B");
        int steps = 0;
        IEnumerator Count() { while (true) { steps++; yield return null; } }
        IEnumerator StopB() { JDCoroutine.Instance.StopCoroutines(b); yield break; }
        JDCoroutine.Instance.StartCoroutine(b, Count());
        JDCoroutine.Instance.StartCoroutine(a, StopB());
        JDCoroutine.Instance.StartCoroutine(b, Count());
        // Started in the list order b's Count, a's StopB, b's Count. The first pass steps the
        // first Count (steps 1), then StopB stops both of b's, so the later Count takes no step;
        // the second pass steps nothing, leaving 1.
        JDCoroutine.Instance.CoroutineUpdate();
        JDCoroutine.Instance.CoroutineUpdate();
        Assert.Equal(1, steps);
        JDCoroutine.Destroy();
    }
}
