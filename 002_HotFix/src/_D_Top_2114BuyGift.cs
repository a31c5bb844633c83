/*
 * A dialog that lists activity 2114's gifts with their remaining purchase counts, closable by its
 * close button or the background mask. OnShow rebuilds the list from the activity's gift purchase
 * detail. It does nothing when the activity is missing or outside its duration, which leaves the
 * previous rows in place.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_Top_2114BuyGift : Dialog 
{
    public override bool IsFullScreen()
	{
		return false;
	}

    private ListView _listView;
    private Button _btnClose;
    private Button _btnClose2;
    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2114BuyGiftItem>(transform.Find("Main_01/Scroll View"));

        _btnClose = transform.Find<Button>("Main_01/CloseBtn");
        _btnClose2 = transform.Find<Button>("Bg_InterfaceMask");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnClose2.onClick.AddListener(Close);
        // Rebuilds the list when a reminder for activity 2114 arrives or a gift is bought.
        // Both are released at destroy.
        AddEvent(EventCenter.Instance.RemindActivity, OnRemindActivity);
        AddEvent(EventCenter.Instance.Act2114BuyGift, OnShow);
    }

    private void OnRemindActivity(int aid, bool remind)
    {
        // Reminders for other activity ids are ignored.
        if (aid == 2114)
            OnShow();
    }

    public void OnShow()
    {
        var actInfo = ActInfo_2114.Instance;
        if (actInfo == null || !actInfo.IsDuration())
            return;
        _listView.Clear();
        var giftList = Cfg.Activity2114.GetGiftItems(actInfo.ActInfo.gift_buy_detail);
        foreach (var info in giftList)
        {
            var item = _listView.AddItem<_Act2114BuyGiftItem>();
            // Each entry's count is passed to the cell as its remaining purchase count.
            item.Refresh(info.id, info.count);
        }
    }
}
