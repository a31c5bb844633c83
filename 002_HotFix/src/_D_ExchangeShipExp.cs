/*
 * Dialog for transferring level between two of the player's ships, at most three times a day. The
 * player fills a left and a right slot (ExchangeShipExpShip) by picking rows in a list of
 * _exchangeShipItem entries, which is filtered by the ship-type tab and sorted by quality, score
 * and id. RefreshChangeShip is the one routine that assigns and clears the two ids, and it keeps
 * the slot highlights and list markers in step. The start button checks the daily count and both
 * picks, asks for confirmation at a cost that rises with each use, and sends the request to
 * ShipDockInfo. A detail button on each row opens a stats card placed at that button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_ExchangeShipExp : Dialog
{
    /// <summary>
    /// Cost of the next transfer, indexed by transfers already used today: 0 used costs 50, 1 costs
    /// 100 and 2 costs 300. Callers stop at three uses, so the index stays within the array.
    /// </summary>
    private readonly int[] _cost = new int[] { 50, 100,300 };
    private Text _txtCost;
    private Text _txtCount;
    private Button _btnStartChange;
    private GameObject _objMoney;

    private ExchangeShipExpShip _shipLeft;
    private ExchangeShipExpShip _shipRight;
    private ListView _listView;
    private ShipTypeTabs _shipTypeTabs;
    private Transform _itemsContent;
    private int _tabIndex;

    private Transform _transCard;
    private Button _btnCloseCard;

    /// <summary>
    /// Ship ids placed in the left and right slots; 0 means the slot is empty.
    /// </summary>
    private int _shipIdLeft;
    private int _shipIdRight;

    protected override void InitRef()
    {
        _txtCost = transform.Find<JDText>("Main/BottomPanel/Button/ImageMoney/TextMoney", true);
        _txtCount = transform.Find<JDText>("Main/BottomPanel/Button/TextCount", true);
        _btnStartChange = transform.Find<Button>("Main/BottomPanel/Button/Btn", true);
        _objMoney = transform.Find("Main/BottomPanel/Button/ImageMoney").gameObject;

        // Both slots pass clicks on their ship area to RefreshChangeShip with their own ship id,
        // which empties that slot.
        _shipLeft = new ExchangeShipExpShip(transform.Find("Main/TopPanel/Menu/01"),RefreshChangeShip);
        _shipRight = new ExchangeShipExpShip(transform.Find("Main/TopPanel/Menu/02"),RefreshChangeShip);
        _listView = ListView.Create<_exchangeShipItem>(transform.Find("Main/BottomPanel/Scroll View"));
        _transCard = transform.Find("Main/CardPart");
        _btnCloseCard = transform.Find<Button>("Main/CloseCard", true);


        var parent = transform.Find<RectTransform>("Main/BottomPanel/Menu", true);
        // Six tab buttons share one parent. Tab index 0 shows all ships, and other indices filter
        // by ship type in TabTypeFilter.
        _shipTypeTabs = new ShipTypeTabs(new[] { parent, parent, parent, parent, parent, parent }, new[]
        {
            transform.Find<Button>("Main/BottomPanel/Menu/Tab01", true),
            transform.Find<Button>("Main/BottomPanel/Menu/Tab02", true),
            transform.Find<Button>("Main/BottomPanel/Menu/Tab03", true),
            transform.Find<Button>("Main/BottomPanel/Menu/Tab04", true),
            transform.Find<Button>("Main/BottomPanel/Menu/Tab05", true),
            transform.Find<Button>("Main/BottomPanel/Menu/Tab06", true),
        });
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {

        // SwitchTab is handed to the tabs, and OnTabSwitch is what rebuilds the list when a tab
        // changes.
        _shipTypeTabs.Create(SwitchTab);
        _shipTypeTabs.TabHelper.OnTabSwitch += OnTabSwitch;

        _itemsContent = _listView.ScrollRect.content;

        _btnCloseCard.onClick.SetListener(HideCard);
        _btnStartChange.onClick.AddListener(() =>
        {
            var times = Singleton<DailyActionInfo>.Instance.GetDailyShipExpChangeCount();
            // The checks run in this order, uses left first and both slots second, so a player
            // with no uses left sees that message even with empty slots.
            if (3 - times <= 0)
            {
                Alert.Ok(Lang.Get("今日转移次数已用完"));
                return;
            }

            if (_shipIdLeft <= 0 || _shipIdRight <= 0)
            {
                Alert.Ok(Lang.Get("请选择两艘战舰进行交换"));
                return;
            }

            // times is 0, 1 or 2 here because of the check above.
            var cost = _cost[times];
            var ayn=Alert.YesNo(Lang.Get("是否使用{0}氪晶进行等级转移？", cost.ToString()));

                   ayn.SetYesCallback(() =>
	                    {
		                    // The transfer is sent only if the count of item 10 covers the cost,
		                    // and the dialog's Close is passed to ShipDockInfo as the completion
		                    // callback. The question box closes either way.
		                    if (ItemHelper.IsCountEnough(10, cost))
		                    {
                                Singleton<ShipDockInfo>.Instance.ExChangeShipExp(_shipIdLeft, _shipIdRight, ()=>Close());
			                  
		                    }
                            ayn.Close();

	                    });



        });
        
        // A change in the daily count reruns OnShow, which clears both picks and refreshes the
        // cost and remaining count.
        AddEvent(EventCenter.Instance.DailyShipExpExchangeTimesChange, OnShow);

    }

    public void OnShow()
    {
        // Clears the picks before showing the counts; ClearInfo also rebuilds the list for the
        // current tab.
        ClearInfo();
        ShowBaseInfo();
    }

    public void ShowBaseInfo()
    {
        var times = Singleton<DailyActionInfo>.Instance.GetDailyShipExpChangeCount(); //每日转移数量
        // Remaining uses. When none are left the cost display is hidden, so _cost is only indexed
        // for times 0 to 2.
        var temp = 3 - times;

        if (temp > 0)
        {
            _objMoney.SetActive(true);
            _txtCost.text = _cost[times].ToString();
        }
        else
        {
            _objMoney.SetActive(false);
        }

        _txtCount.text = Lang.Get("今日剩余次数：{0}", temp);

    }

    private void ClearInfo()
    {
        _shipIdLeft = 0;
        _shipIdRight = 0;
        _shipLeft.RefreshInfo(_shipIdLeft);
        _shipRight.RefreshInfo(_shipIdRight);
        // With both ids 0, this takes the first branch of RefreshChangeShip: the left slot is
        // highlighted as the next one to fill and every row's marker is cleared.
        RefreshChangeShip(0);
        SwitchTab(_tabIndex);
        HideCard();
    }

    /// <summary>
    /// Rebuilds every row from scratch: ships from all bases that pass TabTypeFilter, sorted by
    /// ShipSortCompare, each marked if it sits in either slot. The pooled list is released at the
    /// end; rows keep only their own P_ShipInfo.
    /// </summary>
    private void RefreshList()
    {
        _listView.Clear();

        var ships = ListPool<P_ShipInfo>.Get();
        Singleton<ShipYardInfo>.Instance.FillAllShipsFromAllBase(ships, TabTypeFilter);
        ships.Sort(ShipSortCompare);

        for (var i = 0; i < ships.Count; i++)
        {
            var info = ships[i];
            var item = _listView.AddItem<_exchangeShipItem>();
            item.Refresh(info, RefreshChangeShip, (shipId, parent) =>
            {

                ShowCard(parent, shipId);
            });

            item.CheckSel(_shipIdLeft, _shipIdRight);
        }

        ListPool<P_ShipInfo>.Release(ships);

    }

    private void CheckSel()
    {
        for (var i = 0; i < _listView._listItems.Count; i++)
        {
            var item = _listView._listItems[i] as _exchangeShipItem;
            if (item != null) item.CheckSel(_shipIdLeft, _shipIdRight);
        }
    }

    /// <summary>
    /// Toggles a ship in or out of the two slots; the highlighted slot is the one the next pick
    /// goes to. An id already in a slot empties that slot. A new id fills the left slot if it is
    /// empty, else the right slot, replacing any ship there. E.g. with left 5 and right 0: picking
    /// 8 sets right to 8, picking 9 replaces it with 9, and picking 5 empties left and highlights
    /// it.
    /// </summary>
    public void RefreshChangeShip(int id)
    {
        if (_shipIdLeft == id)
        {
            _shipIdLeft = 0;
            _shipLeft.RefreshInfo(_shipIdLeft);
            _shipLeft.SetSelectState(true);
            _shipRight.SetSelectState(false);
        }
        else if (_shipIdRight == id)
        {
            _shipIdRight = 0;
            _shipRight.RefreshInfo(_shipIdRight);
            // After the right slot is emptied, the highlight goes to whichever slot is empty, left
            // first.
            _shipLeft.SetSelectState(_shipIdLeft == 0);
            _shipRight.SetSelectState(_shipIdLeft != 0);
        }
        else
        {
            if (_shipIdLeft == 0)
            {
                _shipIdLeft = id;
                _shipLeft.RefreshInfo(_shipIdLeft);
                _shipLeft.SetSelectState(false);
                _shipRight.SetSelectState(true);
            }
            else
            {
                _shipIdRight = id;
                _shipRight.RefreshInfo(_shipIdRight);
                _shipLeft.SetSelectState(false);
                _shipRight.SetSelectState(true);
            }
        }

        CheckSel();
    }

    /// <summary>
    /// Higher quality first, then higher score from Cfg.Ship, then lower ship_id.
    /// </summary>
    private int ShipSortCompare(P_ShipInfo a, P_ShipInfo b)
    {
        if (a.qua != b.qua)
        {
            return b.qua - a.qua;
        }

        var scoreA = Cfg.Ship.GetShipScore(a.ship_id);
        var scoreB = Cfg.Ship.GetShipScore(b.ship_id);
        if (scoreA != scoreB)
        {
            return scoreB - scoreA;
        }

        return a.ship_id - b.ship_id;
    }


    /// <summary>
    /// Tab 0 keeps every ship; any other tab keeps ships whose type equals the tab index.
    /// </summary>
    private bool TabTypeFilter(P_ShipInfo ship)
    {
        if (_tabIndex == 0)
        {
            return true;
        }

        return ship.type == _tabIndex;
    }

    /// <summary>
    /// Opens the detail card at the clicked detail button's world position and fills it from
    /// Cfg.Ship and the ship's base info. The card's widgets are looked up again on each call.
    /// </summary>
    private void ShowCard(Vector3 pos,int shipId)
    {
        _transCard.gameObject.SetActive(true);
        _transCard.position = pos;
        _btnCloseCard.gameObject.SetActive(true);

       var lcap=  _transCard.Find<Slider>("ShipUnlock/Data/Loading/Slider_1", true);
       var zcap = _transCard.Find<Slider>("ShipUnlock/Data/Loading/Slider_2", true);
       var fcap = _transCard.Find<Slider>("ShipUnlock/Data/Loading/Slider_3", true);
       var kcap = _transCard.Find<Slider>("ShipUnlock/Data/Loading/Slider_4", true);

       var lcapText = _transCard.Find<Text>("ShipUnlock/Data/Text/TextWeaponPower", true);
       var zcapText = _transCard.Find<Text>("ShipUnlock/Data/Text/TextShield", true);
       var fcapText = _transCard.Find<Text>("ShipUnlock/Data/Text/TextPointDefense", true);
       var kcapText = _transCard.Find<Text>("ShipUnlock/Data/Text/TextHp", true);
       var shipname =_transCard.Find<Text>("TextName", true);
       var shipscore = _transCard.Find<Text>("Images/Text", true);
       var icon = _transCard.Find<Image>("Images/shipIcon", true);
       var titletxt = _transCard.Find<Text>("ShipUnlock/Data/Text/Text_Title_1", true);
   


            shipscore.text = Lang.Get("战舰评分") + " " + Cfg.Ship.GetShipScore(shipId);
            shipname.text = String.Format(Lang.Get("<Color={0}>{1}</Color>"),
                _ColorConfig.GetQuaColorText(Cfg.Ship.GetShipQua(shipId)), Cfg.Ship.GetShipName(shipId));
            icon.sprite = Cfg.Ship.GetShipIcon(shipId);
            var shipInfo = Singleton<ShipYardInfo>.Instance.GetShipBaseInfo(shipId);
            titletxt.text = Cfg.Ship.GetShipPowerName(shipId);
            fcapText.text = shipInfo.anti_aircraft.ToString() ?? "";
            lcapText.text = shipInfo.GetFirePower().ToString() ?? "";
            zcapText.text = shipInfo.shield.ToString() ?? "";
            kcapText.text = shipInfo.hp_max.ToString() ?? "";



            // Each of the four bars restarts at 0 and tweens over 0.8 seconds to the trait value
            // divided by 100, so a trait fire of 75 fills the bar to 0.75.
            var cfgShipTrait = Cfg.Ship.GetShipTrait(Cfg.Ship.GetPlayerShipData(shipId).ship_trait);
            lcap.value = 0;
            DG.Tweening.DOTween.To(() => lcap.value, x => lcap.value = x, cfgShipTrait.fire / 100f, 0.8f);
            zcap.value = 0;
            DG.Tweening.DOTween.To(() => zcap.value, x => zcap.value = x, cfgShipTrait.shield / 100f, 0.8f);
            fcap.value = 0;
            DG.Tweening.DOTween.To(() => fcap.value, x => fcap.value = x, cfgShipTrait.anti_aircraft / 100f, 0.8f);
            kcap.value = 0;
            DG.Tweening.DOTween.To(() => kcap.value, x => kcap.value = x, cfgShipTrait.hp_max / 100f, 0.8f);
        
    }

    private void HideCard()
    {
        _transCard.gameObject.SetActive(false);
        _btnCloseCard.gameObject.SetActive(false);
    }


    public void SwitchTab(int type)
    {
        // When the requested tab is already current, SetTabCanSwitch is called before switching to
        // it again, as happens when ClearInfo reselects the tab already shown.
        if (_shipTypeTabs.TabHelper.CurrentTabIndex == type)
        {
            _shipTypeTabs.TabHelper.SetTabCanSwitch();
        }

        _shipTypeTabs.TabHelper.SwitchTab(type).OnShow();
    }

    private void OnTabSwitch(int oldTab, int newTab)
    {
        // Rows are added under this content object, so it is made active before the list is
        // rebuilt.
        _itemsContent.gameObject.SetActive(true);
        SwitchTabContent(newTab);
    }

    private void SwitchTabContent(int type)
    {
        _tabIndex = type;
        RefreshList();
    }


}

/// <summary>
/// One of the two selection slots at the top. It shows either the empty prompt and sign or the
/// chosen ship.
/// </summary>
public class ExchangeShipExpShip
{
    private GameObject _objBgUnSel;
    private GameObject _objBgSel;

    private GameObject _objText;
    private GameObject _objSign;
    private GameObject _objShip;
    private Text _txtLv;
    private Text _txtName;
    private Image _imgIcon;
    private Image _imgBg;
    private Image _imgType;
    private Button _btnCancel;

    private Transform _trans;
    private P_ShipInfo _info;

    private Action<int> _cancel;

    public ExchangeShipExpShip(Transform transform,Action<int> cancel)
    {
        _trans = transform;
        _cancel = cancel;
        _objBgUnSel = _trans.Find("Button/Bg0").gameObject;
        _objBgSel = _trans.Find("Button/Bg1").gameObject;
        _objText = _trans.Find("Text").gameObject;
        _objSign = _trans.Find("Sign").gameObject;
        _objShip = _trans.Find("Ship").gameObject;
        _txtLv = _trans.Find<JDText>("Text_exp", true);
        _txtName = _trans.Find<JDText>("Ship/_txtName", true);
        _imgIcon = _trans.Find<Image>("Ship/_iconShip", true);
        _imgBg = _trans.Find<Image>("Ship/_imgBg", true);
        _imgType = _trans.Find<Image>("Ship/ImageIcon", true);
        _btnCancel = _trans.Find<Button>("Ship", true);

        // Clicking the shown ship passes its id to the cancel callback; the ship area is hidden
        // while _info is null.
        _btnCancel.onClick.AddListener(() =>
        {
            _cancel(_info.ship_id);
        });

    }

    /// <summary>
    /// 0 empties the slot; any other id is looked up in ShipYardInfo and shown.
    /// </summary>
    public void RefreshInfo(int shipId)
    {
        if (shipId == 0)
        {
            ClearInfo();
            return;
        }

        SetInfo(shipId);
    }

    private void ClearInfo()
    {
        _info = null;
        _objText.SetActive(true);
        _objSign.SetActive(true);
        _objShip.SetActive(false);
        _txtLv.text = "";
    }

    private void SetInfo(int shipId)
    {
        _info = Singleton<ShipYardInfo>.Instance.FindShip(shipId);

        _objText.SetActive(false);
        _objSign.SetActive(false);
        _objShip.SetActive(true);
        _txtLv.text = "Lv."+_info.ship_lv; 
        // The name is coloured by quality and ends with the Constans.ReformNum entry for the
        // ship's star level.
        _txtName.text = string.Format(Lang.Get("<Color={0}> {1} {2}</Color>"),_ColorConfig.GetQuaColorText(_info.qua), Cfg.Ship.GetShipName(shipId), Constans.ReformNum[_info.star_lv]);
        _imgBg.color = _ColorConfig.GetQuaColorHSV(_info.qua);
        _imgIcon.sprite = Cfg.Ship.GetShipIcon(shipId);
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(_info.type);
    }

    /// <summary>
    /// true shows the selected background Bg1 and hides Bg0.
    /// </summary>
    public void SetSelectState(bool selected)
    {
        _objBgUnSel.SetActive(!selected);
        _objBgSel.SetActive(selected);
    }


}

/// <summary>
/// One row of the ship list, with name, icon, type and quality colour, a select marker and a detail
/// button.
/// </summary>
public class _exchangeShipItem : ListItem
{

    private Text _txtName;
    private Image _imgIcon;
    private Image _imgBg;
    private Image _imgType;

    private GameObject _objSel;
    private Button _btnSel1;
    private Button _btnSel2;
    private Button _btnDetail;

    private P_ShipInfo _info;
    private Action<int> _select;
    private Action<int, Vector3> _showCard;
    public override void OnCreate()
    {
        _txtName = transform.Find<JDText>("Info/_txtName", true);
        _imgIcon = transform.Find<Image>("Info/_iconShip", true);
        _imgBg = transform.Find<Image>("Info/_imgBg", true);
        _imgType= transform.Find<Image>("Info/ImageIcon", true);

        _objSel = transform.Find("Select").gameObject;
        _btnSel1 = transform.Find<Button>("Select", true);
        _btnSel2 = transform.Find<Button>("Button", true);
        _btnDetail = transform.Find<Button>("ButtonBusy", true);
        _btnSel1.onClick.AddListener(() =>
        {
            _select(_info.ship_id);
        });

        // Both buttons now share one click event, so either one calls the same select listener.
        _btnSel2.onClick = _btnSel1.onClick;

        _btnDetail.onClick.AddListener(() =>
        {
            // The card opens at this button's world position.
            _showCard(_info.ship_id,_btnDetail.transform.position);
        });

    }

    public void Refresh(P_ShipInfo info, Action<int> select, Action<int, Vector3> showCard)
    {
        _info = info;
        _select = select;
        _showCard = showCard;
        _txtName.text = string.Format("<Color={0}>Lv.{1} {2} {3}</Color>", _ColorConfig.GetQuaColorText(_info.qua),
            _info.ship_lv,
            Cfg.Ship.GetShipName(_info.ship_id), Constans.ReformNum[_info.star_lv]);
        _imgIcon.sprite = Cfg.Ship.GetShipIcon(_info.ship_id);
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(_info.ship_id));

        _imgBg.color =  _ColorConfig.GetLightQuaColorHSV(_info.qua);
    }

    /// <summary>
    /// The Select object, which is itself a select button, shows when this ship is in either slot;
    /// clicking it reaches RefreshChangeShip, which then empties that slot.
    /// </summary>
    public void CheckSel(int id1, int id2)
    {
        _objSel.SetActive(_info.ship_id == id1 || _info.ship_id == id2);
    }


}
