/*
 * Shows a dialog that lists the gift-point reward tiers along with a countdown to the point reset.
 * RefreshList builds one _LimitTimeRechargeItem for each point threshold in the gift config. It
 * runs when the dialog is shown and again whenever the UpdateGiftPoint event fires. OnTimePass is
 * registered in OnCreate to run every second, and OnShow also calls it once so the countdown text
 * is filled in right away. Each item compares the player's current points with its own threshold
 * to show progress, a claim button or a not-reached marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_Top_LimitTimeRecharge : Dialog
{
    private ListView _listView;

    private JDText _textCountDown;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_LimitTimeRechargeItem>(transform.Find("Main/Scroll View"));
        _textCountDown = transform.Find<JDText>("Main/TextCountDown", isLanguageText: true);
    }

    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.UpdateGiftPoint, new Action(RefreshList));
        AddTimePassSecondEvent(OnTimePass);
    }

    public void OnShow()
    {
        RefreshList();
        // The argument is not read by OnTimePass. This call only fills the countdown at once
        // instead of waiting for the first tick.
        OnTimePass(0L);
    }

    private void RefreshList()
    {
        // The list is cleared first so that repeated UpdateGiftPoint events rebuild the rows
        // instead of appending duplicates.
        _listView.Clear();
        List<int> giftPointList = Cfg.Gift.GetGiftPointList();
        for (int i = 0; i < giftPointList.Count; i++)
        {
            _LimitTimeRechargeItem limitTimeRechargeItem =
                _listView.AddItem<_LimitTimeRechargeItem>();
            limitTimeRechargeItem.Refresh(giftPointList[i]);
        }
    }

    private void OnTimePass(long t)
    {
        int giftPointEndTs = Singleton<GiftManager>.Instance.GetGiftPointEndTs();
        // The remaining seconds are passed as the seconds part, and TimeSpan normalises them. For
        // example, 90061 seconds becomes 1 day, 1 hour, 1 minute and 1 second.
        TimeSpan timeSpan = new TimeSpan(
            0,
            0,
            (int)(giftPointEndTs - TimeManager.ServerTimestamp)
        );
        _textCountDown.text = Lang.Get(
            "重置倒计时 {0}天{1}小时{2}分{3}秒",
            (object)timeSpan.Days,
            (object)timeSpan.Hours,
            (object)timeSpan.Minutes,
            (object)timeSpan.Seconds
        );
    }
}
internal class _LimitTimeRechargeItem : ListItem
{
    /// <summary>
    /// Colour of the current-points number in the progress text: this green is used once the
    /// threshold is reached, and _colorLack below is used while it is not.
    /// </summary>
    private readonly string _colorEnough = "#00ff00";

    private readonly string _colorLack = "#ff0000";

    private Text _textDesc;

    private Image _icon;

    private Image _iconQua;

    private Button _btnItem;

    private Text _textProcess;

    private Text _textCount;

    private Text _textItemName;

    private Button _btnGetReward;

    private GameObject _objUnGetReward;

    private P_Item[] _items;

    /// <summary>
    /// The threshold from the last Refresh, sent to GiftManager when the claim button is pressed.
    /// </summary>
    private int _point;

    public override void OnCreate()
    {
        _textDesc = transform.Find<JDText>("TextName", isLanguageText: true);
        _icon = transform.Find<Image>("ItemIcon/Icon", isLanguageText: true);
        // The icon image and this button come from the same node, so tapping the icon opens the
        // reward preview with every entry of _items, not just the first.
        _btnItem = transform.Find<Button>("ItemIcon/Icon", isLanguageText: true);
        _iconQua = transform.Find<Image>("ItemIcon/Img_qua", isLanguageText: true);
        _textProcess = transform.Find<JDText>("TextPro", isLanguageText: true);
        _textCount = transform.Find<JDText>("ItemIcon/TextCount", isLanguageText: true);
        _textItemName = transform.Find<JDText>("TextDesc", isLanguageText: true);
        _btnGetReward = transform.Find<Button>("BtnGet", isLanguageText: true);
        _objUnGetReward = transform.Find<GameObject>("UnGet", isLanguageText: true);
        // _items is read when the click happens, so the preview always matches the most recent
        // Refresh.
        _btnItem.onClick.AddListener(
            (UnityAction)delegate
            {
                DialogManager.Show<_D_ShowRewards>().Show(_items.ToList());
            }
        );
        _btnGetReward.onClick.AddListener(
            (UnityAction)delegate
            {
                Singleton<GiftManager>.Instance.GetGiftPointReward(_point);
            }
        );
    }

    public void Refresh(int needPoint)
    {
        _point = needPoint;
        _textDesc.text = Cfg.Gift.GetPointDesc(needPoint);
        _items = Cfg.Gift.GetPointRewards(needPoint);
        // Only the first reward fills the icon, quality colour, count and name, so every tier
        // needs at least one reward in config.
        _icon.sprite = Cfg.Item.GetItemIcon(_items[0].id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_items[0].id));
        _textCount.text = Lang.Get("x{0}", (object)GLobal.NumFormat(_items[0].count));
        int giftPoint = Singleton<GiftManager>.Instance.GetGiftPoint();
        // Placeholder {2} carries the colour. For example, with 500 points against a threshold of
        // 1000 the text is "<Color=#ff0000>500</Color>/1000".
        _textProcess.text = Lang.Get(
            "<Color={2}>{0}</Color>/{1}",
            (object)GLobal.NumFormat(giftPoint),
            (object)needPoint,
            (object)((giftPoint >= needPoint) ? _colorEnough : _colorLack)
        );
        _textItemName.text = Cfg.Item.GetItemName(_items[0].id);
        if (giftPoint >= needPoint)
        {
            _btnGetReward.gameObject.SetActive(value: true);
            _objUnGetReward.SetActive(value: false);
            // A reached tier keeps the claim button visible but disabled once its reward has been
            // claimed.
            _btnGetReward.interactable = !Singleton<GiftManager>.Instance.CheckPointRewardGot(
                needPoint
            );
        }
        else
        {
            _btnGetReward.gameObject.SetActive(value: false);
            _objUnGetReward.SetActive(value: true);
        }
    }
}
