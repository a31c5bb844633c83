/*
 * Full-screen dialog that shows one ship draw pool: it loads the pool's ships from config, orders
 * them, cycles through them by swipe or on a four-second timer, and fills the ship card, attribute
 * sliders and detail panels for the ship in view. OnShow, or Refresh when a shop event fires,
 * stores the pool state in _info and its display config in _dataDraw, resets _index to 0, rebuilds
 * _allShipList and then runs IniUI. Swipes and Update move _index and replay the slide-in
 * animation, and _isMoving blocks further moves until the coroutine clears it. The bottom buttons
 * are bound to a free, blueprint or crystal draw, and every draw goes through DrawBox, which sends
 * the shop request and opens the reward dialog. A time tick keeps the free-draw tip text current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Relies on the Dialog base for IsShowing, Find, AddEvent and the Update and Reshow hooks used
/// below.
/// </summary>
public class _D_SpaceSales : Dialog
{
    [Tooltip("战舰名称")]
    private Text TextShipName;
    
    //战舰图片
    private Image shipIcon;
	
    [Tooltip("武器名称")]
    private Text TextWeponName;
    [Tooltip("攻击频率")]
    private Text TextAtkRate;
    [Tooltip("火力名")]
    private Text TextWeponPowerName;
    [Tooltip("火力")]
    private Text TextWeponPower;
    [Tooltip("护盾")]
    private Text TextShield;
    [Tooltip("防空")]
    private Text TextPointDefense;
    [Tooltip("士兵载量")]
    private Text TextHp;
    /// <summary>
    /// Shows the ship score line and is filled in RefreshAttribute.
    /// </summary>
    private Text _txtScore;

    //属性比
    private Slider[] _slider;
    
    /// <summary>
    /// Swipe surface over the card, whose left and right callbacks drive the carousel.
    /// </summary>
    private TouchDrag _panelDrag;

    /// <summary>
    /// Page indicators, one for each pool ship, and any beyond the pool's ship count are hidden in
    /// InitShipUI.
    /// </summary>
    private Image[] tabs;
    /// <summary>
    /// Index 0 is the sprite for the selected indicator and index 1 is the sprite for all others.
    /// </summary>
    private Sprite[] imgs;
    
    //购买按钮
    private Button _btnOne;
    /// <summary>
    /// Multi-draw button, hidden for free draws and when only one blueprint is held.
    /// </summary>
    private Button _btnMore;
    private Button _btnWish;
    private Text _textOne;
    private Text _textMore;
    //花费的兰星币
    private GameObject _objCostOne;
    //兰星币图标
    private Image _iconCostOne;
    //兰星币图标
    private Image _iconCostMore;
    //兰星币消耗
    private Text _textCostOne;
    //兰星币消耗
    private Text _textCostMore;
    //需求大蓝
    private RectTransform _inf;
    //大蓝图标
    private Image _iconNeed;
    //拥有的大蓝数量
    private Text _haveNum;
    
    //需求小蓝
    private RectTransform _inf2;
    //小蓝图标
    private Image _iconNeed2;
    //拥有的小蓝数量
    private Text _haveNum2;
    
    //已经拥有
    private GameObject havegGo;
    //脚底背景
    private GameObject _red;
    /// <summary>
    /// The green and red backings are toggled in RefreshTag so that only one of them is visible.
    /// </summary>
    private GameObject _green;
    //标签文本
    private Text _shipTag;

    //战舰背景卡片
    private RectTransform cardRect;
    //描述
    private RectTransform contentRect1;
    //描述
    private RectTransform contentRect2;
    //描述
    private RectTransform contentRect3;
    
    //武器图片
    private Image weaponImg;
    //提示
    private Text tipText;
    /// <summary>
    /// Pool title above the card, filled from desc2 and tinted with desc2_color.
    /// </summary>
    private Text tittleText;

    private Text _tittleText;
    private Image _shipTypeIcon;
    private Text _contentText;
    
    private Text _weaponText;
    private Text _weaponTittleText;

    //卡池所有战舰列表，从弱到强排序
    private List<ShipIdRare> _allShipList;
    
    //展示战舰序号
    private int _index;
    //当前查看的舰船
    private ShipIdRare _showShipId;

    /// <summary>
    /// Text color for crystal costs on the draw buttons.
    /// </summary>
    private readonly Color _gold = new Color(1f, 0.8f, 0, 1);
    /// <summary>
    /// Text color for blueprint costs on the draw buttons.
    /// </summary>
    private readonly Color _draw = new Color(0.5294118f, 0.9490196f, 1f, 1);

    /// <summary>
    /// Horizontal offset the card starts from before sliding back to zero when the shown ship
    /// changes.
    /// </summary>
    private float _originX = 200;
    
    /// <summary>
    /// Update does nothing until the ship list has been built.
    /// </summary>
    private bool _init;
    /// <summary>
    /// Server-side state of the current pool: id, type, draw counts and free-draw timing.
    /// </summary>
    private P_DrawShipInfo _info;
    private int _wishIndex;
    /// <summary>
    /// Display config for the pool, read for costs, titles, tip format and the counter in
    /// GetLeftCount.
    /// </summary>
    private cfg_ship_display _dataDraw;
    /// <summary>
    /// Reference time for the four-second carousel, reset whenever an animation finishes or the
    /// view is rebuilt.
    /// </summary>
    private float _lastTime;
    /// <summary>
    /// Set while the slide-in coroutine runs, and both swipe handlers return early while it is
    /// true.
    /// </summary>
    private bool _isMoving;

    public override bool IsFullScreen()
    {
        return true;
    }

    /// <summary>
    /// InitListener assigns callbacks on _panelDrag, so it needs InitRef to have already found that
    /// component.
    /// </summary>
    protected override void OnCreate()
    {
        //触屏左右点击
        InitListener();
    }

    /// <summary>
    /// Resolves every widget by its hierarchy path, so renaming or moving a node in the prefab
    /// leaves the matching field unset.
    /// </summary>
    protected override void InitRef()
    {
        TextShipName = transform.Find<Text>("AirShip/CardPart/TextName");
        TextWeponName = transform.Find<Text>("AirShip/Inf_02/TextWeponName");
        TextAtkRate = transform.Find<Text>("AirShip/Inf_02/TextAtkRate");
        TextWeponPowerName = transform.Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/Text_Title_1");
        TextWeponPower = transform.Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/TextWeponPower");
        TextShield = Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/TextShield");
        TextPointDefense = Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/TextPointDefense");
        TextHp = Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/TextHp");
        // Looked up as JDText, which must derive from Text to be stored in this field.
        _txtScore = transform.Find<JDText>("AirShip/CardPart/Images/Text");

        tipText = Find<Text>("Tab/Text_tip");
        tittleText = Find<Text>("AirShip/TitleText");
        
        _tittleText = transform.Find<Text>("AirShip/Inf_01/_tittleText");
        _shipTypeIcon = transform.Find<Image>("AirShip/Inf_01/_shipType");
        _contentText = transform.Find<Text>("AirShip/Inf_01/_contentText");
        _weaponText = Find<Text>("AirShip/Inf_02/_weaponText");
        _weaponTittleText = Find<Text>("AirShip/Inf_03/_weaponTittleText");

        //战舰立绘girdview
        shipIcon = transform.Find<Image>("AirShip/CardPart/Images/shipIcon");
        // Fourteen indicator slots are available for pool ships.
        tabs = new Image[]
        {
            transform.Find<Image>("Button/Tab1"),
            transform.Find<Image>("Button/Tab1 (1)"),
            transform.Find<Image>("Button/Tab1 (2)"),
            transform.Find<Image>("Button/Tab1 (3)"),
            transform.Find<Image>("Button/Tab1 (4)"),
            transform.Find<Image>("Button/Tab1 (5)"),
            transform.Find<Image>("Button/Tab1 (6)"),
            transform.Find<Image>("Button/Tab1 (7)"),
            transform.Find<Image>("Button/Tab1 (8)"),
            transform.Find<Image>("Button/Tab1 (9)"),
            transform.Find<Image>("Button/Tab1 (10)"),
            transform.Find<Image>("Button/Tab1 (11)"),
            transform.Find<Image>("Button/Tab1 (12)"),
            transform.Find<Image>("Button/Tab1 (13)"),
        };
        weaponImg = transform.Find<Image>("AirShip/Inf_02/Icon/weaponImg");

        havegGo = Find("AirShip/CardPart/havegGo").gameObject;
        _red = Find("AirShip/CardPart/havegGo/Img_red").gameObject;
        _green = Find("AirShip/CardPart/havegGo/Img_green").gameObject;
        havegGo = Find("AirShip/CardPart/havegGo").gameObject;
        _shipTag = Find<Text>("AirShip/CardPart/havegGo/Text");

        cardRect = transform.Find<RectTransform>("AirShip/CardPart");
        contentRect1 = transform.Find<RectTransform>("AirShip/Inf_02");
        contentRect2 = transform.Find<RectTransform>("AirShip/Inf_03");
        contentRect3 = transform.Find<RectTransform>("AirShip/Inf_01");
        
        // Slider order is fire, shield, anti-air and hp, matching the tweens in RefreshAttribute.
        _slider = new Slider[4];
        _slider[0] = Find<Slider>("AirShip/CardPart/ShipUnlock/Data/Loading/Slider_1");
        _slider[1] = Find<Slider>("AirShip/CardPart/ShipUnlock/Data/Loading/Slider_2");
        _slider[2] = Find<Slider>("AirShip/CardPart/ShipUnlock/Data/Loading/Slider_3");
        _slider[3] = Find<Slider>("AirShip/CardPart/ShipUnlock/Data/Loading/Slider_4");
        
        _panelDrag = transform.Find<TouchDrag>("AirShip/Panel");
        imgs = new Sprite[2]
        {
            JDResources.Load<Sprite>("Button/btn_217"),
            JDResources.Load<Sprite>("Button/btn_216"),
        };
        _btnOne = transform.Find<Button>("Tab/Btns/Btn_one");
        _btnMore = transform.Find<Button>("Tab/Btns/Btn_more");
        // The cost widgets are looked up relative to each button, so both buttons share the same
        // child layout.
        var tr1 = _btnOne.transform;
        var tr2 = _btnMore.transform;
        _objCostOne = tr1.Find("Cost").gameObject;
        _textOne = tr1.Find<Text>("Btn_text");
        _textMore = tr2.Find<Text>("Btn_text");
        _iconCostOne = tr1.Find<Image>("Cost/Img_icon");
        _iconCostMore = tr2.Find<Image>("Cost/Img_icon");
        _textCostOne = tr1.Find<Text>("Cost/Text_num");
        _textCostMore = tr2.Find<Text>("Cost/Text_num");
        
        _iconNeed = transform.Find<Image>("Tab/Inf/Img_icon");
        _haveNum = transform.Find<Text>("Tab/Inf/Text_num");
        _inf = transform.Find<RectTransform>("Tab/Inf");
        
        _iconNeed2 = transform.Find<Image>("Tab/Inf2/Img_icon");
        _haveNum2 = transform.Find<Text>("Tab/Inf2/Text_num");
        _inf2 = transform.Find<RectTransform>("Tab/Inf2");
        
        //当前抽奖次数抽到单船
        _btnWish = transform.Find<Button>("WishBtn");
    }

    
    //滑动监听
    private void InitListener()
    {
        // Left swipe steps back one ship and right swipe steps forward, and both wrap around.
        _panelDrag.callbackLeft = OnClickLeftBtn;
        _panelDrag.callbackRight = OnClickRightBtn;
        // UpdateTime receives each time tick so the free-draw countdown stays current.
        TimeManager.Instance.TimePass += UpdateTime;
        // This refresh runs only while the dialog manager reports this dialog as shown, so shop
        // updates arriving while it is closed are ignored.
        EventCenter.Instance.ShipShopUpdate.AddListener(() =>
        {
            if (DialogManager.IsDialogShown(nameof(_D_SpaceSales)))
            {
                Refresh();
            }
        });
        AddEvent(EventCenter.Instance.DrawShipRedPointChg, () =>
        {
            if (IsShowing)
            {
                Refresh();
            }
        });
    }

    /// <summary>
    /// Reports the closed pool to ShipShopInfo, closes the ship display and refreshes the ship
    /// factory's special tab if that dialog is showing. It reads _info.id, so OnShow must have run
    /// first.
    /// </summary>
    protected override void OnClose()
    {
        Singleton<ShipShopInfo>.Instance.OnCloseDrawView(_info.id);
        _ShipDisplayControl.Instance.CloseShipShow();
        _D_ShipFactory f = DialogManager.GetInstanceOfDialog<_D_ShipFactory>();
        if(f != null && f.IsShowing)
        {
            f._tab0.RefreshSpecial();
        }
    }

    //设置抽卡信息
    public void OnShow(P_DrawShipInfo info, int wishIndex)
    {
        // Entry point, which stores the pool state and rebuilds the view starting from the first
        // ship.
        _info = info;
        _wishIndex = wishIndex;
        _dataDraw = Cfg.ShipDisplay.GetShipDisplay(_info.id);
        _index = 0;
        // _init stays false while the list is rebuilt and turns true once _allShipList exists,
        // since Update reads that list.
        _init = false;
        
        SetShipList();
        _init = true;
        IniUI();
        _lastTime = Time.realtimeSinceStartup;
        // Registers the single-draw button with ExposedUI together with the pool id.
        ExposedUI.Expose<S_DrawShip>(new S_DrawShip(_btnOne, info.id, 1045));
    }

    //刷新
    public void Refresh()
    {
        // Looks the pool up again by its base type and pool type, so the old id only supplies the
        // base type and the result may carry a different id.
        _info = Uinfo.Instance.ShipShop.GetSameTypeShipShopInfo(Cfg.ShipDisplay.GetBaseTypeById(_info.id), _info.type);

        _dataDraw = Cfg.ShipDisplay.GetShipDisplay(_info.id);
        _index = 0;
        SetShipList();
        _init = true;
        IniUI();
        _lastTime = Time.realtimeSinceStartup;
    }
    
    /// <summary>
    /// Low-level pools show one of three tips: a used-up notice when draw_free_count has reached
    /// the daily maximum, a remaining count once next_free_ts has passed (maximum 3 with 1 used
    /// shows 2/3), or otherwise a countdown clamped at zero. Other pools format desc3 with the
    /// count from GetLeftCount.
    /// </summary>
    private void UpdateTime(long ts)
    {
        if (_info == null) return;
        if (Cfg.ShipDisplay.IsLowLvDraw(_info.id))
        {
            int max = Cfg.ShipDisplay.GetFreeCountOneDay(_info.id);
            long t = _info.next_free_ts - ts;
            if (max == _info.draw_free_count)
            {
                tipText.text = string.Format(Lang.Get("今日免费次数已用完\n每日凌晨五点刷新"));
            }
            else if (t <= 0)
            {
                tipText.text = Lang.Get("免费造舰次数：<Color=#00FF00FF>{0}</Color>/{1}", max - _info.draw_free_count, max);
            }
            else
            {
                tipText.text = string.Format(Lang.Get("{0}后免费造舰1次"), GLobal.TimeFormat(Math.Max(0, t), false, true));
            }
        }
        else
        {
            tipText.text = string.Format(_dataDraw.desc3, GetLeftCount(_info.id));
        }
    }

    //向左
    private void OnClickLeftBtn()
    {
        if (_isMoving) return;
        var count = _allShipList.Count;
        if (_index >= 0)
        {
            //循环
            if (_index - 1 < 0)
            {
                _index = _index - 1 + count;
            }
            else
            {
                _index -= 1;
            }

            if (_allShipList[_index] != _showShipId)
            {
                _showShipId = _allShipList[_index];
                ShowShipDetail(true);
                RefreshShipUI();
            }
        }
    }

    //向右
    private void OnClickRightBtn()
    {
        if (_isMoving) return;
        var count = _allShipList.Count;
        if (_index < count)
        {
            //循环
            _index = (_index + 1) % count;
            if (_allShipList[_index] != _showShipId)
            {
                _showShipId = _allShipList[_index];
                ShowShipDetail(false);
                RefreshShipUI();
            }
        }
    }

    //设置当前卡池展示战舰,这里可以排序一次
    private void SetShipList()
    {
        _allShipList = Cfg.ShipDisplay.GetShipListById(_info.id);
        SetShipOrder();
        _showShipId = _allShipList[0];
    }

    /// <summary>
    /// Gives rare unowned ships priority 1, other unowned ships 2 and owned ships 3, then sorts by
    /// priority and by ship_id within a priority. For example, owned 101, rare unowned 205 and
    /// unowned 150 are ordered 205, 150, 101. The priority is written onto the list entries
    /// themselves.
    /// </summary>
    private void SetShipOrder()
    {
        for (int i = 0; i < _allShipList.Count; i++)
        {
            if (Uinfo.Instance.ShipYard.HasShip(_allShipList[i].ship_id))
            {
                _allShipList[i].priority = 3;
            }
            else if (_allShipList[i].rare_ship == 1)
            {
                _allShipList[i].priority = 1;
            }
            else
            {
                _allShipList[i].priority = 2;
            }
        }
        _allShipList.Sort((a, b) => a.priority == b.priority ? a.ship_id - b.ship_id : a.priority - b.priority);
    }
    
    //初始化ui
    private void IniUI()
    {
        //初始化显示战舰
        InitShipUI();
        //初始化tabs
        RefreshTabs();
        //初始化底部UI
        InitBottomUI();
        _btnWish.gameObject.SetActive(false);
    }

    //几率按钮对应新的按钮显示状态
    private bool IsShowProbabilityButton()
    {
        return _info.id != 1
               && _info.id != 100
               && _info.id != 200;
    }

    /// <summary>
    /// Advances the carousel once four seconds have passed since _lastTime, only when the pool has
    /// several ships and this dialog is on top. While an animation runs, OnClickRightBtn returns
    /// early on each frame until the coroutine resets _lastTime. A dialog covering this one stops
    /// the timer but does not reset it, so the carousel advances as soon as this dialog is on top
    /// again.
    /// </summary>
    public override void Update()
    {
        if (!_init) return;
        if (!IsShowing) return;
        //这里假设战舰不会很多，每4s刷新界面，就轮播了
        if (_allShipList.Count > 1 && Time.realtimeSinceStartup - _lastTime >= 4.0f)
        {
            if (DialogManager.GetTopDialog() != this)
            {
                return;
            }
            OnClickRightBtn();
        }
    }

    /// <summary>
    /// Plays only the panel reveal and leaves the card in place, then fills the title, name, icon,
    /// attributes and tag, and shows one indicator for each ship.
    /// </summary>
    private void InitShipUI()
    {
        OnShowShipDetail();
        var base_describe = string.Format(Lang.Get("获取{0}"), _dataDraw.desc2); 
        tittleText.text = base_describe;
        // Replaces the plain title with the same text wrapped in the pool's configured color.
        tittleText.text = $"<color=#{_dataDraw.desc2_color}>{base_describe}</color>";
        //战舰名字按品级着色
        var shipData = Cfg.Ship.GetPlayerShipData(_showShipId.ship_id);
        // The name is tinted with the quality color from the ship's config.
        TextShipName.text = string.Format("<color={1}>{0}</color>", Cfg.Ship.GetShipName(_showShipId.ship_id), _ColorConfig.GetQuaColorText(shipData.qua));
        shipIcon.sprite = Cfg.Ship.GetShipIcon(_showShipId.ship_id);
        //属性
        RefreshAttribute(_showShipId.ship_id);
        RefreshTag();
        var count = _allShipList.Count;
        for (var i = 0; i < tabs.Length; i++)
        {
            tabs[i].gameObject.SetActive(i < count);
        }
    }

    /// <summary>
    /// Marks the indicator at _index with the selected sprite and all others with the normal
    /// sprite.
    /// </summary>
    private void RefreshTabs()
    {
        var count = _allShipList.Count;
        for (var i = 0; i < count; i++)
        {
            if (i == _index)
            {
                tabs[i].sprite = imgs[0];
            }
            else
            {
                tabs[i].sprite = imgs[1];
            }
        }
    }

    /// <summary>
    /// Redraws the card for _showShipId and moves the indicator highlight. Used after every
    /// carousel step and on Reshow.
    /// </summary>
    private void RefreshShipUI()
    {
        var shipData = Cfg.Ship.GetPlayerShipData(_showShipId.ship_id);
        TextShipName.text = string.Format("<color={1}>{0}</color>", Cfg.Ship.GetShipName(_showShipId.ship_id), _ColorConfig.GetQuaColorText(shipData.qua));
        shipIcon.sprite = Cfg.Ship.GetShipIcon(_showShipId.ship_id);
        RefreshAttribute(_showShipId.ship_id);
        RefreshTag();
        RefreshTabs();
    }

    //稀有、已拥有
    private void RefreshTag()
    {
        //战舰是否已拥有
        var hasShip = Uinfo.Instance.ShipYard.HasShip(_showShipId.ship_id);
        if (hasShip)
        {
            _shipTag.text = Lang.Get("已有");
            _green.SetActive(true);
            _red.SetActive(false);
            havegGo.SetActive(true);
        }
        else
        {
            if (_showShipId.rare_ship == 1)
            {
                _shipTag.text = Lang.Get("稀有");
                _green.SetActive(false);
                _red.SetActive(true);
                havegGo.SetActive(true);
            
            }
            else
            {
                havegGo.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The crystal price is taken from gold for one draw and from gold_ten for ten draws, and any
    /// other count leaves it 0. Crystal draws ask for confirmation first, free draws send at once,
    /// and every other mode pays with the pool's blueprint item.
    /// </summary>
    private void DrawBox(DrawSpend mode, int count)
    {
        int max = 0;
        if (count == 1)
        {
            max = _dataDraw.gold;
        }
        else if (count == 10)
        {
            max = _dataDraw.gold_ten;
        }

        if (mode == DrawSpend.Kr)
        {
            var ss = Lang.Get("是否确认消耗{0}氪晶进行造舰", max);
            Singleton<PromptInfo>.Instance.Notice(61, ss, max, () =>
            {
                DrawShip(mode, count);
            });
        }
        else if (mode == DrawSpend.Free)
        {
            DrawShip(mode, count);
        }
        else
        {
            DrawShipByBrPrint(Singleton<ShipShopInfo>.Instance.GetCostBrPrintId(_dataDraw.id), count);
        }
    }

    /// <summary>
    /// Reads the special-ship progress at the current dead-star position before sending, and passes
    /// it to the reward dialog along with the server result.
    /// </summary>
    private void DrawShip(DrawSpend mode, int count)
    {
        int p = _D_ShipFactory.GetCurrentPosInDeadStar();
        P_SpecialListUnlock info = Uinfo.Instance.SpecialShip.InfoByPos(p);
        P_ShipShopUnlock originPro = info.special_progress;
        Uinfo.Instance.ShipShop.SendShipShop(_info.id, mode, count, 0, data =>
        {
            DialogManager.Show<_D_BoxReward>().OnShow(data, _info, mode, count, originPro);
        });
    }

    /// <summary>
    /// Same flow as DrawShip, but in blueprint mode, passing the item id to spend.
    /// </summary>
    private void DrawShipByBrPrint(int printId, int count)
    {
        int p = _D_ShipFactory.GetCurrentPosInDeadStar();
        P_SpecialListUnlock info = Uinfo.Instance.SpecialShip.InfoByPos(p);
        P_ShipShopUnlock originPro = info.special_progress;
        DrawSpend mode = DrawSpend.BrPrint;
        Uinfo.Instance.ShipShop.SendShipShop(_info.id, mode, count, printId, data =>
        {
            DialogManager.Show<_D_BoxReward>().OnShow(data, _info, mode, count, originPro);
        });
    }

    //免费模式下，消耗资源逻辑是不一样的
    private void InitBottomUI()
    {
        
        var itemId = Singleton<ShipShopInfo>.Instance.GetCostBrPrintId(_dataDraw.id);
        var itemCount = Uinfo.Instance.Bag.GetItemCount(itemId);
        //先点击一次更新时间
        UpdateTime(TimeManager.ServerTimestamp);
        //优先级一： 免费
        if (Singleton<ShipShopInfo>.Instance.CanFreeDrawShip(_info))
        {
            //免费购买次数
            //等于0的时候看是否能免费
            _btnMore.gameObject.SetActive(false);
            _btnOne.image.color = _ColorConfig.ButtonGreen;
            _textOne.text = Lang.Get("免费造舰");
            _objCostOne.SetActive(false);
            _btnOne.onClick.SetListener(() =>
            {
                DrawBox(DrawSpend.Free, 1);
            });
        }
        //优先级二：指定的蓝图
        else if (itemCount > 0 || Cfg.ShipDisplay.IsLowLvDraw(_info.id))
        {
            _btnOne.image.color = _ColorConfig.ButtonGolden;
            _objCostOne.SetActive(true);
            _textOne.text = string.Format(Lang.Get("造舰{0}次"), 1);
            _iconCostOne.sprite = Cfg.Item.GetItemIcon2(itemId);
            _textCostOne.text = "x" + 1.ToString();
            _textCostOne.color = _draw;
            _btnOne.onClick.SetListener(() =>
            {
                DrawBox(DrawSpend.BrPrint, 1);
            });
            //单抽<=1时不显示连抽
            if (itemCount <= 1)
            {
                _btnMore.gameObject.SetActive(false);
            }
            else
            {
                _btnMore.gameObject.SetActive(true);
                var mTimes = Mathf.Min(10, (int)itemCount);
                _textMore.text = string.Format(Lang.Get("造舰{0}次"), mTimes);
                _iconCostMore.sprite = Cfg.Item.GetItemIcon2(itemId);
                _textCostMore.text = "x" + mTimes.ToString();
                _textCostMore.color = _draw;
                _btnMore.onClick.SetListener(() =>
                {
                    DrawBox(DrawSpend.BrPrint, mTimes);
                });
            }
        }
        //优先级三金币抽
        else if (itemCount == 0)
        {
            _btnMore.gameObject.SetActive(true);
            _btnOne.image.color = _ColorConfig.ButtonGolden;
            _textOne.text = string.Format(Lang.Get("造舰{0}次"), 1);
            _objCostOne.SetActive(true);
            _iconCostOne.sprite = Cfg.Item.GetItemIcon2(10);
            _textCostOne.text = _dataDraw.gold.ToString();
            _textCostOne.color = _gold;
            _btnOne.onClick.SetListener(() =>
            {
                DrawBox(DrawSpend.Kr, 1);
            });
            _textMore.text = string.Format(Lang.Get("造舰{0}次"), 10);
            _iconCostMore.sprite = Cfg.Item.GetItemIcon2(10);
            _textCostMore.text = _dataDraw.gold_ten.ToString();
            _textCostMore.color = _gold;
            _btnMore.onClick.SetListener(() =>
            {
                DrawBox(DrawSpend.Kr, 10);
            });
        }

        // Low-level pools show the normal blueprint as a count against 100, with 40 shown as
        // 40/100 in the quality-3 color, and above 100 the color switches to quality 5. Other
        // pools show xN and add the special blueprint row only when the config gives it an id
        // above 0.
        var normalItemId = Cfg.ShipDisplay.GetNormalBlueDraw(_info.id);
        var normalNum = Singleton<BagInfo>.Instance.GetItemCount(normalItemId);
        _iconNeed.sprite = Cfg.Item.GetItemIcon2(normalItemId);
        if (Cfg.ShipDisplay.IsLowLvDraw(_info.id))
        {
            var qua = (normalNum <= 100) ? 3 : 5;
            _haveNum.text = string.Format("<color={0}>{1}</color>/{2}" ,_ColorConfig.GetQuaColorText(qua), normalNum, 100);
            _inf2.gameObject.SetActive(false);
        }
        else
        {
            _haveNum.text = Lang.Get("x{0}", normalNum);
            var specialItemId = Cfg.ShipDisplay.GetSpecialBlueDraw(_info.id);
            if (specialItemId > 0)
            {
                var specialNum = Singleton<BagInfo>.Instance.GetItemCount(specialItemId);
                _iconNeed2.sprite = Cfg.Item.GetItemIcon2(specialItemId);
                _haveNum2.text = Lang.Get("x{0}", specialNum);
                _inf2.gameObject.SetActive(true);
            }
            else
            {
                _inf2.gameObject.SetActive(false);
            }
        }
        // Widens the counter background to the text's preferred width plus 60, with a fixed height
        // of 40.
        _inf.sizeDelta = new Vector2(_haveNum.preferredWidth + 60, 40);
    }

    private void ShowShip(cfg_battle_ship info)
    {
        _ShipDisplayControl.Instance.ShowShip(info.ship_id, _ShipDisplayControl.DisplayMode.Static);
    }

    //刷新属性值
    private void RefreshAttribute(int shipId)
    {
        var info = Cfg.Ship.GetPlayerShipData(shipId);
        P_ShipInfo bInfo = Singleton<ShipYardInfo>.Instance.GetShipBaseInfo(shipId);
        TextWeponName.text = Cfg.Ship.GetWeaponTypeName(shipId);
        TextPointDefense.text = bInfo.anti_aircraft.ToString() ?? "";
        // The interval is shown with one decimal, so a value of 2 reads 2.0s.
        TextAtkRate.text = string.Format(Lang.Get("攻击间隔：{0}s"), string.Format("{0:0.0}", info.atk_interval));
        TextWeponPowerName.text = Cfg.Ship.GetShipPowerName(shipId);
        TextWeponPower.text = bInfo.GetFirePower().ToString() ?? "";
        TextShield.text = bInfo.shield.ToString() ?? "";
        TextHp.text = bInfo.hp_max.ToString() ?? "";
        _txtScore.text = Lang.Get("战舰评分") + " " + Cfg.Ship.GetShipScore(bInfo.ship_id).ToString();

        var trait = Cfg.Ship.GetShipTrait(Cfg.Ship.GetPlayerShipData(shipId).ship_trait);
        
        _slider[0].value = 0;
        DOTween.To(() =>  _slider[0].value, x => _slider[0].value = x, trait.fire/100f, 1.0f); 
        
        _slider[1].value = 0;
        DOTween.To(() =>  _slider[1].value, x => _slider[1].value = x, trait.shield/100f, 1.0f);
        
        _slider[2].value = 0;
        DOTween.To(() =>  _slider[2].value, x => _slider[2].value = x, trait.anti_aircraft/100f, 1.0f);
        
        _slider[3].value = 0;
        DOTween.To(() =>  _slider[3].value, x => _slider[3].value = x, trait.hp_max/100f, 1.0f); 
        
        //武器图片设置
        weaponImg.sprite = Cfg.Ship.GetWeaponIcon(shipId);
        
        InitDetailShip();
    }
    
    //展示战舰信息
    private void OnShowShipDetail()
    {
        _isMoving = true;
        contentRect1.GetComponent<CanvasGroup>().alpha = 0;
        contentRect2.GetComponent<CanvasGroup>().alpha = 0;
        contentRect3.GetComponent<CanvasGroup>().alpha = 0;
        contentRect1.localScale = new Vector3(1, 0, 1);
        contentRect2.localScale = new Vector3(1, 0, 1);
        contentRect3.localScale = new Vector3(1, 0, 1);
        StartCoroutine(_ShowShipDetail());
    }
    
    //展示战舰信息
    private void ShowShipDetail(bool left)
    {
        _isMoving = true;
        cardRect.GetComponent<CanvasGroup>().alpha = 0;
            
        cardRect.localPosition =
            left ? new Vector3(-_originX, 0, 0) : new Vector3(_originX, 0, 0);
        contentRect1.GetComponent<CanvasGroup>().alpha = 0;
        contentRect2.GetComponent<CanvasGroup>().alpha = 0;
        contentRect3.GetComponent<CanvasGroup>().alpha = 0;
        contentRect1.localScale = new Vector3(1, 0, 1);
        contentRect2.localScale = new Vector3(1, 0, 1);
        contentRect3.localScale = new Vector3(1, 0, 1);
        StartCoroutine(_ShowShipDetail());
    }


    /// <summary>
    /// Card slides to x = 0 over 0.8 s while fading in over 1.0 s. After 0.8 s the Inf_02 panel
    /// opens, at 1.0 s Inf_03 opens, and at 1.2 s Inf_01 opens. _isMoving is cleared and the
    /// carousel timer restarted when the last panel starts, before its 0.2 s tween ends.
    /// </summary>
    private IEnumerator _ShowShipDetail()
    {
        cardRect.DOMoveX(0f, 0.8f);
        cardRect.GetComponent<CanvasGroup>().DOFade(1.0f, 1.0f);
        yield return new _WaitForSeconds(0.8f);
        contentRect1.GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f);
        contentRect1.DOScaleY(1, 0.2f);
        yield return new _WaitForSeconds(0.2f);
        contentRect2.GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f);
        contentRect2.DOScaleY(1, 0.2f);
        yield return new _WaitForSeconds(0.2f);
        contentRect3.GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f);
        contentRect3.DOScaleY(1, 0.2f);
        _isMoving = false;
        _lastTime = Time.realtimeSinceStartup;
        yield break;
    }

    /// <summary>
    /// Fills the type name, type icon and description for the shown ship, and sets the fixed weapon
    /// and defense lines for ship types 1 to 5.
    /// </summary>
    private void InitDetailShip()
    {
        var shipType = Cfg.Ship.GetShipType(_showShipId.ship_id);
        // 战舰类型
        var typeName = Cfg.Ship.GetShipTypeNameByType(shipType);
        _tittleText.text = typeName;
        
        // 战舰类型Icon
        var icon = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(_showShipId.ship_id));
        _shipTypeIcon.sprite = icon;
        
        switch (shipType)
        {
            case 1:
                // 武器类型
                _weaponText.text = Lang.Get("特制钨合金弹芯");
                _weaponTittleText.text = Lang.Get("拥有强力护盾,能有效抵御激光伤害");
                break;
            case 2:
                // 武器类型
                _weaponText.text = Lang.Get("最新极速变轨突防技术");
                _weaponTittleText.text = Lang.Get("均衡的防空性能和护盾抗性");
                break;
            case 3:
                // 武器类型
                _weaponText.text = Lang.Get("中等强度激光伤害");
                _weaponTittleText.text = Lang.Get("防空性能优异,能有效抵御导弹和战机伤害");
                break;
            case 4:
                // 武器类型
                _weaponText.text = Lang.Get("高强度激光伤害");
                _weaponTittleText.text = Lang.Get("护盾抗性较强,防空性能较弱");
                break;
            case 5:
                // 武器类型
                _weaponText.text = Lang.Get("贴近敌舰造成巨大伤害");
                _weaponTittleText.text = Lang.Get("防空性能较强,护盾抗性较弱");
                break;
            // Other types keep the weapon lines left from the previously shown ship.
            default:
                break;
        }
        _contentText.text = Cfg.Ship.GetShipDesc(_showShipId.ship_id);
    }

    /// <summary>
    /// Stopping the coroutine here can leave _isMoving true, which OnEnable clears so the carousel
    /// can move again.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        _isMoving = false;
        _lastTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Below fix_base draws it returns the draws left to reach fix_base, and after that it counts
    /// down in repeating blocks of fix_inc. With fix_base 50 and fix_inc 30: 20 draws give 30, 50
    /// give 30, 65 give 15, 79 give 1 and 80 give 30 again.
    /// </summary>
    public int GetLeftCount(int id)
    {
        var max = _dataDraw.fix_base;
        if (_info.draw_count < max)
        {
            return max - _info.draw_count;
        }
        var i = _dataDraw.fix_inc;
        return i - (_info.draw_count - max) % i;
    }
    
    /// <summary>
    /// Redraws the card when the dialog returns to view, so the owned tag picks up newly drawn
    /// ships, while the bottom buttons keep their previous setup.
    /// </summary>
    public override void Reshow()
    {
        base.Reshow();
        RefreshShipUI();
    }
}
