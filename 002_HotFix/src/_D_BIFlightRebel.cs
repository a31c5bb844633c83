/*
 * Shows the detail page for one rebel-fleet emergency event and lets the player attack it or
 * collect its reward. OnCreate binds every widget once, then OnShow takes an EmergencyInfo and
 * decodes its JSON detail into _detail. Refresh, RefreshShips and ShowShip then fill the header,
 * rewards, fleet slots and 3D model from _info and _detail. A per-second tick drives the countdown
 * and closes the page when time runs out. BIAttackTaskRewardIcon draws each reward entry, and
 * BIFlightRebelShipItem draws each of the six fleet slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Assertions;
using LitJson;
using DG.Tweening;

public class _D_BIFlightRebel : IntelligenceShipBasePage
{
    /// <summary>
    /// One marker object per child of "Mid/Content/Text". Refresh activates just the one that
    /// matches the event quality.
    /// </summary>
    private GameObject[] _quality;
    private Text _recommendedFlights;
    private Text _monsterName;
    private Text _monsterLevel;
    private Text _fleetNameText;
    private ListView _rewards;
    private Button _setButton;
    private Button _startButton;
    private Button _getRewardButton;
    private Button _closeButton;
    /// <summary>
    /// One slot wrapper per child of the fleet content root. RefreshShips indexes these 0 to 5, so
    /// the layout must provide at least six.
    /// </summary>
    private List<BIFlightRebelShipItem> _listShipItems;
    private Text _textCountDown;
    /// <summary>
    /// The event currently shown. It is null until the first OnShow, and TimePass checks for that.
    /// </summary>
    private EmergencyInfo _info;
    /// <summary>
    /// _info.detail decoded as JSON. It supplies the ship layout, recommended power and rewards.
    /// </summary>
    private BIFlightRebel _detail;
    private GameObject _modelRoot;

    public override void OnCreate(Transform transform)
    {
        base.OnCreate(transform);
        _transform = transform;
        var textTransform = transform.Find("Mid/Content/Text");
        _quality = new GameObject[textTransform.childCount];
        // Child order matters: Refresh selects markers by reversed index, not by name.
        for (int i = 0; i < textTransform.childCount; ++i)
        {
            _quality[i] = textTransform.GetChild(i).gameObject;
        }
        _monsterName = transform.Find<Text>("Mid/Bg/Text_Title");
        _monsterLevel = transform.Find<Text>("Mid/Content/TopText/lvText");
        _rewards = ListView.Create<BIAttackTaskRewardIcon>(transform.Find("Mid/Content/RewardShow/Scroll View"));
        _closeButton = transform.Find<Button>("Mid/Bg/CloseButton");
        _recommendedFlights = transform.Find<Text>("Mid/Content/TopText/Text");
        _fleetNameText = transform.Find<Text>("Mid/Content/FleetTitle/TextName");
        _setButton = transform.Find<Button>("Mid/Content/SetFleet/_btnChangeFleetIndex");
        _startButton = transform.Find<Button>("Mid/Content/Button1");
        _getRewardButton = transform.Find<Button>("Mid/Content/Button3");
        _textCountDown = transform.Find<Text>("Mid/Content/TextCountDown");
        Transform transCardRoot = transform.Find("Mid/Content/Fleet/Viewport/Content");
        _listShipItems = new List<BIFlightRebelShipItem>();
        for (int i = 0, imax = transCardRoot.childCount; i < imax; ++i)
        {
            var item = new BIFlightRebelShipItem(transCardRoot.GetChild(i));
            _listShipItems.Add(item);
        }
        _modelRoot = transform.Find("Mid/Content/Image/Root").gameObject;
        
        _closeButton.onClick.AddListener(OnClose);
        _setButton.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SetPirateFleet>().OnShow(FleetOrderType.BaseIntelligence,null);
        });
        _startButton.onClick.AddListener(Attack);
        _getRewardButton.onClick.AddListener(GetReward);
        // This handler is added once per page instance. TimePass itself decides whether to do
        // anything on each tick.
        TimeManager.Instance.TimePassSecond += TimePass;
    }

    /// <summary>
    /// The tick argument is ignored; the remaining time always comes from
    /// TimeManager.ServerTimestamp, so callers pass 0 to force an immediate update.
    /// </summary>
    private void TimePass(long t)
    {
        // The whole tick is skipped while the base intelligence ship dialog is not on screen.
        if (!DialogManager.IsDialogShown<_D_BaseIntelligenceShip>())
        {
            return;
        }
        // Only status 0 shows a countdown. Every other status, or no event, hides the label.
        if (_info == null || _info.status != 0)
        {
            _textCountDown.gameObject.SetActive(false);
            return;
        }
        _textCountDown.gameObject.SetActive(true);
        // Example: end_ts 1000 and server time 940 gives 60 seconds. A negative difference is
        // clamped to 0 so the label never shows a negative time.
        var dt = _info.end_ts - TimeManager.ServerTimestamp;
        if (dt < 0)
        {
            dt = 0;
        }
        _textCountDown.text = Lang.Get("{0}后消失", TimeParse.Seconds2Countdown((int)dt,true));
        // When the countdown reaches zero the page closes itself, so the expired event cannot be
        // attacked.
        if (dt == 0)
        {
            OnClose();
        }
    }

    /// <summary>
    /// Builds a fixed six-entry array from _detail.ship_pos, a comma-separated list of
    /// "monsterId|position" pairs. Positions are 1-based.
    /// </summary>
    private void RefreshShips()
    {
        _fleetNameText.text = Lang.Get("叛军阵容");
        var ships = new cfg_monst[6];
        var shipInfo = _detail.ship_pos.Split(new char[]{','}, StringSplitOptions.None);
        foreach (var item in shipInfo)
        {
            var itemInfo = item.Split(new char[]{'|'}, StringSplitOptions.None);
            // Example: "101|1,205|3" fills slot 0 with monster 101 and slot 2 with monster 205.
            // Slots not named stay null and later show the Free placeholder.
            ships[int.Parse(itemInfo[1]) - 1] = Cfg.WorldMonst.GetData(int.Parse(itemInfo[0]));
        }

        // Every slot is refreshed, null or not, so slots left over from a previous event are
        // cleared.
        for (int i = 0, imax = ships.Length; i < imax; ++i)
        {
            _listShipItems[i].Refresh(ships[i]);
        }
    }

    /// <summary>
    /// A null info leaves the page untouched and hidden. Otherwise the page is shown before the
    /// refresh steps run, and _info and _detail must be set before them because all three read
    /// those fields.
    /// </summary>
    public override void OnShow(EmergencyInfo info)
    {
        if (info==null)
        {
            return;
        }
        _transform.gameObject.SetActive(true);
        _info = info;
        _detail = JsonMapper.ToObject<BIFlightRebel>(info.detail);
        Refresh();
        RefreshShips();
        ShowShip();
    }
    
    private void Refresh()
    {
        var emergencyCfg = Cfg.EmergencyTask.GetEmergencyInfoByEid(_info.eid);
        _monsterName.text = emergencyCfg.name;
        _monsterLevel.text = Lang.Get("情报等级:{0}", BaseIntelligenceShipInfo.Instance.GetCurrentRebelLevel().ToString());
        // Child j is activated when qua equals Length minus j. With 6 markers, quality 6 lights
        // child 0 and quality 1 lights child 5.
        for (int i = _quality.Length-1; i >= 0; --i)
        {
            _quality[_quality.Length - 1 - i].SetActive(i + 1 == emergencyCfg.qua);
        }

        _recommendedFlights.text = Lang.Get("推荐战力:{0}", _detail.rebel_fight);
        var costItemInfo = new P_Item(emergencyCfg.cost_item);
        P_Item[] items;
        // A reward string in the detail takes precedence; otherwise the reward list comes from the
        // config entry named by reward_id.
        if (!string.IsNullOrEmpty(_detail.reward))
        {
            items = GlobalUtils.ParseItem(_detail.reward);
        }
        else
        {
            var rewardCfg = Cfg.EmergencyTask.GetAttackRebelRewardsById(_detail.reward_id);
            items = GlobalUtils.ParseItem(rewardCfg.reward);
        }
        // Statuses 0 and 1 offer the attack button, and status 2 offers the reward button. Any
        // other status leaves both buttons as they were last set.
        if (_info.status == 1 || _info.status == 0)
        {
            _startButton.gameObject.SetActive(true);
            _getRewardButton.gameObject.SetActive(false);    
        }
        else if (_info.status == 2)
        {
            _startButton.gameObject.SetActive(false);
            _getRewardButton.gameObject.SetActive(true);
        }
        _rewards.Clear();
        for (int i = 0; i < items.Length; i++)
        {
            _rewards.AddItem<BIAttackTaskRewardIcon>().Refresh(items[i]);
        }
        // Updates the countdown right away instead of waiting for the next second tick.
        TimePass(0);
    }

    /// <summary>
    /// Replaces any previously shown model so the root holds one model only. The prefab is chosen
    /// by event quality, then scaled up 15 times and tilted 45 degrees around X.
    /// </summary>
    private void ShowShip()
    {
        var assetPath = "Ships/"+GetPlantNameByQua();
        if (_modelRoot.transform.childCount > 0)
        {
            _modelRoot.transform.DestroyChildren();
        }
        var model = UnityEngine.GameObject.Instantiate<GameObject>(JDResources.Load<GameObject>(assetPath),_modelRoot.transform);
        model.AddComponent<EffectOrderUtil>();
        model.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.Trail;
        model.transform.localScale=Vector3.one*15.0f;
        model.transform.localRotation=Quaternion.Euler(-45.0f,0,0);
        model.SetLayerToChildren(12);
        _modelRoot.SetActive(true);
    }

    /// <summary>
    /// Qualities 2 to 6 each map to their own boss prefab. Every other value, including 1, falls
    /// back to the default prefab.
    /// </summary>
    private string GetPlantNameByQua()
    {
        var emergencyCfg = Cfg.EmergencyTask.GetEmergencyInfoByEid(_info.eid);
        switch (emergencyCfg.qua)
        {
            case 2:
                return "PFB_ship_new_boss_015";
            case 3:
                return "PFB_ship_new_boss_007";
            case 4:
                return "PFB_ship_new_boss_006";
            case 5:
                return "PFB_ship_new_boss_009";
            case 6:
                return "PFB_ship_new_boss_004";
            default:
                return "PFB_ship_new_boss_002";
        }
    }

    /// <summary>
    /// Only hides the page. The tick handler stays attached and relies on its own checks.
    /// </summary>
    public override void OnClose()
    {
        if (_transform.gameObject.activeSelf)
        {
            _transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The page closes only through the callback passed to FlightRebelGetReward.
    /// </summary>
    private void GetReward()
    {
        BaseIntelligenceShipInfo.Instance.FlightRebelGetReward(_info.id,OnClose);
    }

    /// <summary>
    /// Level-up messages are switched off before the request. The callback turns them back on after
    /// the battle display starts and the page closes.
    /// </summary>
    private void Attack()
    {
        var cost = new P_Item(Cfg.EmergencyTask.GetEmergencyInfoByEid(_info.eid).cost_item);
        Game.Instance.AudioManager.PlaySound(AudioType.SE, 92);
        EventCenter.Instance.TryEnterBattle.Broadcast();
        _GameSceneManager.Instance.CanShowPlayerLvUpMessage = false;
        BaseIntelligenceShipInfo.Instance.FlightRebelAtkRebel(_info.id, battle =>
        {
            DisplayBattle(battle);
            OnClose();
            _GameSceneManager.Instance.CanShowPlayerLvUpMessage = true;
            TimePass(0);
        });
    }
    
    /// <summary>
    /// Hides every dialog while the battle plays. The completion callback passed to _Battle.Show
    /// makes them visible again.
    /// </summary>
    private void DisplayBattle(P_Battle breport)
    {
        WorldTrigger.Inst.SkipWorldEnter();
        //隐藏掉所有的界面 等到战斗结束
        DialogManager.SetAllDialogsVisible(false);
        _Battle.Instance.Show(breport, () => {
            
            DialogManager.SetAllDialogsVisible(true);
        }, false);
    }
}

/// <summary>
/// A reward list entry. Clicking it opens an item tip using the item id from the most recent
/// Refresh.
/// </summary>
public class BIAttackTaskRewardIcon : ListItem
{
    private int _itemId ;
    private Image _icon;
    private Text _num;
    private Image _qua;
    private Button _button;
    private Text _name;
    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Image");
        _button = transform.GetComponent<Button>();
        _num = transform.Find<Text>("TextCount");
        _qua = transform.Find<Image>("Qua");
        _name = transform.Find<Text>("Text");
        
        _button.onClick.AddListener(() =>
        {DialogManager.Show<_D_ItemTip>().OnShow(_itemId, (int)Singleton<BagInfo>.Instance.GetItemCount(_itemId), _button.transform.position, true);});
    }

    /// <summary>
    /// The name text and the quality frame both take their color from the item's configured
    /// quality.
    /// </summary>
    public void Refresh(P_Item item)
    {
        _name.text = Cfg.Item.GetItemName(item.Id);
        _name.color = _ColorConfig.GetQuaColorHSV((Cfg.Item.GetItemQua(item.Id)));
        _num.text = string.Format("X{0}",item.Num);
        _itemId = item.Id;
        _icon.sprite = Cfg.Item.GetItemIcon(item.Id);
        _qua.color = _ColorConfig.GetQuaColorHSV((Cfg.Item.GetItemQua(item.Id)));
    }
}

/// <summary>
/// Wraps one fleet slot in the layout. It has two faces: a ship card, and a "Free" placeholder for
/// an empty position.
/// </summary>
public class BIFlightRebelShipItem
{
    private JDText _textShipName;
    private Image _imgShipType;
    private Image _imgShipIcon;
    private Image _imgBg;
    private Text _lvText;

    private GameObject _objFree;

    private GameObject _ship;

    private cfg_monst _data;

    public Transform transform { get; private set; }

    public BIFlightRebelShipItem(Transform trans)
    {
        transform = trans;
        _ship = trans.Find("ship").gameObject;
        _textShipName = transform.Find<JDText>("ship/Name");
        _imgShipType = transform.Find<Image>("ship/TypeIcon");
        _imgShipIcon = transform.Find<Image>("ship/Ship");
        _imgBg = transform.Find<Image>("ship/Bg");
        _lvText = transform.Find<JDText>("ship/TextLv");
        _objFree = transform.Find("Free").gameObject;
    }

    /// <summary>
    /// A null entry shows the placeholder and keeps the previous _data. Otherwise it fills name,
    /// type icon, ship icon, quality colors and level from the monster config.
    /// </summary>
    public void Refresh(cfg_monst data)
    {
        if (data == null)
        {
            _objFree.SetActive(true);
            _ship.gameObject.SetActive(false);
            return;
        }

        _ship.gameObject.SetActive(true);
        _objFree.SetActive(false);
        _data = data;
        _textShipName.text = Cfg.Ship.GetShipTypeNameByType(_data.type);
        _textShipName.color = _ColorConfig.GetQuaColor(_data.qua);
        _imgBg.color =_ColorConfig.GetQuaColorHSV(_data.qua);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeIcon(_data.type,true);
        _imgShipIcon.sprite = Cfg.Ship.GetShipIcon(data.ship_id);
        _lvText.text = Lang.Get("Lv.{0}", data.ship_lv);
    }
}
