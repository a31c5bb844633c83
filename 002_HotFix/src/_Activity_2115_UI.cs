/*
 * Drives a nine-slot draw panel for activity 2115, filling one card per slot from the activity's
 * pool_get_detail, either face up with the pooled item or face down as a draw button. Tapping a
 * face-down card spends one item 72009 through ActInfo_2115.Draw. The returned id is flipped face
 * up by that card's DOTween sequence while the Block object stays active. When the draw leaves the
 * pool empty, every other card flips back during the reveal, and all the cards finish together.
 * Item, shop, gift and draw events refresh the count label, the shop red dot and the activity
 * reminder.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class _Activity_2115_UI : ActivityUI
{
    private HelpType _helpType;
    private Button _btnHelp;
    private JDText _textCountDown;
    private Button _btnAddDrawCount;
    private JDText _textHaveDrawCount;
    private Button _btnShop;
    private Button _btnGift;
    private JDText _textTips;
    private ListView _listViewRewards;
    /// <summary>
    /// Turned on before a draw request and turned off only by a tween's end callback, so it stays
    /// visible for the whole flip.
    /// </summary>
    private GameObject _objBlock;
    private GameObject _objShopRedmind;

    public override void OnCreate()
    {
        _helpType = HelpType.Act2115;
        _btnHelp = transform.Find<Button>("BtnHelp", true);
        _textCountDown = transform.Find<JDText>("TextTime", true);
        _btnAddDrawCount = transform.Find<Button>("ImageIcon/Button", true);
        _textHaveDrawCount = transform.Find<JDText>("ImageIcon/Text", true);
        _btnShop = transform.Find<Button>("ButtonShop", true);
        _btnGift = transform.Find<Button>("ButtonGift", true);
        _textTips = transform.Find<JDText>("TextTips", true);
        _objBlock = transform.Find<GameObject>("Block", true);
        _objShopRedmind = transform.Find<GameObject>("ButtonShop/redmind", true);

        _listViewRewards = ListView.Create<_Act2115DrawItem>(transform.Find("IconMid/Scroll View"));

        // The per-second tick calls OnCountDown, which returns at once unless the calendar dialog
        // is shown.
        EventRemover.AddTimePassSecondEvent(OnCountDown);
        _btnAddDrawCount.onClick.AddListener(OnGift);
        _btnShop.onClick.AddListener(OnShop);
        _btnGift.onClick.AddListener(OnShowReward);
        _btnHelp.onClick.AddListener(() => DialogManager.Show<_D_Tips_HelpDesc>().OnShow(_helpType, _btnHelp.transform.position));

        EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshBtns);
        EventCenter.Instance.Act2115BuyShop.AddListener(OnRefreshRemind);
        EventCenter.Instance.Act2115BuyGift.AddListener(OnRefreshRemind);
        // The draw event passes an id that the reminder refresh does not need, so the lambda drops
        // it.
        EventCenter.Instance.Act2115Draw.AddListener(id => OnRefreshRemind());
    }

    public override void OnShow()
    {
        var actInfo = ActInfo_2115.Instance;
        if (actInfo == null || !actInfo.IsDuration())
            return;

        // Reset here so that a Block left active by an earlier draw does not carry over into a
        // fresh show.
        _objBlock.SetActive(false);

        RefreshBtns();
        // Passing 0 fills the countdown label right away instead of waiting up to a second for the
        // first tick; the timestamp argument is unused.
        OnCountDown(0);
        RefreshDrawList();
    }

    private void RefreshDrawList()
    {
        var actInfo = ActInfo_2115.Instance;
        if (actInfo == null)
            return;

        var pools = actInfo.ActInfo.pool_get_detail;

        _listViewRewards.Clear();
        // Slots are numbered 1 to 9 while the loop index runs 0 to 8, so pool entries are matched
        // on pos == i + 1; for example, an entry with pos 3 lands in the third item (i = 2).
        for (int i = 0; i < 9; i++)
        {
            var item = _listViewRewards.AddItem<_Act2115DrawItem>();

            bool isRefreshed = false;
            // When the pool holds MaxPoolItemCount or more entries, no lookup runs and all nine
            // slots are shown blank; with fewer, only slots with a matching pos are shown face up.
            if (pools.Count < Cfg.Activity2115.MaxPoolItemCount)
            {
                for (int j = 0; j < pools.Count; j++)
                {
                    var poolItem = pools[j];
                    if (poolItem.pos == i + 1)
                    {
                        item.Refresh(i + 1, poolItem.id, OnDraw);
                        isRefreshed = true;
                        break;
                    }
                }
            }
            // Covers both the full-pool case and slots that have no matching entry.
            if (!isRefreshed)
                item.RefreshBlank(i + 1, OnDraw);
        }
    }

    private void RefreshBtns()
    {
        var actInfo = ActInfo_2115.Instance;
        if (actInfo == null)
            return;

        // The count of item 72009 is shown as the number of draws available; OnDraw checks the
        // same item before drawing.
        int drawItemCount = (int)Singleton<BagInfo>.Instance.GetItemCount(72009);
        _textHaveDrawCount.text = GLobal.NumFormat(drawItemCount);

        //红点状态判断
        _objShopRedmind.SetActive(actInfo.CanBuyMaxShopItem());
    }

    private void OnRefreshRemind()
    {
        var actInfo = ActInfo_2115.Instance;
        if (actInfo == null)
            return;
        // Broadcasts the 2115 reminder state from IsAvaliable after a shop purchase, a gift
        // purchase or a draw.
        EventCenter.Instance.RemindActivity.Broadcast(2115, actInfo.IsAvaliable());
    }

    private void OnCountDown(long ts)
    {
        if (!DialogManager.IsDialogShown<_D_ActCalendar>())
            return;

        var actInfo = ActInfo_2115.Instance;
        if (actInfo == null || !actInfo.IsDuration()) { return; }
        // While show_ts is still ahead of server time, the first label counts down to show_ts;
        // once it passes, the second label counts down LeftTime instead. For example, a show_ts
        // 1000 s ahead gives a 1000-second countdown.
        if (actInfo.ActInfo.show_ts > TimeManager.ServerTimestamp)
        {
            _textCountDown.text = Lang.Get("活动结束时间 {0}", GLobal.TimeFormat((float)(actInfo.ActInfo.show_ts - TimeManager.ServerTimestamp), true, true));
            return;
        }

        _textCountDown.text = Lang.Get("展示期结束时间 {0}", GLobal.TimeFormat(actInfo.LeftTime, true, true));
    }

    private void OnDraw(int pos)
    {
        if (ActInfo_2115.Instance == null)
            return;

        // Needs at least one item 72009; otherwise an alert names the item and no request is sent.
        if (ItemHelper.IsCountEnough(72009, 1))
        {
            _objBlock.SetActive(true);
            ActInfo_2115.Instance.Draw(pos, newId =>
                {
                    // Runs after the server returns newId and walks every card, matching the drawn
                    // one by Pos rather than by list index.
                    var drawItemList = _listViewRewards._listItems;
                    for (int i = 0; i < drawItemList.Count; i++)
                    {
                        var item = drawItemList[i] as _Act2115DrawItem;
                        if (item.Pos == pos)
                        {
                            item.TweenToFront(item.Pos, newId, () => _objBlock.SetActive(false));
                            // The continue keeps the drawn card out of the flip-back branch below,
                            // because its own sequence already handles an emptied pool.
                            continue;
                        }
                        // An empty pool_get_detail after this draw makes every other card flip
                        // face down, and each such card also clears Block when its sequence ends.
                        if (ActInfo_2115.Instance != null && ActInfo_2115.Instance.IsDuration()
                            && ActInfo_2115.Instance.ActInfo.pool_get_detail.Count == 0)
                        {
                            item.TweenToBack(() => _objBlock.SetActive(false));
                        }
                    }
                });
        }
        else
        {
            Alert.Ok(Lang.Get("{0}数量不足", Cfg.Item.GetItemName(72009)));
            return;
        }
    }

    private void OnGift()
    {
        DialogManager.Show<_D_Top_2115BuyGift>().OnShow();
    }

    private void OnShop()
    {
        DialogManager.Show<_D_Top_2115Shop>().OnShow();
    }

    private void OnShowReward()
    {
        var actInfo = ActInfo_2115.Instance;
        if (actInfo == null || !actInfo.IsDuration())
            return;

        DialogManager.Show<_D_Top_Act2115RewardList>().OnShow(actInfo.ActInfo.round);
    }
}

/// <summary>
/// A single card with two faces: Busy shows a pooled item and Free is the clickable back. Pos is
/// the card's 1-based slot, and _id is its pool entry, which is 0 when the card is blank.
/// </summary>
public class _Act2115DrawItem : ListItem
{
    public int Pos
    {
        get { return _pos; }
    }

    private Image _icon;
    private Image _iconQua;
    private JDText _textCount;
    private Transform _transBusy;
    private Transform _transFree;
    private Button _btnDraw;
    private Button _btnItemTips;

    private Sequence _tween;
    private int _pos;
    private int _id;
    /// <summary>
    /// Each half of a flip (scale X to 0, swap faces, scale back to 1) takes 0.25 s, so one full
    /// flip lasts 0.5 s.
    /// </summary>
    private float _tweenTs = 0.25f;
    /// <summary>
    /// Time in seconds that a revealed card stays face up before an automatic flip back.
    /// </summary>
    private float _tweenFrontToBackDelay = 2f;

    private Action<int> _drawCallback;
    private Action _tweenEndCallback;


    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Busy/Img_icon", true);
        _iconQua = transform.Find<Image>("Busy/qua", true);
        _textCount = transform.Find<JDText>("Busy/Text_num", true);
        _btnItemTips = transform.Find<Button>("Busy/Img_icon", true);

        _btnDraw = transform.Find<Button>("Free", true);

        _transBusy = transform.Find<Transform>("Busy", true);
        _transFree = transform.Find<Transform>("Free", true);

        _btnDraw.onClick.AddListener(Draw);
        _btnItemTips.onClick.AddListener(() =>
        {
            // Both Refresh methods set _pos to a value from 1 to 9, so this check only skips a
            // card that was never refreshed.
            if (_pos != 0)
            {//抽奖物品信息
                // Uses the first entry parsed from the pool data's items string, the same entry
                // that Refresh displays.
                P_Item item = GlobalUtils.ParseItem(Cfg.Activity2115.GetPoolData(_id).items)[0];
                DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, _btnItemTips.transform.position, beneath: true);
            }
        });
    }

    /// <summary>
    /// stopTween is false only when DoTween's mid-flip callback calls this, because that callback
    /// must not kill the sequence it runs in; a normal refresh kills any running flip first.
    /// </summary>
    public void Refresh(int pos, int id, Action<int> drawCallback, bool stopTween = true)
    {
        if (stopTween && _tween != null && _tween.IsPlaying())
        {
            _tween.Kill();
            _tween = null;
        }

        _pos = pos;
        _id = id;

        _transBusy.gameObject.SetActive(true);
        _transFree.gameObject.SetActive(false);

        P_Item item = GlobalUtils.ParseItem(Cfg.Activity2115.GetPoolData(_id).items)[0];
        _icon.sprite = Cfg.Item.GetItemIcon(item.id);
        _iconQua.color = _ColorConfig.GetQuaColor(Cfg.Item.GetItemQua(item.id));
        _textCount.text = GLobal.NumFormat(item.count);

        _drawCallback = drawCallback;
    }

    public void RefreshBlank(int pos, Action<int> drawCallback)
    {
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill();
            _tween = null;
        }

        _pos = pos;
        // Id 0 marks the card as blank, which IsShow reports as false.
        _id = 0;
        _drawCallback = drawCallback;

        _transBusy.gameObject.SetActive(false);
        _transFree.gameObject.SetActive(true);
    }

    public void Draw()
    {
        // Ignores taps while a flip is playing, so one card cannot request two draws.
        if (_tween != null && _tween.IsPlaying())
            return;

        _drawCallback?.Invoke(_pos);
    }

    public Tween TweenToFront(int pos, int id, Action callback)
    {
        _pos = pos;
        _id = id;
        _tweenEndCallback = callback;

        return DoTween(true);
    }

    public Tween TweenToBack(Action callback)
    {
        _tweenEndCallback = callback;
        return DoTween(false);
    }

    /// <summary>
    /// With backToFront true the card reveals: it starts on Free, shrinks to zero width, switches
    /// to Busy with the new item and grows back. With false it hides: it starts on Busy and ends on
    /// Free.
    /// </summary>
    private Tween DoTween(bool backToFront)
    {
        if (_tween != null && _tween.IsPlaying())
            _tween.Kill();

        // Resets the scale in case a killed sequence left the card partly flipped.
        transform.localScale = Vector3.one;
        if (backToFront)
        {
            _transBusy.gameObject.SetActive(false);
            _transFree.gameObject.SetActive(true);
        }
        else
        {
            _transBusy.gameObject.SetActive(true);
            _transFree.gameObject.SetActive(false);
        }

        _tween = DOTween.Sequence();
        if (!backToFront)
            _tween.SetDelay(_tweenTs * 2 + _tweenFrontToBackDelay);
        _tween.Append(transform.DOScaleX(0, _tweenTs)).AppendCallback(() =>
        {
            if (backToFront)
            {
                _transBusy.gameObject.SetActive(true);
                _transFree.gameObject.SetActive(false);
                // Reloads the icon, quality colour and count for the new _id while the card has
                // zero width, which hides the change; passing false keeps this sequence alive.
                Refresh(_pos, _id, _drawCallback, false);
            }
            else
            {
                _transBusy.gameObject.SetActive(false);
                _transFree.gameObject.SetActive(true);
            }
        }).Append(transform.DOScaleX(1, _tweenTs));

        //抽到最红的el时 需要增加一个动画表现 同时标记当前抽奖已经完成
        if (backToFront
            && ActInfo_2115.Instance != null && ActInfo_2115.Instance.IsDuration() && ActInfo_2115.Instance.ActInfo.pool_get_detail.Count == 0)
        {
            // After the drawn card's reveal, an emptied pool adds a 2 s hold and a second flip to
            // Free, so the drawn card also ends face down.
            _tween.AppendInterval(_tweenFrontToBackDelay).Append(transform.DOScaleX(0, _tweenTs))
                .AppendCallback(() =>
                {
                    _transBusy.gameObject.SetActive(false);
                    _transFree.gameObject.SetActive(true);
                })
                .Append(transform.DOScaleX(1, _tweenTs));
        }

        // The final step restores the scale, clears _tween so Draw accepts taps again, then runs
        // the end callback, which the panel uses to hide Block.
        _tween.AppendCallback(() =>
            {
                transform.localScale = Vector3.one;
                _tween = null;

                _tweenEndCallback?.Invoke();
            });

        return _tween;
    }

    public bool IsShow()
    {
        // True only after Refresh or TweenToFront has set a nonzero pool id.
        return _id > 0;
    }
}
