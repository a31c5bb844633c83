/*
 * Shows a full-screen gift dialog with four tabs. The Daily tab is drawn by a GiftTypeDaily
 * behaviour, and the Act, Captain and Vip tabs are each a reusable virtual list over its own
 * scroll view. Every public entry point goes through _OnShow, which stores the close callback and
 * refreshes the voucher badge, the gesture hint and every list; SwitchTab then activates the
 * chosen page and restyles the tab buttons. List cells get their prefab path from per-tab
 * callbacks and are filled by UpdateGiftDetail, which attaches a behaviour chosen by the gift's
 * Interface_type. Whether the gesture hint appears depends on shared state in _callback, _isDrag
 * and _showTip.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 礼包弹窗
/// </summary>
public class _D_Gift : Dialog
{
    //欢庆礼包
    private RectTransform _gridTrans0;

    //冠军礼包
    private RectTransform _gridTrans1;

    //超值礼包
    private RectTransform _gridTrans2;
    /// <summary>
    /// Read by SwitchTab, CheckNoGift and ShowGesture. The tab button at index i in _btnTabs is
    /// highlighted when (int)_tab equals i + 1.
    /// </summary>
    public GiftTabType _tab = GiftTabType.Daily;

    private EventCenter _eventCenter;
    private GiftManager _giftMgr;

    //手势
    private GameObject _effectGo;

    //无礼包
    private GameObject _noGiftGo;
    /// <summary>
    /// Text tint for unselected tab buttons; the selected button uses white instead.
    /// </summary>
    private readonly Color _color = new Color(0.8f, 1f, 1f);

    //动画回调好点击关闭回调，当_callback不为空时，点击X不显示手势
    private Action _callback;

    /// <summary>
    /// Height of one list cell. It is passed to each virtual list and used by JumpToGift to compute
    /// the scroll target, so index 3 scrolls to 3 * 1334 = 4002.
    /// </summary>
    private const float _height = 1334;

    public Text _voucherText;

    public Transform _goldText;

    private Button _btnDaily;
    private Button _btnAct;
    private Button _btnCaptain;
    private Button _btnVip;
    private Button[] _btnTabs;

    private GameObject _giftDailyGo;
    private GiftTypeDaily _giftDaily;
    private RectTransform _scrollView0;
    private RectTransform _scrollView1;
    private RectTransform _scrollView2;

    //虚拟列表节点
    private ListReuse2 _listAct;
    private ListReuse2 _listCaptain;
    private ListReuse2 _listVip;
    private Button _btnGiftPointReward;
    private GameObject _objPointRewardTips;
    private Image _giftPointProcess;
    private Transform _modelGiftPointTips;

    /// <summary>
    /// 正在拖拽中
    /// </summary>
    private bool _isDrag = false;

    /// <summary>
    /// Counts closes made without a callback. ShowGesture shows the hint only while this is 0, so
    /// the hint appears only until the first such close.
    /// </summary>
    private int _showTip;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.DelayGroup; }
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _scrollView0 = transform.Find<RectTransform>("Scroll View0");
        _scrollView1 = transform.Find<RectTransform>("Scroll View1");
        _scrollView2 = transform.Find<RectTransform>("Scroll View2");

        _gridTrans0 = transform.Find<RectTransform>("Scroll View0/Viewport/Content");
        _gridTrans1 = transform.Find<RectTransform>("Scroll View1/Viewport/Content");
        _gridTrans2 = transform.Find<RectTransform>("Scroll View2/Viewport/Content");

        _effectGo = transform.Find<GameObject>("TipGo");
        _voucherText = transform.Find<JDText>("Title/Button_Voucher/Text");
        _goldText = transform.Find("Title/Btn_Recharge/Text");

        _btnDaily = transform.Find<Button>("Tab/Button01");
        _btnAct = transform.Find<Button>("Tab/Button02");
        _btnCaptain = transform.Find<Button>("Tab/Button03");
        _btnVip = transform.Find<Button>("Tab/Button04");

        _giftDailyGo = transform.Find<GameObject>("GiftDaily");

        _noGiftGo = transform.Find("NoGiftGo").gameObject;

        _btnGiftPointReward = transform.Find<Button>("ButtonPointReward");
        _objPointRewardTips = _btnGiftPointReward.transform.Find<GameObject>("Image");

        _giftPointProcess = _btnGiftPointReward.transform.Find<Image>("Process");

        _modelGiftPointTips = transform.Find("AddPointItemTips");
        _btnTabs = new Button[] {_btnDaily, _btnAct, _btnCaptain, _btnVip};
    }

    protected override void OnCreate()
    {
        InitRef();
        InitData();
        InitListener();

        // Each list gets its scroll view, the cell height, an index-to-prefab-path function, a
        // cell filler, and a path-to-prefab loader. All three lists share GetModelByName. InitRef
        // must run first because the scroll views come from it.
        _listAct = ListReuse2.Create(_scrollView0, _height, GetActPfbNameByIndex, UpdateActGiftInfo, GetModelByName);
        _listCaptain = ListReuse2.Create(_scrollView1, _height, GetCapPfbNameByIndex, UpdateCaptainGiftInfo, GetModelByName);
        _listVip = ListReuse2.Create(_scrollView2, _height, GetVipPfbNameByIndex, UpdateVipGiftInfo, GetModelByName);
    }

    private void InitData()
    {
        _giftMgr = Singleton<GiftManager>.Instance;
        _eventCenter = EventCenter.Instance;
        _giftDaily = _giftDailyGo.AddBehaviour<GiftTypeDaily>();
        _callback = null;
    }

    private void InitListener()
    {
        // Data changes re-run OnShow with the stored callback, so a caller's callback survives the
        // refresh. OnShow does not reset _tab, so the user stays on the current page.
        AddEvent(_eventCenter.UpdateAllGifts, () =>
        {
            if (IsShowing) OnShow(_callback);
        });
        AddBufferedEvent(_eventCenter.UpdatePlayerItem, () =>
        {
            if (IsShowing) OnShow(_callback);
        });
        AddEvent(_eventCenter.UpdateVipShop, () =>
        {
            if (IsShowing) OnShow(_callback);
        });
        
        // A gift-point change redraws only the progress button, not the lists.
        AddEvent(EventCenter.Instance.UpdateGiftPoint,()=>
        {
            if(IsShowing) RefreshPointRewardUi();
        });
        _btnDaily.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.SE, Se.PageTurn);
            _tab = GiftTabType.Daily;
            SwitchTab();
        });

        _btnAct.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.SE, Se.PageTurn);
            _tab = GiftTabType.Act;
            SwitchTab();
        });

        _btnCaptain.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.SE, Se.PageTurn);
            _tab = GiftTabType.Captain;
            SwitchTab();
        });

        _btnVip.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.SE, Se.PageTurn);
            _tab = GiftTabType.Vip;
            SwitchTab();
        });

        _btnGiftPointReward.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_LimitTimeRecharge>().OnShow();    
        });

        // One entry is shared by all four scroll views, so starting a drag on any page hides the
        // hint through OnDragBegin.
        EventTrigger.Entry ev = new EventTrigger.Entry();
        ev.eventID = EventTriggerType.BeginDrag;
        ev.callback.AddListener(OnDragBegin);

        _scrollView0.GetComponent<EventTrigger>().triggers.Add(ev);
        _scrollView1.GetComponent<EventTrigger>().triggers.Add(ev);
        _scrollView2.GetComponent<EventTrigger>().triggers.Add(ev);
        _giftDaily.ScrollView.GetComponent<EventTrigger>().triggers.Add(ev);
    }

    private void SwitchTab()
    {
        // Only one page is active at a time; the Daily page hides all three scroll views and shows
        // the daily behaviour instead.
        if (_tab == GiftTabType.Act)
        {
            _giftDaily.Close();
            _scrollView0.gameObject.SetActive(true);
            _scrollView1.gameObject.SetActive(false);
            _scrollView2.gameObject.SetActive(false);
        }
        else if (_tab == GiftTabType.Captain)
        {
            _giftDaily.Close();
            _scrollView0.gameObject.SetActive(false);
            _scrollView1.gameObject.SetActive(true);
            _scrollView2.gameObject.SetActive(false);
        }
        else if (_tab == GiftTabType.Daily)
        {
            _giftDaily.Show();
            _scrollView0.gameObject.SetActive(false);
            _scrollView1.gameObject.SetActive(false);
            _scrollView2.gameObject.SetActive(false);
        }
        else if (_tab == GiftTabType.Vip)
        {
            _giftDaily.Close();
            _scrollView2.gameObject.SetActive(true);
            _scrollView0.gameObject.SetActive(false);
            _scrollView1.gameObject.SetActive(false);
        }

        // Runs after the page is activated so that an empty Daily tab can close the daily page
        // that was just shown.
        CheckNoGift();

        for (int i = 0; i < _btnTabs.Length; i++)
        {
            if ((int) _tab == i + 1)
            {
                _btnTabs[i].transform.Find<Image>("Bg0").gameObject.SetActive(true);
                _btnTabs[i].transform.Find<Image>("Bg1").gameObject.SetActive(false);
                _btnTabs[i].GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                _btnTabs[i].transform.Find<Image>("Bg1").gameObject.SetActive(true);
                _btnTabs[i].transform.Find<Image>("Bg0").gameObject.SetActive(false);
                _btnTabs[i].GetComponentInChildren<Text>().color = _color;
            }
        }
    }

    private void CheckNoGift()
    {
        // An empty current tab shows the no-gift panel and hides the hint. On the Daily tab it
        // also closes the daily page opened by SwitchTab.
        if (_giftMgr.GetGiftListByTab(_tab).Count <= 0)
        {
            _noGiftGo.SetActive(true);
            _effectGo.SetActive(false);
            if (_tab == GiftTabType.Daily)
                _giftDaily.Close();
        }
        else
        {
            _noGiftGo.SetActive(false);
            ShowGesture();
        }
    }

    private void OnDragBegin(BaseEventData arg)
    {
        // The drag flag is set only when no callback is stored, and nothing here clears it. Once
        // set, ShowGesture keeps the hint hidden for the rest of the dialog's life.
        if (_callback == null) _isDrag = true;
        _effectGo.SetActive(false);
    }

    /// <summary>
    /// 打开礼包二级弹窗
    /// </summary>
    /// <param name="callback"></param>
    public void OnShow(Action callback = null)
    {
        // Keeps whatever _tab was last set, so reopening returns to the previous page.
        _OnShow(callback);
        SwitchTab();
    }

    /// <summary>
    /// 打开礼包二级弹窗，需要指定页签枚举
    /// </summary>
    /// <param name="tab"></param>
    /// <param name="callback"></param>
    public void OnShowTab(GiftTabType tab, Action callback = null)
    {
        // _OnShow evaluates the hint against the old tab. The SwitchTab call that follows
        // re-checks it for the new tab through CheckNoGift.
        _OnShow(callback);
        _tab = tab;
        SwitchTab();
    }

    private void _OnShow(Action callback)
    {
        // This callback is read later by ShowGesture, OnDragBegin, the event handlers and OnClose.
        _callback = callback;

        RefreshVoucher();
        ShowGesture();
        RefreshUiData();
    }

    public void RefreshUiData()
    {
        RefreshActUi();
        RefreshCapUi();
        RefreshVipUi();
        RefreshPointRewardUi();

        // The daily page refreshes itself; it is not a virtual list.
        _giftDaily.Refresh();
    }

    private void RefreshActUi()
    {
        List<P_Gift> giftList = _giftMgr.GetGiftListByTab(GiftTabType.Act);
        _listAct.Refresh(giftList.Count);
    }

    private void RefreshCapUi()
    {
        List<P_Gift> giftList = _giftMgr.GetGiftListByTab(GiftTabType.Captain);
        _listCaptain.Refresh(giftList.Count);
    }

    private void RefreshVipUi()
    {
        List<P_Gift> giftList = _giftMgr.GetGiftListByTab(GiftTabType.Vip);
        _listVip.Refresh(giftList.Count);
    }

    private void RefreshPointRewardUi()
    {
        var giftPointProcess = Singleton<GiftManager>.Instance.CheckGiftPointRewardProcess();
        // Progress runs on a 0 to 100 scale. For example, 45 fills 0.45 of the bar, and a value of
        // 100 or more also shows the claim tip.
        _giftPointProcess.fillAmount = giftPointProcess / 100f;
        _objPointRewardTips.SetActive(giftPointProcess >= 100);
    }

    private void RefreshVoucher()
    {
        // The badge's parent is hidden when the count is 0, but the text is still written.
        long count = Uinfo.Instance.Bag.GetItemCount(16301);

        _voucherText.transform.parent.gameObject.SetActive(count > 0);
        _voucherText.text = count.ToString();
    }

    private void ShowGesture()
    {
        // Checks run in order: no gifts at all across all tabs, a stored callback, a past drag,
        // and then the close counter. Any of these hides the hint.
        if (_giftMgr.GiftList.Count <= 0)
        {
            _effectGo.SetActive(false);
            return;
        }

        if (_callback != null)
        {
            _effectGo.SetActive(false);
            return;
        }

        if (_isDrag)
        {
            _effectGo.SetActive(false);
            return;
        }

        if (_showTip == 0)
        {
            // Daily and Vip need more than 3 gifts and the other tabs more than 1. For example, 3
            // Vip gifts hide the hint, while 2 Act gifts show it.
            if (_tab == GiftTabType.Daily || _tab == GiftTabType.Vip) _effectGo.SetActive(_giftMgr.GetGiftListByTab(_tab).Count > 3);
            else _effectGo.SetActive(_giftMgr.GetGiftListByTab(_tab).Count > 1);
        }
        else
        {
            _effectGo.SetActive(false);
        }
    }

    /// <summary>
    /// 打开指定礼包，会直接定位到某礼包上
    /// </summary>
    /// <param name="id"></param>
    public void OnShowById(int id)
    {
        // Passing null clears any earlier callback, so the hint and the _showTip counting apply.
        _OnShow(null);
        P_Gift gift = _giftMgr.GetGiftById(id);
        // An unknown id leaves _tab unchanged and just shows the current page.
        if (gift == null)
        {
            SwitchTab();
            return;
        }

        // The gift's own page is selected before scrolling, so the target list is active when the
        // tween starts.
        _tab = gift.PageType;
        SwitchTab();

        JumpToGift(gift);
    }

    public void OnShowByType(GiftType type)
    {
        _OnShow(null);
        P_Gift gift = _giftMgr.GetGiftByType(type);
        if (gift == null)
        {
            SwitchTab();
            return;
        }

        _tab = gift.PageType;
        SwitchTab();

        JumpToGift(gift);
    }

    private void JumpToGift(P_Gift gift)
    {
        if (gift.PageType == GiftTabType.Act)
        {
            // The target offset is index * _height. The 0.8 s tween moves the content, and
            // RefreshActUi then runs on completion so the virtual list rebinds cells at the new
            // position.
            int index = _giftMgr.GetGiftIndexById(gift.gift_id);
            Vector3 pos = _gridTrans0.anchoredPosition;
            float y = _height * index;
            _gridTrans0.DOLocalMove(new Vector3(pos.x, y, pos.z), 0.8f).OnComplete(RefreshActUi);
        }
        else if (gift.PageType == GiftTabType.Captain)
        {
            int index = _giftMgr.GetGiftIndexById(gift.gift_id);
            Vector3 pos = _gridTrans1.anchoredPosition;
            float y = _height * index;
            _gridTrans1.DOLocalMove(new Vector3(pos.x, y, pos.z), 0.8f).OnComplete(RefreshCapUi);
        }
        else if (gift.PageType == GiftTabType.Daily)
        {
            // The daily page handles its own positioning.
            _giftDaily.OnShowById(gift.gift_id);
        }
        else if (gift.PageType == GiftTabType.Vip)
        {
            int index = _giftMgr.GetGiftIndexById(gift.gift_id);
            Vector3 pos = _gridTrans2.anchoredPosition;
            float y = _height * index;
            _gridTrans2.DOLocalMove(new Vector3(pos.x, y, pos.z), 0.8f).OnComplete(RefreshVipUi);
        }
    }

    #region Gift Item

    /// <summary>
    /// Builds the prefab path from the gift's Interface_type, so type 9 gives "Gift/_Gift2_9". An
    /// index at or past the end of the tab's list returns null.
    /// </summary>
    private string GetCapPfbNameByIndex(int index)
    {
        List<P_Gift> list = _giftMgr.GetGiftListByTab(GiftTabType.Captain);
        if (index < list.Count)
        {
            P_Gift P_gift = list[index];
            return "Gift/_Gift2_" + P_gift.Interface_type;
        }

        return null;
    }

    private string GetActPfbNameByIndex(int index)
    {
        List<P_Gift> list = _giftMgr.GetGiftListByTab(GiftTabType.Act);
        if (index < list.Count)
        {
            P_Gift P_gift = list[index];
            return "Gift/_Gift2_" + P_gift.Interface_type;
        }

        return null;
    }
    

    private string GetVipPfbNameByIndex(int index)
    {
        List<P_Gift> list = _giftMgr.GetGiftListByTab(GiftTabType.Vip);
        if (index < list.Count)
        {
            P_Gift P_gift = list[index];
            return "Gift/_Gift2_" + P_gift.Interface_type;
        }

        return null;
    }

    /// <summary>
    /// Throws when no prefab loads, so an Interface_type with no matching prefab fails when its
    /// cell is created.
    /// </summary>
    private GameObject GetModelByName(string name)
    {
        var go = JDResources.Load<GameObject>(name);
        if (go == null) throw new System.Exception("cant't find pfb name =" + name);
        return go;
    }

    /// <summary>
    /// The list is fetched again on every bind, so a cell index beyond the current count is
    /// skipped.
    /// </summary>
    private void UpdateCaptainGiftInfo(GameObject go, int index)
    {
        List<P_Gift> list = Singleton<GiftManager>.Instance.GetGiftListByTab(GiftTabType.Captain);
        if (index < list.Count)
        {
            UpdateGiftDetail(go, list, index);
        }
    }

    private void UpdateActGiftInfo(GameObject go, int index)
    {
        List<P_Gift> list = Singleton<GiftManager>.Instance.GetGiftListByTab(GiftTabType.Act);
        if (index < list.Count)
        {
            UpdateGiftDetail(go, list, index);
        }
    }

    private void UpdateVipGiftInfo(GameObject go, int index)
    {
        List<P_Gift> list = Singleton<GiftManager>.Instance.GetGiftListByTab(GiftTabType.Vip);
        if (index < list.Count)
        {
            UpdateGiftDetail(go, list, index);
        }
    }


    private void UpdateGiftDetail(GameObject go, List<P_Gift> list, int index)
    {
        P_Gift P_gift = list[index];

        //主界面赠送积分小弹窗
        Transform buttonTrans = go.transform.Find("BuyButton");
        if (buttonTrans == null)
        {
            buttonTrans = go.transform.Find("Button/BuyButton");
        }

        // The tip is cloned from the template once per cell and given the template's name. A
        // reused cell finds the existing copy and does not clone another.
        if (buttonTrans.Find(_modelGiftPointTips.name) == null)
        {
            var giftPointTips = GameObject.Instantiate(_modelGiftPointTips, buttonTrans);
            // Places the tip 60 units above the buy button.
            giftPointTips.localPosition = new Vector3(0, 60, 0);
            giftPointTips.localScale = Vector3.one;
            giftPointTips.name = _modelGiftPointTips.name;
            giftPointTips.gameObject.SetActive(true);
        }

        JDText giftPointTxt = buttonTrans.Find<JDText>("AddPointItemTips/Text");
        giftPointTxt.text = Lang.Get("+{0}" , P_gift.point);
        
        // Hidden when the gift grants 0 or fewer points.
        giftPointTxt.transform.parent.gameObject.SetActive(P_gift.point > 0);

        // Interface_type 9, 34, 10 and 33 get dedicated behaviours. A type of 0 or less is cast to
        // P_SpecialDailyGift, and every other type uses GiftTypeNormal. Each behaviour is added on
        // first bind and reused afterwards.
        if (P_gift.Interface_type == 9) {
            GiftType9 gift9 = go.GetBehaviour<GiftType9>();
            if (gift9 == null) gift9 = go.AddBehaviour<GiftType9>();
            gift9.OnShow(P_gift);
        }
        else if (P_gift.Interface_type == 34) {
            GiftType34 gift34 = go.GetBehaviour<GiftType34>();
            if (gift34 == null) gift34 = go.AddBehaviour<GiftType34>();
            // Type 34 receives the sub-gift list rather than the gift itself.
            gift34.OnShow(P_gift.subGiftList);
        }
        else if (P_gift.Interface_type == 10) {
            GiftType10 gift10 = go.GetBehaviour<GiftType10>();
            if (gift10 == null) gift10 = go.AddBehaviour<GiftType10>();
            gift10.OnShow(P_gift);
        }
        else if (P_gift.Interface_type == 33) {
            GiftType33 gift33 = go.GetBehaviour<GiftType33>();
            if (gift33 == null) gift33 = go.AddBehaviour<GiftType33>();
            gift33.OnShow(P_gift);
        }
        else if (P_gift.Interface_type <= 0)
        {
            GiftTypeSpecial giftSpecial = go.GetBehaviour<GiftTypeSpecial>();
            if (giftSpecial == null) giftSpecial = go.AddBehaviour<GiftTypeSpecial>();
            giftSpecial.OnShow((P_SpecialDailyGift) P_gift);
        }
        else
        {
            GiftTypeNormal gift = go.GetBehaviour<GiftTypeNormal>();
            if (gift == null) gift = go.AddBehaviour<GiftTypeNormal>();
            gift.OnShow(P_gift);
        }

    }

    #endregion

    protected override void OnClose()
    {
        // The callback runs before it is cleared. A close without a callback increments _showTip
        // instead, which suppresses the hint on later opens.
        if (_callback != null)
        {
            _callback();
        }

        _effectGo.SetActive(false);

        if (_callback != null)
        {
            _callback = null;
        }
        else
        {
            _showTip++;
        }
        
        //赠送积分
        EventCenter.Instance.UpdateGiftEffect.Broadcast(Singleton<GiftManager>.Instance.CheckGiftPointRewardProcess() >= 100);
    }
}
