using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2097, the overflow conversion: the essence held, and the button that offers the overflowing
/// ship parts (tab 1) and captain medals (tab 2) for conversion into essence.
/// </summary>
public class _Activity_2097_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _essenceText;
    private Button _btnConvert;

    private const int _aid = 2097;
    private ActInfo_2097 _actInfo;

    public override void OnCreate()
    {
        base.OnCreate();
        InitData();
        InitListener();
    }

    private void InitData()
    {
        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _essenceText = transform.Find<JDText>("TextEssence");
        _btnConvert = transform.Find<Button>("ButtonConvert");
    }

    private void InitListener()
    {
        _btnConvert.onClick.SetListener(ShowOverflow);
        EventRemover.AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, () => UpdateUI(_aid));
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    public override void OnShow()
    {
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    /// <summary>
    /// The overflowing ship parts come from the part shop; the goal counts what their trans gives for them, in
    /// essence. Nothing names a source of overflowing captain medals, so their tab shows none.
    /// </summary>
    private void ShowOverflow()
    {
        Singleton<ShipPartShopInfo>.Instance.GetShipPartOverShipItem(list =>
        {
            int essenceNum = 0;
            List<P_Item> shipItems = new List<P_Item>();
            foreach (var item in list)
            {
                shipItems.Add(new P_Item(item.item_id, item.extra_count));
                essenceNum += item.extra_count * new P_Item(item.trans).Num;
            }
            P_Item goalItem = new P_Item(ItemId.Essence, essenceNum);
            DialogManager.Show<_D_ItemOverflow>().OnShow(shipItems, new List<P_Item>(), goalItem, new P_Item(ItemId.Essence, 0), () =>
            {
                DialogManager.CloseDialog<_D_ItemOverflow>();
            });
        });
    }

    private void UpdateUI(int aid)
    {
        if (aid != _aid)
        {
            return;
        }
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2097;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        _essenceText.text = Lang.Get("拥有数量：{0}", GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(ItemId.Essence)));
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
