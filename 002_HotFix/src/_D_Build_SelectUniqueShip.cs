/*
 * Builds the ship slot used when picking a ship, and a card that pairs such a slot with a
 * captain's exclusive-ship texts. _SelectShipItem wraps a prefab transform. Init caches its child
 * nodes and wires the click handlers, Refresh fills the slot for a ship id, and OnSelectShip
 * toggles the select buttons. _SelectUniqueShipItem creates one _SelectShipItem in Awake and hands
 * it the slot. It then fills three texts whose colours depend on whether the ship is owned and
 * whether the exclusive captain sits on it. A selection is reported upward only through the
 * callback passed to Refresh, carrying the slot's ship id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class _SelectShipItem
{
    public Transform transform { get; private set; }
    public GameObject gameObject { get; private set; }
    private Image _imgShip;
    private Text _textName;
    private Text _textLv;
    private Button _btnUnselect;       // 选择按钮
    private Button _btnSelect;
    private GameObject _objFree;

    private Button _btnBusy;
    private Image _imgFleetCornerBack;
    private Text _textFleetCorner;
    private Image _imgCaptainNameBack;
    private Text _textCaptainName;
    private GameObject _objNotHave;    // 专属舰船未获得

    /// <summary>
    /// Zero marks an empty slot; IsEmpty tests for it, and both the empty branch of Refresh and
    /// Clear set it.
    /// </summary>
    private int _shipId;
    /// <summary>
    /// While true, both click handlers do nothing, so clicking the ship that is already selected
    /// does not report it again.
    /// </summary>
    private bool _selected;

    /// <summary>
    /// Set only in the owned branch of Refresh and cleared by Clear; the handlers skip the call
    /// while it is null.
    /// </summary>
    private Action<int> _selectCallback;
    
    /// <summary>
    /// Must run before any other method, since they all use the cached nodes. The slot starts in
    /// its empty look, with the free node shown and Prop hidden. Obj_notHave is optional; without
    /// it an unowned exclusive ship falls through to the empty branch of Refresh.
    /// </summary>
    public _SelectShipItem Init(Transform t)
    {
        transform = t;
        gameObject = t.gameObject;
        _objFree = transform.Find("Empty").gameObject;
        _btnBusy = transform.Find<Button>("Prop");
        
        _imgShip = transform.Find<Image>("Prop/ImageIcon");
        _textName = transform.Find<Text>("Prop/TextName");
        _textLv = transform.Find<Text>("Prop/TextLv");
        _btnUnselect = transform.Find<Button>("Prop/BtnUnselect");
        _btnSelect = transform.Find<Button>("Prop/BtnSelect");
        
        _imgFleetCornerBack = transform.Find<Image>("Prop/FleetBack");
        _textFleetCorner = _imgFleetCornerBack.transform.Find<Text>("FleetText");

        _imgCaptainNameBack = transform.Find<Image>("Prop/CaptainNameBack");
        _textCaptainName = _imgCaptainNameBack.transform.Find<Text>("CaptainName");

        var shipNotHave = transform.Find("Prop/Obj_notHave");
        if (shipNotHave != null)
        {
            _objNotHave = shipNotHave.gameObject;
        }

        _objFree.SetActive(true);
        _btnBusy.gameObject.SetActive(false);

        // Both the unselect button and the whole Prop button read _shipId at click time, so they
        // report whatever ship the latest Refresh left.
        _btnUnselect.onClick.SetListener(() =>
        {
            if(_selectCallback != null && !_selected) _selectCallback.Invoke(_shipId);
        });

        _btnBusy.onClick.SetListener(() =>
        {
            if (_selectCallback != null && !_selected) _selectCallback.Invoke(_shipId);
        });
        
        return this;
    }

    /// <summary>
    /// Picks one of three looks. An owned ship is filled from player data, gets its selection state
    /// and stores the callback. An unowned exclusive ship, when a not-have node exists, is filled
    /// from config info with both select buttons hidden. Anything else, id 0 included, becomes an
    /// empty slot.
    /// </summary>
    public void Refresh(int shipId, int selectShipid, Action<int> selectCallback)
    {
        _shipId = shipId;
        var shipInfo = ShipYardInfo.Instance.FindShip(_shipId);

        if (shipInfo != null)     // 玩家拥有该舰船
        {
            RefreshShipUi(shipInfo);

            if (_objNotHave != null)
            {
                _objNotHave.SetActive(false);
            }

            OnSelectShip(selectShipid);
            _selectCallback = selectCallback;
        }

        else if(Cfg.Ship.IsUniqueShip(_shipId) && _objNotHave != null)                // 玩家尚未获得该舰船
        {
            RefreshShipUi(Cfg.Ship.ToShipInfo(_shipId));

            _objNotHave.SetActive(true);
            _btnSelect.gameObject.SetActive(false);
            _btnUnselect.gameObject.SetActive(false);
        }
        else
        {
            _shipId = 0;
            _objFree.SetActive(true);
            _btnBusy.gameObject.SetActive(false);
            
            _imgFleetCornerBack.gameObject.SetActive(false);
            _imgCaptainNameBack.gameObject.SetActive(false);
            
            if (_objNotHave != null)
            {
                _objNotHave.SetActive(false);
            }
            _btnSelect.gameObject.SetActive(false);
            _btnUnselect.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// The captain strip appears only when ShipToCaptain maps this ship to a captain, coloured by
    /// that captain's quality from CaptainDic. The fleet corner appears only for a nonzero team_id,
    /// tinted by the quality TeamIdToQua gives for that team.
    /// </summary>
    private void RefreshShipUi(P_ShipInfo shipInfo)
    {
        _shipId = shipInfo.ship_id;
        _objFree.SetActive(false);
        _btnBusy.gameObject.SetActive(true);
        _imgShip.sprite = Cfg.Ship.GetShipIcon(_shipId);           // 舰船图标
        _textName.text = Cfg.Ship.GetShipName(_shipId);
        _textName.color = _ColorConfig.GetQuaColor(shipInfo.qua);
        _textLv.text = Lang.Get("Lv.{0}", shipInfo.ship_lv);

        if (CaptainInfo.Instance.ShipToCaptain.ContainsKey(shipInfo.ship_id))
        {
            _imgCaptainNameBack.gameObject.SetActive(true);
            _textCaptainName.text = Cfg.Captain.GetCaptainName(CaptainInfo.Instance.ShipToCaptain[shipInfo.ship_id]); // 舰长名字
            var qua = CaptainInfo.Instance.CaptainDic[CaptainInfo.Instance.ShipToCaptain[shipInfo.ship_id]].qua;
            _textCaptainName.color = _ColorConfig.GetQuaColor(qua);
        }else
        {
            _imgCaptainNameBack.gameObject.SetActive(false);
        }

        if (shipInfo.team_id != 0)
        {
            _imgFleetCornerBack.gameObject.SetActive(true);
            var tqua = GameRules.TeamIdToQua(shipInfo.team_id);
            
            _imgFleetCornerBack.color = _ColorConfig.GetQuaColorHSV(tqua);
            _textFleetCorner.text = shipInfo.GetFixedFleetName();
        }
        else
        {
            _imgFleetCornerBack.gameObject.SetActive(false);
        }
    }

    public bool IsEmpty()
    {
        return _shipId == 0;
    }

    /// <summary>
    /// With _shipId 12, OnSelectShip(12) shows the select button and hides the unselect one, and
    /// OnSelectShip(7) does the reverse.
    /// </summary>
    public void OnSelectShip(int shipid)
    {
        _selected = _shipId == shipid;
        _btnSelect.gameObject.SetActive(_selected);
        _btnUnselect.gameObject.SetActive(!_selected);   
    }


    public void Clear()
    {
        _shipId = 0;
        _selected = false;
        _selectCallback = null;
        _objFree.SetActive(true);
        _btnBusy.gameObject.SetActive(false);
    }
}

public class _SelectUniqueShipItem : JDBehaviour
{
    private readonly string _colorGrey = "#4fae97";
    private _SelectShipItem _shipItem;
    private JDText _textDesc;
    private JDText _textAttriAdd;
    private JDText _textUniqueSkill;
    
    public override void Awake()
    {
        base.Awake();
        _shipItem = new _SelectShipItem();
        _shipItem.Init(transform.Find("Hero"));
        _textDesc = transform.Find<JDText>("HeroText/Desc/Text");
        _textAttriAdd = transform.Find<JDText>("HeroText/Attri/Text");
        _textUniqueSkill = transform.Find<JDText>("HeroText/Skill/Text");
    }

    /// <summary>
    /// skillData is dereferenced without a check, so shipId needs exclusive data in the ship
    /// config. Not owned: all text in _colorGrey, with the bonus described at value 0. Owned with
    /// the captain aboard: bonus and skill coloured by the quality they reach. Owned but captain
    /// elsewhere: real bonus value, all text in _colorGrey.
    /// </summary>
    public void Refresh(int shipId, int selectId, Action<int> selectCallback)
    {
        var shipInfo = ShipYardInfo.Instance.FindShip(shipId);
        var skillData = Cfg.Ship.GetUniqueDataByShipId(shipId);
        var lv = CaptainInfo.Instance.GetCaptainLv(skillData.captain_id);
        _shipItem.Refresh(shipId, selectId, selectCallback);

        if (shipInfo == null)       // 如果没有获得该舰船。则显示灰色文字。
        {
            _textDesc.text = Lang.Get("<Color={0}>未获得</Color>", _colorGrey);
            _textAttriAdd.text = string.Format("<Color={1}>{0}</Color>", Cfg.Captain.GetSkillDesc(skillData.addValueId,0), _colorGrey);
            _textUniqueSkill.text = Lang.Get("<Color={1}>激活专属技能 [{0}]</Color>", Cfg.Captain.GetSkillName(skillData.skillId), _colorGrey);
        }
        else
        {
            if (CaptainInfo.Instance.IsCaptainInShip(skillData.captain_id,skillData.ship_id))        // 如果拥有该舰船并且专属舰长在该舰船上 则正常显示技能等级
            {
                var captain = CaptainInfo.Instance.GetCaptInfo(skillData.captain_id, false);
                // The bonus uses captain_lv from GetCaptInfo, while the skill colour below uses lv
                // from GetCaptainLv, fetched at the top.
                var value = Cfg.Captain.GetSkillQua(skillData.captain_id, skillData.addValueId, captain.captain_lv, false);
                var colorVal = _ColorConfig.GetQuaColorText( value);
                var colorSkill = _ColorConfig.GetQuaColorText(Cfg.Captain.GetSkillQua(skillData.captain_id, skillData.skillId, lv, false));
                _textDesc.text = Lang.Get("舰长 <Color=#FFCC00>[{0}]</Color> 的专属战舰", Cfg.Ship.GetShipName(skillData.ship_id), _ColorConfig.GetQuaColorText(shipInfo.qua));
                _textAttriAdd.text = string.Format("<Color={1}>{0}</Color>", Cfg.Captain.GetSkillDesc(skillData.addValueId, value), colorVal);
                _textUniqueSkill.text = Lang.Get("激活专属技能 <Color={1}>[{0}]</Color>", Cfg.Captain.GetSkillName(skillData.skillId), colorSkill);
            }
            else       //如果拥有该舰船，但专属舰长不在舰船上 那么就把显示的文字颜色变为灰色
            {
                var captain = CaptainInfo.Instance.GetCaptInfo(skillData.captain_id, false);
                var value = Cfg.Captain.GetSkillQua(skillData.captain_id, skillData.addValueId, captain.captain_lv, false);
                _textDesc.text = Lang.Get("<Color={1}>舰长 [{0}] 的专属战舰</Color>", Cfg.Ship.GetShipName(skillData.ship_id), _colorGrey);
                _textAttriAdd.text = string.Format("<Color={1}>{0}</Color>", Cfg.Captain.GetSkillDesc(skillData.addValueId, value), _colorGrey);
                _textUniqueSkill.text = Lang.Get("<Color={1}>激活专属技能 [{0}]</Color>", Cfg.Captain.GetSkillName(skillData.skillId), _colorGrey);
            }
        
        }
    }
    
    public void OnSelectShip(int selectId)
    {
        _shipItem.OnSelectShip(selectId);
    }
}
