/*
 * Provides Star Travel UI pieces: a buff panel, a line drawn between two nodes, and a ship picker
 * dialog. The buff panel lists the user's buffs and sizes its background and scroll view from the
 * summed heights of its items. The line is either laid out at once by Init or grown by a tween in
 * DoAni, which then refreshes the next node. The picker lists ships whose type matches the
 * captain's ship type and pads the list with empty slots. It keeps one selected ship id in sync
 * across every item, and its confirm button sends that id with the captain and radar ids.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// 打飞机的buff详情窗口
/// </summary>
public class _StarTravelBuffPanel
{
    private Text _txtPower;
    private Transform _trans;
    private RectTransform _rtBg;
    private RectTransform _rtScroll;
    /// <summary>
    /// Only OpenTip and CloseTip change this flag, so it follows the panel's active state as long
    /// as nothing else toggles the object.
    /// </summary>
    public bool IsOpen = false;
    private ListView _list;
    /// <summary>
    /// Fixed height added to the summed item heights to give the background height; the scroll view
    /// gets 20 instead.
    /// </summary>
    private float _baseHeight = 170;

    public _StarTravelBuffPanel(Transform trans)
    {
        _trans = trans;
        _txtPower = _trans.Find<JDText>("Text");
        _rtBg = _trans.Find<RectTransform>("bg/Bg");
        _rtScroll = _trans.Find<RectTransform>("Scroll View");
        _list = ListView.Create<_StarTravelBuffPanelItem>(_trans.Find("Scroll View"));
    }

    /// <summary>
    /// Refreshes before activating, so the panel never shows stale buff data for a frame.
    /// </summary>
    public void OpenTip()
    {
        RefreshBuff();
        _trans.gameObject.SetActive(true);
        IsOpen = true;
    }

    public void CloseTip()
    {
        _trans.gameObject.SetActive(false);
        IsOpen = false;
    }

    /// <summary>
    /// Rebuilds the power header and the buff list, then resizes the background and scroll view to
    /// fit the new items.
    /// </summary>
    public void RefreshBuff()
    {
        var rebelInfo = Singleton<StarTravelInfo>.Instance.ArmedInfo.armed_rebel_info;
        int basePower = rebelInfo.ship_fight_base;
        int teamPower = Singleton<StarTravelInfo>.Instance.GetTeamPower();
        // Both values must be positive: a zero base would divide by zero, and without a team power
        // there is no bonus to show, so only the plain title is used.
        if (basePower > 0 && teamPower > 0)
        {
            // Percent gain of team power over base power, e.g. base 1000 and team 1250 give
            // (1250-1000)/1000*100 = 25, shown as "25.0" with F1.
            float raisePer = (float)(teamPower - basePower)/basePower*100;
            _txtPower.text = Lang.Get("加成效果 战力：{0}(+{1}%)", teamPower, raisePer.ToString("F1"));    
        }
        else
        {
            _txtPower.text = Lang.Get("加成效果");    
        }
        var list = Singleton<StarTravelInfo>.Instance.GetUserBuffList();
        // Clears old items first, so refreshing twice does not stack duplicate rows.
        _list.Clear();
        float totalHeight = 0;
        for (int i = 0; i < list.Count; i++)
        {
            var item = _list.AddItem<_StarTravelBuffPanelItem>();
            item.Refresh(list[i]);
            // The height is read after Refresh because Refresh resizes the item's root to fit its
            // text.
            totalHeight += item.GetRectHeight();
        }

        // Adds a 5-unit gap between each pair of adjacent items, e.g. 3 items add (3-1)*5 = 10.
        totalHeight += (_list._listItems.Count - 1)*5;
        // Example: items totalling 110 plus gaps 10 give a background of 120+170 = 290 and a
        // scroll view of 120+20 = 140.
        _rtBg.sizeDelta = new Vector2(_rtBg.sizeDelta.x, totalHeight + _baseHeight);
        _rtScroll.sizeDelta = new Vector2(_rtScroll.sizeDelta.x, totalHeight + 20);
    }
}

/// <summary>
/// 打飞机的buff详情子项
/// </summary>
public class _StarTravelBuffPanelItem : ListItem
{
    private Text _txtDesc;
    private Image _imgIcon;
    private RectTransform _rtText;
    private RectTransform _root;

    public override void OnCreate()
    {
        _txtDesc = transform.Find<JDText>("Text");
        _rtText = transform.Find<RectTransform>("Text");
        _root = transform.Find<RectTransform>("");
        _imgIcon = transform.Find<Image>("Image");
    }

    /// <summary>
    /// Fills the name and description text and loads the icon from the Skill folder, then sizes the
    /// text and root to the text's preferred height.
    /// </summary>
    public void Refresh(P_ST_Buff buff)
    {
        var cfgBuff = Cfg.StarTravel.GetBuffInfo(buff.buffId);
        _txtDesc.text = string.Format("<Color=#00ccff>{0}：</Color>{1}", cfgBuff.name, cfgBuff.desc);
        _imgIcon.sprite = JDResources.Load<Sprite>("Skill/" + cfgBuff.icon);
        var size = _txtDesc.preferredHeight;
        // Keeps a minimum height of 32 so a short, one-line description still matches the icon
        // row, e.g. 24 becomes 32 while 50 stays 50.
        if (size < 32)
        {
            size = 32;
        }
        _rtText.sizeDelta = new Vector2(_rtText.sizeDelta.x, size);
        _root.sizeDelta = new Vector2(_root.sizeDelta.x, size);
    }

    /// <summary>
    /// Returns the root height set by the last Refresh, which the panel sums to size itself.
    /// </summary>
    public float GetRectHeight()
    {
        return _root.sizeDelta.y;
    }
}

/// <summary>
/// 箭头
/// </summary>
public class _StarTravelLine
{
    private Transform _transform;
    private RectTransform _line;
    private RectTransform _lineBack;
    private Vector3 _posStart;
    private Vector3 _posEnd;
    /// <summary>
    /// Distance the line is pushed along its direction from the start node.
    /// </summary>
    private const float PosOffset = 3;
    /// <summary>
    /// Subtracted from the node-to-node distance so the line stops short of both nodes.
    /// </summary>
    private const float LenOffset = 76;
    private readonly Color _clearColor = new Color(1, 1, 1, 0);
    private readonly int perSecondHeight = 150;

    /// <summary>
    /// Both the unlocked and the locked line stay hidden until Init or DoAni shows them.
    /// </summary>
    public _StarTravelLine(Transform t)
    {
        _transform = t;
        _line = _transform.Find<RectTransform>("Line_Unlock");
        _lineBack = _transform.Find <RectTransform>("Line_Lock");
        _line.gameObject.SetActive(false);
        _lineBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化至已经生成时候的状态
    /// </summary>
    public void Init(_StarTravelItem item, _StarTravelItem nextItem, bool com)
    {
        _line.gameObject.SetActive(com);
        _lineBack.gameObject.SetActive(true);
        // Resets the position before the offset is added, so calling Init again does not
        // accumulate offsets.
        _transform.localPosition = Vector3.zero;
        _posStart = item.GetNodePos();
        _posEnd = nextItem.GetNodePos();
        var dir = (_posEnd - _posStart).normalized;
        _transform.position += dir * PosOffset;
        _transform.position.Set(_transform.position.x, _transform.position.y, 0);
        // Converts the direction angle from radians to degrees and subtracts 90 so the line's
        // local up axis points at the next node, e.g. a direction of (1,0) gives 0-90 = -90
        // degrees.
        _transform.localEulerAngles = Vector3.forward * ((Mathf.Atan2(dir.y, dir.x) * 180) / Mathf.PI - 90);
        // The distance is measured in this transform's local space and shortened by LenOffset; the
        // final height is then multiplied by the start item's x scale.
        float length = (_transform.InverseTransformPoint(_posEnd) -
                        _transform.InverseTransformPoint(_posStart)).magnitude - LenOffset;
        _line.sizeDelta = new Vector2(_line.sizeDelta.x, length*item.Trans.localScale.x);
        _lineBack.sizeDelta = new Vector2(_lineBack.sizeDelta.x, length * item.Trans.localScale.x);
    }

    /// <summary>
    /// 播放动画  伸长动画 -> 数值往后挪
    /// </summary>
    public Tween DoAni(_StarTravelItem item, _StarTravelItem nextItem, P_ST_Armed_rebel_detail info, Action callback)
    {
        _line.gameObject.SetActive(true);
        _posStart = item.GetNodePos();
        _posEnd = nextItem.GetNodePos();
        //显示
        var length = (_transform.InverseTransformPoint(_posEnd)
                       - _transform.InverseTransformPoint(_posStart)).magnitude
                       - LenOffset;
        _line.sizeDelta = new Vector2(_line.sizeDelta.x, 0);
        var seq = DOTween.Sequence();
        var tweenScale = item.DoScale();
        var tweenLine = _line.DOSizeDelta(new Vector2(_line.sizeDelta.x, length * item.Trans.localScale.x), 1).SetEase(Ease.Linear);
        seq.Join(tweenScale);
        //line
        seq.Join(tweenLine);
        seq.OnComplete(() =>
                            {
                                if (nextItem != null)
                                {
                                    //加上战力值变化
                                    nextItem.Refresh(info);
                                }
                                if (callback != null)
                                    callback();
                            });
        return seq;
    }
}

/// <summary>
/// 舰船选择窗口
/// </summary>
public class _D_StarTravelSelectShip : Dialog
{
    private ListView _shipList;

    private Button _btnOk;
    private Button _closeBtn;

    private P_ST_Store_Info _capt;
    private P_ST_Store_Info _radar;

    /// <summary>
    /// Ship id of the current choice; 0 means nothing is selected, which hides the confirm button.
    /// </summary>
    private int _selectedShip;

    #region 基类

    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }

    protected override void InitRef()
    {
        _shipList = ListView.Create<ShipItem>(transform.Find("Main/Main/Scroll View"));
        _btnOk = transform.Find<Button>("Main/Button/Button");
        _closeBtn = transform.Find<Button>("CloseButton");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _closeBtn.onClick.AddListener(Close);
        // _capt must be set by OnShowStarTravel first; a missing radar is sent as id 0.
        _btnOk.onClick.AddListener(() =>
        {
            var radarId = _radar == null ? 0 : _radar.id;
            Singleton<StarTravelShopInfo>.Instance.PutOnEquipOnShip(_selectedShip, _capt.id, radarId, Close);
        });
    }

    #endregion

    /// <summary>
    /// Lists the ships whose type matches the captain equipment's ship type, clears any earlier
    /// selection, and hides the confirm button until a ship is picked.
    /// </summary>
    public void OnShowStarTravel(P_ST_Store_Info capt, P_ST_Store_Info radar)
    {
        _selectedShip = 0;
        _capt = capt;
        _radar = radar;
        var ships = ListPool<P_ST_ShipInfo>.Get();
        var cfgEquip = Cfg.StarTravel.GetEquipInfo(capt.itemid);
        var shipType = Cfg.Captain.GetCaptainShipType(cfgEquip.captain_id);
        Singleton<StarTravelInfo>.Instance.FillShips(ships, ship => ship.type == shipType);
        _shipList.Clear();
        // Always shows at least 3 slots, e.g. 1 matching ship gives 1 filled slot and 2 empty
        // ones; with 5 ships all 5 are shown.
        var count = Mathf.Max(ships.Count, 3);
        for (var i = 0; i < count; i++)
        {
            if (i < ships.Count)
            {
                var shipItem = _shipList.AddItem<ShipItem>();
                shipItem.Refresh(ships[i], _selectedShip, OnSelectShip);
            }
            else
            {
                var shipItem = _shipList.AddItem<ShipItem>();
                shipItem.Refresh(null, _selectedShip, OnSelectShip);
            }
        }

        // Items keep only the ship id and copy their display data, so the list can go back to the
        // pool once the loop ends.
        ListPool<P_ST_ShipInfo>.Release(ships);
        SetBtn();
    }

    private void SetBtn()
    {
        _btnOk.gameObject.SetActive(_selectedShip != 0);
    }

    /// <summary>
    /// 选中舰队
    /// </summary>
    private void OnSelectShip(int selectShipId)
    {
        _selectedShip = selectShipId;
        SetBtn();
        RefreshItems();
    }

    private void RefreshItems()
    {
        var items = _shipList._listItems;
        for (var i = 0; i < items.Count; i++)
        {
            ((ShipItem) items[i]).OnSelect(_selectedShip);
        }
    }

    /// <summary>
    /// ITEM 还是舰队item
    /// </summary>
    public class ShipItem : ListItem
    {
        private Image _imgShip;
        private Text _textName;
        private Text _textLv;
        private GameObject _unselectImg;
        private GameObject _selectedImg;
        private GameObject _objFree;

        private Button _btnClick;

        //角标
        private Image _imgFleetCornerBack;
        private Text _textFleetCorner;
        private Image _imgCaptainNameBack;
        private Text _textCaptainName;

        /// <summary>
        /// _nowShipId is the ship this item shows, and _selectedShipId is the dialog-wide choice
        /// last pushed by OnSelect.
        /// </summary>
        private int _nowShipId;
        private int _selectedShipId;

        private Action<int> _selectCallback;

        public override void OnCreate()
        {
            _objFree = transform.Find("Empty").gameObject;
            _btnClick = transform.Find<Button>("Prop");
            _imgShip = transform.Find<Image>("Prop/ImageIcon");
            _textName = transform.Find<Text>("Prop/TextName");
            _textLv = transform.Find<Text>("Prop/TextLv");
            _unselectImg = transform.Find<GameObject>("Prop/BtnUnselect");
            _selectedImg = transform.Find<GameObject>("Prop/BtnSelect");
            _imgFleetCornerBack = transform.Find<Image>("Prop/FleetBack");
            _textFleetCorner = _imgFleetCornerBack.transform.Find<Text>("FleetText");
            _imgCaptainNameBack = transform.Find<Image>("Prop/CaptainNameBack");
            _textCaptainName = _imgCaptainNameBack.transform.Find<Text>("CaptainName");
            // Clicking the selected ship again deselects it by sending 0; clicking any other ship
            // selects it.
            _btnClick.onClick.SetListener(() =>
            {
                if (_nowShipId != _selectedShipId)
                {
                    _selectedShipId = _nowShipId;
                    _selectCallback(_nowShipId);
                }
                else
                {
                    _selectedShipId = 0;
                    _selectCallback(_selectedShipId);
                }
            });
        }

        public void Refresh(P_ST_ShipInfo shipInfo, int selectedShip, Action<int> selectCallback)
        {
            // A null ship turns the item into an empty placeholder with no click button, and the
            // callback is not stored.
            if (shipInfo == null)
            {
                _btnClick.gameObject.SetActive(false);
                _objFree.SetActive(true);
                return;
            }
            _nowShipId = shipInfo.ship_id;
            _selectCallback = selectCallback;
            OnSelect(selectedShip);
            _btnClick.gameObject.SetActive(true);
            _objFree.SetActive(false);
            _imgShip.sprite = Cfg.Ship.GetShipIcon(_nowShipId);
            _textName.text = Cfg.Ship.GetShipName(_nowShipId);
            _textName.color = _ColorConfig.GetQuaColor(shipInfo.qua);
            _textLv.text = Lang.Get("Lv.{0}", shipInfo.ship_lv);
            var captId = shipInfo.captain_id;
            var captQua = shipInfo.captain_qua;
            if (captId == 0)
            {
                _imgCaptainNameBack.gameObject.SetActive(false);
            }
            else
            {
                _imgCaptainNameBack.gameObject.SetActive(true);
                _textCaptainName.text = Cfg.Captain.GetCaptainName(captId);
                _textCaptainName.color = _ColorConfig.GetQuaColor(captQua);
            }
            // The fleet corner badge is always hidden in this picker.
            _imgFleetCornerBack.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called for every item on each selection change, so the highlight follows the single
        /// shared id.
        /// </summary>
        public void OnSelect(int selectedShip)
        {
            _selectedShipId = selectedShip;
            SetChooseImg();
        }

        private void SetChooseImg()
        {
            _selectedImg.SetActive(_selectedShipId == _nowShipId);
            _unselectImg.SetActive(_selectedShipId != _nowShipId);
        }
    }
}
