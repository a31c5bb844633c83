/*
 * Shows a pop-up where the player picks one ship, or none, for the slot numbered by index. OnShow
 * stores the slot's current ship and the candidate list and merges them into _ships. It then lays
 * them out three per row in _EmergencyInf_ThreeShipLine items, each holding three
 * _EmergencyInf_WaitToSelect slots. A click on any slot goes back to OnSelectShip, which toggles
 * _currentShipId and redraws every row's highlight. Confirm compares the final choice with the
 * ship the dialog opened with, reports a pick through the select callback or a removal through the
 * unload callback, and then OnClose empties every slot and the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_ExploreShipSelectShipPage : Dialog
{
    private ListView _shipList;

    private List<P_ShipInfo> _ships;
    /// <summary>
    /// Ship chosen right now, where 0 means none; OnSelectShip toggles it and Confirm compares it
    /// with _lastShipId.
    /// </summary>
    private int _currentShipId;
    /// <summary>
    /// Ship the slot held when OnShow was called; Confirm reports something only if the choice
    /// differs from it.
    /// </summary>
    private int _lastShipId;
    private int _currentIndex;

    private Button _confirmButton;

    private List<P_ShipInfo> _allShips;

    private GameObject _freePage;
    private Text _freePageText;
    private GameObject _text_desc;
    private Text _title;
    /// <summary>
    /// When the slot index equals this value, the title, description and empty-page text switch to
    /// the special-duty wording.
    /// </summary>
    private const int _specialIndex = 100;
    
    private Action<int, int> _selectCallback;
    private Action<int, int> _unloadCallback;

    protected override void InitRef()
    {
        var contianer = transform.Find("Main/Main/Scroll View");
        _shipList = ListView.Create<_EmergencyInf_ThreeShipLine>(contianer);

        _confirmButton = transform.Find<Button>("Main/Button/Btn_ok", true);
        _confirmButton.onClick.AddListener(Confirm);
        _freePage = transform.Find("Main/Free_page").gameObject;
        _text_desc = transform.Find("Main/Bg/Text_desc").gameObject;
        _title = transform.Find<Text>("Main/Bg/Text_Title", true);


        _freePageText = transform.Find<Text>("Main/Free_page/Text", true);


    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
      

    }

    /// <summary>
    /// Rebuilds _ships, reusing the list between calls, from the slot's current ship (when
    /// ShipYardInfo can find it) plus every entry of _allShips.
    /// </summary>
    private void RefreshAlternativeShips()
    {
        
        
        if (_ships == null)
        {
            _ships = new List<P_ShipInfo>();
        }
        else
        {
            _ships.Clear();
        }

        //原战舰也要显示在战舰列表中
        var originalShip = Singleton<ShipYardInfo>.Instance.FindShip(_currentShipId);
        if (originalShip != null)
        {
            _ships.Add(originalShip);
        }

        for (var i = _allShips.Count - 1; i >= 0; i--)
        {
            _ships.Add(_allShips[i]);
        }

        // Final order is highest quality first, then ascending ship_id, e.g. qua 5/id 12, then qua
        // 5/id 30, then qua 3/id 7.
        _ships.Sort((a, b) =>
        {
            if (a.qua != b.qua)
            {
                return b.qua - a.qua;
            }

            return a.ship_id - b.ship_id;
        });

       
    }


    /// <summary>
    /// Must run before the dialog is used, since the refresh steps read _allShips and the callbacks
    /// stored here. The steps run in this order because the free-page check reads _ships, which
    /// RefreshAlternativeShips fills.
    /// </summary>
    public void OnShow(int sid,int index,
        List<P_ShipInfo> allShips,Action<int,int> selectCallback=null,Action<int,int> unloadCallback=null)
    {
        _lastShipId = sid;
        _currentShipId = sid;

        _currentIndex = index;
        _allShips = allShips;

        _selectCallback = selectCallback;
        _unloadCallback = unloadCallback;

        RefreshAlternativeShips();
        RefreshShipLineList();
        IsShowFreePage();
    }

    private void IsShowFreePage()
    {
        // With no candidates at all, not even the current ship, the confirm button is hidden and
        // the empty page shown; otherwise the confirm button's state is left as it is.
        if (_ships.Count <= 0)
        {
            _confirmButton.gameObject.SetActive(false);
            _freePage.gameObject.SetActive(true);
        }
        else
        {
            _freePage.gameObject.SetActive(false);
        }
    }



    private void RefreshShipLineList()
    {
        if (_currentIndex == _specialIndex)
        {
            _title.text = Lang.Get("选择特勤战舰");
            _text_desc.SetActive(true);
            _freePageText.text = Lang.Get("特勤舰队未上阵战舰");
        }
        else
        {
            _title.text = Lang.Get("选择战舰");
            _text_desc.SetActive(false);
            _freePageText.text = Lang.Get("没有可用战舰");
        }
        // Packs ships three per row: each ship goes into the first empty slot of the last row, and
        // a new row is added only when there are no rows or the last one is full. Seven ships give
        // rows of 3, 3 and 1.
        foreach (var info in _ships)
        {
            if (_shipList._listItems.Count <= 0 ||
                !((_EmergencyInf_ThreeShipLine) _shipList._listItems.Last()).RefreshItemIfEmpty(info,
                    _currentShipId,OnSelectShip))
            {
                _shipList.AddItem<_EmergencyInf_ThreeShipLine>().RefreshItemIfEmpty(info, _currentShipId,OnSelectShip);
            }
        }

    }

    private void OnSelectShip(int selectId)
    {
      
        // Clicking the selected ship again clears the choice to 0, while clicking another ship
        // replaces it; e.g. with 12 current, clicking 12 gives 0 and clicking 30 gives 30.
        _currentShipId = _currentShipId == selectId ? 0 : selectId;

        // The confirm button shows after any click, so clearing a choice can also be confirmed,
        // which Confirm reports as an unload.
        _confirmButton.gameObject.SetActive(true);
        foreach (var ui in _shipList._listItems)
        {
            ((_EmergencyInf_ThreeShipLine) ui).OnSelectShip(_currentShipId);
        }
    }

    /// <summary>
    /// Resets both ids and empties each row's slots before clearing the list, so the slots read as
    /// empty afterwards.
    /// </summary>
    protected override void OnClose()
    {
        _lastShipId = 0;
        _currentShipId = 0;

        foreach (var item in _shipList._listItems)
        {
            (item as _EmergencyInf_ThreeShipLine).Clear();
        }

        _shipList.Clear();

        Close();
    }

    private void Confirm()
    {

        // Nothing is reported when the choice equals the starting ship. A positive id goes to the
        // select callback, and 0, reached by toggling off, goes to the unload callback.
        if (_currentShipId != _lastShipId)
        {
            if (_currentShipId > 0)
            {
                _selectCallback(_currentIndex, _currentShipId);
            }
            else
            {
                _unloadCallback(_currentIndex, _currentShipId);
            }
        }
        OnClose();
    }

}

/// <summary>
/// List row of three ship slots, found under the children 01, 02 and 03.
/// </summary>
public class _EmergencyInf_ThreeShipLine : ListItem
{
    private List<_EmergencyInf_WaitToSelect> _ships;
    public override void OnCreate()
    {
        _ships = new List<_EmergencyInf_WaitToSelect>()
        {
            new _EmergencyInf_WaitToSelect().Init(transform.Find("01")),
            new _EmergencyInf_WaitToSelect().Init(transform.Find("02")),
            new _EmergencyInf_WaitToSelect().Init(transform.Find("03"))
        };
    }

    /// <summary>
    /// Fills the first empty slot with the ship and returns true, or returns false when all three
    /// are taken. A ship that ShipYardInfo can't find still returns true but leaves the slot empty,
    /// so the next ship lands in the same slot.
    /// </summary>
    public bool RefreshItemIfEmpty(P_ShipInfo shipinfo, int selectShipid, Action<int> selectCallback)
    {
        foreach (var ui in _ships)
        {
            if (ui.IsEmpty())
            {
                ui.Refresh(shipinfo.ship_id, selectShipid, selectCallback);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only filled slots update their highlight; empty slots keep their buttons hidden.
    /// </summary>
    public void OnSelectShip(int shipId)
    {
        foreach (var ui in _ships)
        {
            if (!ui.IsEmpty())
            {
                ui.OnSelectShip(shipId);
            }
        }

    }


    public void Clear()
    {
        foreach (var ui in _ships)
        {
            ui.Clear();
        }
    }

}

/// <summary>
/// One ship slot, a plain class bound to an existing Transform rather than a component; a _shipId
/// of 0 or less marks it empty.
/// </summary>
public class _EmergencyInf_WaitToSelect
{
    public Transform transform { get; private set; }
    public GameObject gameObject { get; private set; }

    private Image _imgShip;
    private Text _textName;
    private Text _textLv;
    private Button _btnUnselect;
    private Button _btnSelect;
    private Button _btnBusy;
    private Image _imgCaptainNameBack;
    private Text _textCaptainName;


    private int _shipId;
    private Action<int> _selectCallback;

    public _EmergencyInf_WaitToSelect Init(Transform t)
    {
        transform = t;
        gameObject = t.gameObject;
        // Prop holds the slot's whole visible content, and the other widgets are its children, so
        // hiding it hides them too.
        _btnBusy = transform.Find<Button>("Prop", true);
        _imgShip = transform.Find<Image>("Prop/ImageIcon", true);
        _textName = transform.Find<Text>("Prop/TextName", true);
        _textLv = transform.Find<Text>("Prop/TextLv", true);
        _btnUnselect = transform.Find<Button>("Prop/BtnUnselect", true);
        _btnSelect = transform.Find<Button>("Prop/BtnSelect", true);
        _imgCaptainNameBack = transform.Find<Image>("Prop/CaptainNameBack", true);
        _textCaptainName = _imgCaptainNameBack.transform.Find<Text>("CaptainName", true);
        _btnBusy.gameObject.SetActive(false);

        // All three buttons report the same ship id, and the dialog's toggle decides whether that
        // selects or deselects it.
        _btnSelect.onClick.SetListener(() =>
        {
            _selectCallback?.Invoke(_shipId);
        });

        _btnUnselect.onClick.SetListener(() =>
        {
            _selectCallback?.Invoke(_shipId);
        });

        _btnBusy.onClick.SetListener(() =>
        {
            _selectCallback?.Invoke(_shipId);
        });
        _shipId = 0;
        return this;
    }

    /// <summary>
    /// When ShipYardInfo knows the ship, shows it with its highlight state and stores the callback.
    /// Otherwise the slot resets to empty with its content hidden.
    /// </summary>
    public void Refresh(int shipId, int selectShipId,Action<int> selectCallback)
    {

        _shipId = shipId;
        var shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
        if (shipInfo != null)
        {
            RefreshShipUi(shipInfo, selectShipId);
            
            OnSelectShip(selectShipId);
            _selectCallback = selectCallback;
            _btnBusy.gameObject.SetActive(true);
            return;
        }

        _shipId = 0;
        _btnBusy.gameObject.SetActive(false);
        _imgCaptainNameBack.gameObject.SetActive(false);
        _btnSelect.gameObject.SetActive(false);
        _btnUnselect.gameObject.SetActive(false);


    }

    
    private void RefreshShipUi(P_ShipInfo shipInfo,int selectShipId)
    {
        _shipId = shipInfo.ship_id;
        _imgShip.sprite = Cfg.Ship.GetShipIcon(_shipId);
        _textName.text = Cfg.Ship.GetShipName(_shipId);
        _textName.color = _ColorConfig.GetQuaColor(shipInfo.qua);
        _textLv.text = Lang.Get("Lv.{0}", shipInfo.ship_lv);
        // Captain name and colour show only when the ship is a key in ShipToCaptain; the captain's
        // quality comes from CaptainDic under that same captain id.
        if (Singleton<CaptainInfo>.Instance.ShipToCaptain.ContainsKey(shipInfo.ship_id))
        {
            _imgCaptainNameBack.gameObject.SetActive(true);
            _textCaptainName.text =
                Cfg.Captain.GetCaptainName(Singleton<CaptainInfo>.Instance.ShipToCaptain[shipInfo.ship_id]);
            var quantity = Singleton<CaptainInfo>.Instance.CaptainDic[Singleton<CaptainInfo>.Instance.ShipToCaptain[shipInfo.ship_id]].qua;
            _textCaptainName.color = _ColorConfig.GetQuaColor(quantity);
        }
        else
        {
            _imgCaptainNameBack.gameObject.SetActive(false);
        }
        
    }

    public bool IsEmpty()
    {
        return _shipId <= 0;
    }

    /// <summary>
    /// BtnSelect shows on the chosen ship, and BtnUnselect shows on every other filled slot.
    /// </summary>
    public void OnSelectShip(int shipId)
    {
        var selected = _shipId == shipId;
        _btnSelect.gameObject.SetActive(selected);
        _btnUnselect.gameObject.SetActive(!selected);
    }

    /// <summary>
    /// Marks the slot empty and hides Prop, which also hides its child buttons, so
    /// RefreshItemIfEmpty can refill it.
    /// </summary>
    public void Clear()
    {
        _shipId = 0;
        _selectCallback = null;
        _btnBusy.gameObject.SetActive(false);
    }
}
