/*
 * Shows one radar's upgrade panel. OnShow reads the radar's config and turns its comma-separated
 * extra attribute group into one ring slot per entry. It then lays those slots around the radar
 * icon and fills in the name, the description lines and the wire cost. The reform button spends
 * item 50002 through UpgradeRadar, and its success callback runs Refresh: that either finds the
 * slot whose state changed (a new extra attribute) or picks the icon (a main attribute change),
 * and starts a fly tween toward the name or the last description line. Only when that tween
 * completes are the texts rebuilt and flashed, with _startPos, _endPos, _attrId, _effIndex and
 * _count carrying results from one step to the next.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Holds at most ten ring slots; the slot count comes from the config list, and SetActiveSlot
/// refuses more than ten.
/// </summary>
public class _D_RadarReform : Dialog
{
    #region Variables

    /// <summary>
    /// eq线相关
    /// </summary>
    private Image _lineIcon;
    /// <summary>
    /// eq线相关
    /// </summary>
    private Text _lineCount;
    /// <summary>
    /// 雷达名字
    /// </summary>
    private Text _radarName;
    /// <summary>
    /// 雷达属性
    /// </summary>
    private Text[] _radarDesc;
    /// <summary>
    /// 雷达额外属性提示
    /// </summary>
    private GameObject _note2;
    /// <summary>
    /// 雷达升级提示
    /// </summary>
    private Text _radarMain;
    /// <summary>
    /// 升级需要线
    /// </summary>
    private Text _costLine;
    /// <summary>
    /// 提示
    /// </summary>
    private GameObject _note;
    /// <summary>
    /// 线相关部分
    /// </summary>
    private GameObject _wireObj;
    /// <summary>
    /// Its click handler is replaced on every RefreshWireInfo call, so it always captures the cost
    /// of the current next level.
    /// </summary>
    private Button _reformBtn;
    /// <summary>
    /// Its local position, captured in OnCreate as _center, is the ring centre for DoAttrMove and
    /// the fly start point when the main attribute changes.
    /// </summary>
    private Image _radarIcon;

    /// <summary>
    /// 雷达信息
    /// </summary>
    private P_RadarInfo _info;
    /// <summary>
    /// 配置表中雷达数据
    /// </summary>
    private cfg_radar _data;
    /// <summary>
    /// 属性快数组
    /// </summary>
    private _RadarAttrItem[] _radarAttrs;
    /// <summary>
    /// 附加属性按优惠排序
    /// </summary>
    private List<int> _ids;
    /// <summary>
    /// 环状基础位置
    /// </summary>
    private Vector3 _center;
    /// <summary>
    /// 环状半径
    /// </summary>
    private int _radius = 285;

    /// <summary>
    /// UI动画终点
    /// </summary>
    private Vector3 _endPos;
    /// <summary>
    /// UI动画起点
    /// </summary>
    private Vector3 _startPos;
    /// <summary>
    /// 要更改文字
    /// </summary>
    private int _effIndex;
    /// <summary>
    /// 雷达总属性数
    /// </summary>
    private int _count;
    /// <summary>
    /// true 升级出现额外属性  false 替换一个属性
    /// </summary>
    private bool _extraUp;
    /// <summary>
    /// ue Tween
    /// </summary>
    private Tween _tween;
    /// <summary>
    /// 需要的线数量
    /// </summary>
    private int _costline;
    /// <summary>
    /// 信息页
    /// </summary>
    private RectTransform _infRect;
    /// <summary>
    /// 装备页
    /// </summary>
    private RectTransform _equipRect;
    /// <summary>
    /// 限制外框
    /// </summary>
    private RectTransform _descObjRect;
    /// <summary>
    /// 默认最小高
    /// </summary>
    private float _minH;
    /// <summary>
    /// 默认宽
    /// </summary>
    private float _defaultW;
    /// <summary>
    /// 文字变化效果 只含一个字的变化
    /// </summary>
    private GameObject _effText1;
    /// <summary>
    /// 新出现属性效果
    /// </summary>
    private GameObject _effText2;
    /// <summary>
    /// 主属性 变化
    /// </summary>
    private GameObject _effMain;
    /// <summary>
    /// 主属性变化2
    /// </summary>
    private GameObject _effMain2;
    /// <summary>
    /// 雷达出现额外属性生产动画
    /// </summary>
    private GameObject _effAttr;
    /// <summary>
    /// 飞行光效
    /// </summary>
    private GameObject _effFly;
    /// <summary>
    /// 属性文字对应升级特效
    /// </summary>
    private Dictionary<int, GameObject> _textEff;
   
    /// <summary>
    /// Vertical scrolling is switched on by SetInfHeight only when the info panel would be taller
    /// than _maxSize.
    /// </summary>
    private ScrollRect _scroll;
    /// <summary>
    /// 排序雷达额外属性
    /// </summary>
    private List<int> _order;
    /// <summary>
    /// 雷达描述总高度
    /// </summary>
    private int _descHeight;
    /// <summary>
    /// 替换属性id
    /// </summary>
    private int _attrId;
    /// <summary>
    /// 外框height - 装备框 height
    /// </summary>
    private float _maxSize;
    #endregion
    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }

    protected override void InitRef()
    {
        _infRect = transform.Find<RectTransform>("OutSize/Inf", true);
        _equipRect = transform.Find<RectTransform>("OutSize/Equip", true);
        _descObjRect = transform.Find<RectTransform>("OutSize/Inf/DescObj", true);
        _scroll = transform.Find<ScrollRect>("OutSize/Inf/DescObj/Scroll View", true);
        _radarName = transform.Find<Text>("OutSize/Inf/Text_name", true);
        _radarDesc = new Text[]{
            transform.Find<Text>("OutSize/Inf/DescObj/Scroll View/Viewport/Content/Text_desc0", true),
            transform.Find<Text>("OutSize/Inf/DescObj/Scroll View/Viewport/Content/Text_desc1", true),
            transform.Find<Text>("OutSize/Inf/DescObj/Scroll View/Viewport/Content/Text_desc2", true),
            transform.Find<Text>("OutSize/Inf/DescObj/Scroll View/Viewport/Content/Text_desc3", true),
            transform.Find<Text>("OutSize/Inf/DescObj/Scroll View/Viewport/Content/Text_desc4", true),
        };
        _note2 = transform.Find("OutSize/Inf/Text_note2").gameObject;
        _radarMain = transform.Find<Text>("OutSize/Inf/DescObj/Scroll View/Viewport/Content/Text_main", true);
        _radarIcon = transform.Find<Image>("OutSize/Equip/Img_radar", true);

        _lineIcon = transform.Find<Image>("OutSize/Inf/WireObj/Img_icon", true);
        _lineCount = transform.Find<Text>("OutSize/Inf/WireObj/Text_count", true);
        _costLine = transform.Find<Text>("OutSize/Inf/WireObj/Text_cost", true);
        _reformBtn = transform.Find<Button>("OutSize/Inf/WireObj/Btn_reform", true);

        // _effText1 is the first child of the main attribute text, so it sits on and flashes with
        // that text.
        _effText1 = _radarMain.transform.GetChild(0).gameObject;
        _effText2 = transform.Find("OutSize/Inf/PFB_Text_Eff2").gameObject;
        _effMain = transform.Find("OutSize/Equip/PFB_Main_Eff").gameObject;
        _effMain2 = transform.Find("OutSize/Equip/PFB_Main2_Eff").gameObject;
        _effAttr = transform.Find("OutSize/Equip/PFB_Attr_Eff").gameObject;
        _effFly = transform.Find("OutSize/Equip/PFB_FlyLight_Eff").gameObject;
        _note = transform.Find("OutSize/Inf/Text_note").gameObject;
        _wireObj = transform.Find("OutSize/Inf/WireObj").gameObject;

        float totalH = transform.Find<RectTransform>("OutSize", true).rect.height;


        // The equip panel's height is set to OutSize's height divided by 1.57, e.g. 1570 gives
        // 1000, and the height left over after that resize becomes _maxSize, the tallest the info
        // panel may grow before it scrolls.
        _equipRect.sizeDelta = new Vector2(_equipRect.sizeDelta.x, totalH / 1.57f);
        _maxSize = totalH - _equipRect.rect.height;

        // Exactly ten slot items are built, which is why SetActiveSlot rejects a slot count above
        // ten.
        _radarAttrs = new _RadarAttrItem[10]{
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (0)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (1)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (2)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (3)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (4)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (5)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (6)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (7)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (8)"),false),
            new _RadarAttrItem(transform.Find("OutSize/Equip/01 (9)"),false),
        };

        _textEff = new Dictionary<int, GameObject>(8);


    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        // These baselines are read once, before SetRadarInfo and SetInfHeight start resizing
        // things, so every later layout starts from the original ring centre, minimum info height
        // and description width.
        _center = _radarIcon.transform.localPosition;
        _minH = _infRect.sizeDelta.y;
        _defaultW = _radarDesc[0].rectTransform.sizeDelta.x;

    }

    public void OnShow(P_RadarInfo info)
    {

        // Effects left from a previous showing are hidden first, and the description scroll goes
        // back to its top, which is 1 in normalized position.
        ClearEffect();
        _scroll.verticalNormalizedPosition = 1f;
        _info = info;
        _data = Cfg.Radar.GetData(_info.radar_id);

        string[] strs = _data.extra_attr_group.Split(',');
        // The slot count is overwritten with the number of comma-separated ids, e.g. "3,7,12"
        // gives three slots; SetActiveSlot and DoAttrMove both size themselves from it.
        _data.slot = strs.Length;
        // Slot i always shows _ids[i], in the order SortOrder returns.
        _ids = Cfg.RadarAttribute.SortOrder(strs);
        // SetActiveSlot puts the used slots back at the local origin before DoAttrMove tweens them
        // out to the ring, so these two calls must stay in this order.
        SetActiveSlot();
        SetSlotInfo();
        DoAttrMove();
        SetRadarInfo();
        SetRadarLv();
        RefreshWireInfo();
        _effFly.gameObject.SetActive(false);
    }

    private void Refresh()
    {

        //新属性生成动画
        _effMain2.SetActive(false);
        // Turning the effect off and on again restarts it even if it is still active from the last
        // upgrade.
        _effMain2.SetActive(true);

        // Uses the level that _info holds when UpgradeRadar's callback runs; true means this level
        // adds an extra attribute, false means the main attribute changes.
        _extraUp = Cfg.RadarLvUp.GetExtraUp(_info.upgrade_lv);
        RefreshWireInfo();

        if (_extraUp)
        {
            // true 升级出现额外属性  false 替换一个属性
            int index = RefreshSlotInfo();
            _startPos = _radarAttrs[index].transform.localPosition;
            // _count still holds the line count from the previous SetRadarInfo, so the light aims
            // at the last line shown before the upgrade, or at the name when there was none; with
            // three lines shown it targets _radarDesc[2].
            if (_count == 0)
            {
                _endPos = _radarName.transform.position;
            }
            else
            {
                _endPos = _radarDesc[_count - 1].transform.position;
            }

            DoAttrEffect();

        }
        else
        {
            _startPos = _radarIcon.transform.localPosition;
            _endPos = _radarName.transform.position;
            //新属性生成动画
            DoMainEffect();
        }

        // The name is updated at once, while the descriptions wait for the fly callback.
        SetRadarLv();
        // SetRadarInfo runs inside the callback so that _effIndex, set there from _attrId, is
        // current before DoTextEffect places the flash.
        DoFlyEffect(() =>
        {
            SetRadarInfo();
            DoTextEffect();
        });

    }


    private void SetActiveSlot()
    {
        // _radarAttrs has ten entries, so a larger count would index past the array.
        if (_data.slot > 10)
        {
            throw new Exception("slot num can't bigger than 10");
        }

        for (int i = 0; i < _data.slot; i++)
        {
            _radarAttrs[i].transform.localPosition = Vector3.zero;
            _radarAttrs[i].SetVisible(true);
        }
        for (int j = _data.slot; j < 10; j++)
        {
            _radarAttrs[j].SetVisible(false);
        }


    }

    private void SetSlotInfo()
    {
        RefreshSlotInfo(true);
    }



    /// <summary>
    /// 刷新额外属性位置 first 首次进入
    /// </summary>
    /// <param name="first"></param>
    /// <returns></returns>
    private int RefreshSlotInfo(bool first = false)
    {
        for (int i = 0; i < _ids.Count; i++)
        {
            int id = _ids[i];
            bool isMin = false;
            int q = 0;
            // Values are keyed by the id as a string; a missing key leaves q at 0, the same as a
            // stored 0.
            _info._extraAttr.TryGetValue(id.ToString(), out q);
            // An attribute the radar does not have yet is shown at its config minimum quality and
            // flagged isMin; that minimum must be positive.
            if (q == 0)
            {
                isMin = true;
                q = Cfg.RadarAttribute.GetDataById(id).min_quality;
                if (q <= 0)
                {
                    throw new Exception("cfg_radar_attribute min_quality can't <0 id= " + id.ToString());
                }
            }
            else if (q <= 0)
            {
                // Reached only for negative stored values, since 0 was handled above.
                throw new Exception("P_RadarInfo _extraAttr value qua can't <0 radar.id= " + _info.id.ToString());
            }
            // On first display every slot is refreshed without a state; on later calls the loop
            // stops at the first slot with state 2 or 3, so slots after it are not refreshed in
            // that pass.
            if (first)
            {
                _radarAttrs[i].Refresh(isMin, id, q);
            }
            else
            {
                int state = _radarAttrs[i].GetState(isMin, q);
                _radarAttrs[i].Refresh(isMin, id, q, state);
                if (state == 2 || state == 3)
                {
                    _attrId = id;
                    return i;
                }
            }
        }

        // Returned on first display and when no slot changed, so Refresh then starts the fly from
        // slot 0.
        return 0;
    }

    private void ClearEffect()
    {
        _effText2.SetActive(false);
        _effText1.SetActive(false);
        _effMain.SetActive(false);
        _effMain2.SetActive(false);
        _effAttr.SetActive(false);
        _textEff.Clear();
    }


    /// <summary>
    /// 播放飞行效果
    /// </summary>
    private void DoFlyEffect(Action ac)
    {
        // Slots, icon and fly light share the OutSize/Equip parent, so the stored local start
        // position applies directly.
        _effFly.transform.localPosition = _startPos;
        _effFly.gameObject.SetActive(true);
        // The end point is a world position taken from the info panel, hence DOMove; _tween keeps
        // the tween so the reform button can complete it early.
        _tween = _effFly.transform.DOMove(_endPos, 1.3f).SetEase(Ease.OutCubic).OnComplete(() =>
          {                
              _effFly.gameObject.SetActive(false);
              ac();
          });
    }
    /// <summary>
    /// 主属性提升
    /// </summary>
    private void DoMainEffect()
    {
        _effMain.SetActive(false);
        _effMain.SetActive(true);
    }
    /// <summary>
    /// 副属性  替换新属性
    /// </summary>
    private void DoAttrEffect()
    {
        // The attribute birth effect appears on the slot the new attribute came from.
        _effAttr.transform.localPosition = _startPos;
        _effAttr.SetActive(false);
        _effAttr.SetActive(true);
    }

    /// <summary>
    /// 飞行光结束 -》文字闪光
    /// </summary>
    private void DoTextEffect()
    {
        _effText1.SetActive(false);
        _effText1.SetActive(true);
        if (_extraUp)
        {
            // The second flash is moved under the description line for the new attribute, index
            // _effIndex from SetRadarInfo, at a fixed offset of (296, -16).
            _effText2.transform.SetParent(_radarDesc[_effIndex].transform);
            _effText2.transform.localPosition = new Vector3(296, -16, 0);
            _effText2.SetActive(false);
            _effText2.SetActive(true);
        }
    }

    private void SetRadarLv()
    {
        // ReformNum is indexed by upgrade level, so it needs an entry for every level from 0 up to
        // the maximum.
        _radarName.text = _data.name + " " + Constans.ReformNum[_info.upgrade_lv];
        _radarName.color = _ColorConfig.GetQuaColor(_data.quailty);

    }


    private void SetRadarInfo()
    {
        _descHeight = 0;
        _radarIcon.sprite = Cfg.Radar.GetIcon2(_data.id);
        _radarMain.text = Cfg.RadarAttribute.GetMainDescByLv(_info.main_attr, _info.upgrade_lv);
        // The main text is 390 wide and its preferred height plus 10 tall, e.g. 60 becomes 70;
        // that height feeds the panel total below.
        _radarMain.rectTransform.sizeDelta = new Vector2(390, _radarMain.preferredHeight + 10);
        // qau is the quality of the ship the radar is fitted on, or 0 when ship_id is not a ship,
        // and it is passed into every description.
        int qau = 0;
        if (GLobal.IsShip(_info.ship_id))
        {
            qau = Singleton<ShipYardInfo>.Instance.FindShip(_info.ship_id).qua;
        }
        // _order sorts the radar's own attributes, so the description list can differ in order and
        // length from the slot ring.
        _order = Cfg.RadarAttribute.SortOrder(_info._extraAttr);
        int i = 0;
        // At most five lines are filled, the size of _radarDesc, even if the radar has more
        // attributes.
        for (; i < _radarDesc.Length && i < _order.Count; i++)
        {
            var desc = Cfg.RadarAttribute.GetDescById(_order[i], _info._extraAttr[_order[i].ToString()], false, qau);


            _radarDesc[i].gameObject.SetActive(true);
            _radarDesc[i].text = desc;
            // Marks the line for the attribute RefreshSlotInfo found, so DoTextEffect can flash
            // it.
            if (_order[i] == _attrId)
            {
                _effIndex = i;
            }

            float h = _radarDesc[i].preferredHeight;


            // Each line keeps the default width and gets its preferred height plus 3; the sum is
            // kept as an int, so 40.6 and 22.2 add (40+3)+(22+3) = 68.
            _radarDesc[i].rectTransform.sizeDelta = new Vector2(_defaultW, h + 3);

            _descHeight += (int)h + 3;


        }
        // _count is the number of lines shown, which the next Refresh uses to aim the fly light.
        _count = i;
        for (; i < _radarDesc.Length; i++)
        {
            _radarDesc[i].gameObject.SetActive(false);
        }


        bool isNext = GetNextLvUp();
        _note2.SetActive(isNext);
        // The bottom inset is 55 when the next-level note is visible and 28 otherwise, leaving
        // room for the note.
        if (isNext)
        {
            _descObjRect.offsetMin = new Vector2(_descObjRect.offsetMin.x, 55);

        }
        else
        {
            _descObjRect.offsetMin = new Vector2(_descObjRect.offsetMin.x, 28);
        }

        float txtW = _radarMain.rectTransform.sizeDelta.y + _descHeight;
        // offH adds the bottom inset to the top one, e.g. offsetMin.y 55 and offsetMax.y -40 give
        // 95, so the requested height covers the texts plus both margins.
        float offH = _descObjRect.offsetMin.y - _descObjRect.offsetMax.y;

        SetInfHeight(txtW + offH);

    }

    private void SetInfHeight(float infH)
    {
        // The height is clamped between _minH and _maxSize; scrolling is turned on only when it is
        // capped at the top, and otherwise the content is put back at its start.
        if (infH < _minH)
        {
            infH = _minH;
            _scroll.content.localPosition = Vector3.zero;
            _scroll.vertical = false;

        }
        else if (infH > _maxSize)
        {
            infH = _maxSize;
            _scroll.vertical = true;
        }
        else
        {
            _scroll.content.localPosition = Vector3.zero;
            _scroll.vertical = false;
        }
        _infRect.sizeDelta = new Vector2(_infRect.sizeDelta.x, infH);
    }


    /// <summary>
    /// 下一等级决定额外属性出现
    /// </summary>
    /// <returns></returns>
    private bool GetNextLvUp()
    {
        // At or past the max level there is no next level, so no note.
        if (_info.upgrade_lv >= _data.upgrade_max_level)
        {
            return false;
        }
        return Cfg.RadarLvUp.GetExtraUp(_info.upgrade_lv + 1);

    }


    private void RefreshWireInfo()
    {
        // At max level the cost row is replaced by the note and no click handler is set.
        if (_info.upgrade_lv >= _data.upgrade_max_level)
        {
            _note.SetActive(true);
            _wireObj.SetActive(false);
        }
        else
        {
            _wireObj.SetActive(true);
            _note.SetActive(false);
            //line - 50002
            _lineIcon.sprite = Cfg.Item.GetItemIcon(50002);
            string str = GLobal.NumFormat_2(Uinfo.Instance.Bag.GetItemCount(50002));
            _lineCount.text = "x" + str;
            // The cost is for the next level, and this local copy is the one the click handler
            // captures.
            int costline = Cfg.RadarLvUp.GetNeedWire(_info.upgrade_lv + 1);
            _costline = costline;
            _costLine.text = string.Format(Lang.Get("消耗{0}*{1}"), Cfg.Item.GetItemName(50002), costline);
            _reformBtn.onClick.SetListener(() =>
            {
                AudioManager.Instace.PlaySound(AudioType.UI, 114, 1f);


                // Compares the bag count with the cost; when it falls short, the jump dialog opens
                // instead and is given this dialog's Close.
                if (Uinfo.Instance.Bag.GetItemCount(50002) - costline >= 0)
                {
                    // Completing a running fly tween runs its callback now, so the previous
                    // upgrade's texts are finished before this one starts.
                    if (this._tween != null && this._tween.IsPlaying())
                    {
                        this._tween.Complete();
                    }

                    Uinfo.Instance.Radar.UpgradeRadar(_info, () =>
                        {
                            // The wire cost is taken from the local bag only inside the success
                            // callback, and then Refresh plays the upgrade effects.
                            Uinfo.Instance.Bag.AddItem(50002, -costline, false);
                            Refresh();
                        });





                    return;
                }
                DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Line, 0, Close, BaseType.MainBase);
            });

        }
    }



    /// <summary>
    /// 初始化 环状位置
    /// </summary>
    private void DoAttrMove()
    {
        // Slots are spaced 360/slot degrees apart, starting at 90 degrees (straight up) and going
        // clockwise: with four slots c is 90, slot 1 gets 0 degrees and lands at (center.x + 285,
        // center.y), and slot 2 gets -90 degrees, straight below.
        float c = (float)(360) / _data.slot;
        for (int i = 0; i < _data.slot; i++)
        {
            float hu = ((90 - c * i) / 180) * Mathf.PI;
            ///平面直角坐标系 <===》 unity 坐标系 
            float x = _center.x + _radius * Mathf.Cos(hu);
            float y = _center.y + _radius * Mathf.Sin(hu);

            // Each slot moves over 0.1 seconds after a delay of 0.1 seconds per index, so they fan
            // out one after another.
            _radarAttrs[i].transform.DOLocalMove(new Vector3(x, y, 0), 0.1f).SetDelay(i * 0.1f);

        }
    }




}
