/*
 * Shows one attack-type emergency task in the intelligence ship dialog. OnCreate caches the texts,
 * reward slots and buttons once and wires their handlers. OnShow then stores the EmergencyInfo,
 * parses its JSON detail into _detail and fills the page. Refresh draws the name, quality badge
 * and rewards from config and hands over to RefreshStatus, which picks the description and the
 * visible action button from _info.status. Button handlers go through BaseIntelligenceShipInfo and
 * get their results back as callbacks, and ReceiveTask replaces _info and _detail before redrawing
 * the status. A per-second TimePass drives the disappearance countdown and closes the page when it
 * reaches zero.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class _D_BIAttackTask : IntelligenceShipBasePage
{
    private GameObject[] _quality;
    private Text         _monsterName;
    private Text         _desc;
    private Text         _monsterLevel;
    private GameObject   _modelRoot;


    private Text _textCountDown;


    private BIRewardIcon[] _rewards;
    private Button         _receiveButton;
    private Button         _toCoordinateButton;
    private Button         _getRewardButton;
    private Button         _closeButton;
    /// <summary>
    /// Task currently shown; null until the first OnShow, and replaced by ReceiveTask after a
    /// successful parse request.
    /// </summary>
    private EmergencyInfo  _info;

    /// <summary>
    /// Parsed from _info.detail; refreshes and handlers read monster_id, rewards and castle_ids
    /// from it, so it must be replaced together with _info.
    /// </summary>
    private EmergencyAttackTaskInfo _detail;

    public override void OnCreate(Transform transform)
    {
        base.OnCreate(transform);
        // Each child of this node is one quality badge, stored in reverse order against quality
        // (see Refresh).
        Transform qualityTransform = transform.Find("Mid/Content/Text");
        _quality = new GameObject[qualityTransform.childCount];
        for (int i=0;i< qualityTransform.childCount;i++)
        {
            _quality[i] = qualityTransform.GetChild(i).gameObject;
        }

        _monsterName = transform.Find<Text>("Mid/Content/TopText/nameText");
        _desc = transform.Find<Text>("Mid/Content/DescText/DescText");
        _monsterLevel = transform.Find<Text>("Mid/Content/TopText/Text");

        _modelRoot  = transform.Find("Mid/Content/model/Root").gameObject;

        _closeButton = transform.Find<Button>("Mid/Bg/CloseButton");
        _textCountDown = transform.Find<Text>("Mid/Content/TextCountDown");
        _rewards = new BIRewardIcon[4];
        // Four reward slots at fixed paths Item/01 to Item/04; Refresh hides every slot past the
        // parsed reward count.
        for (int i = 0; i < 4; i++)
        {
            string             rewardPath = "Mid/Content/Icon/Item/0" + (i + 1);
            // Declared inside the loop so each click handler below captures its own slot; its
            // ItemId is filled in later by Refresh.
            BIRewardIcon tempReward = new BIRewardIcon
            {
                Item = transform.Find(rewardPath).gameObject,
                Icon = transform.Find<Image>(rewardPath + "/Image"),
                Button = transform.Find<Button>(rewardPath + "/Image"),
                Num = transform.Find<Text>(rewardPath + "/Text"),
                Que = transform.Find<Image>(rewardPath),
            };
            // Clicking a reward opens the item tip for the slot's current ItemId, with the count
            // held in the bag, placed at the icon.
            tempReward.Button.onClick.AddListener(() =>
            {
                DialogManager.Show<_D_ItemTip>()
                             .OnShow(tempReward.ItemId,
                                     (int)Singleton<BagInfo>.Instance.GetItemCount(tempReward.ItemId),
                                     tempReward.Button.transform.position,
                                     true, null);
            });
            _rewards[i] = tempReward;
        }
        _receiveButton = transform.Find<Button>("Mid/Content/Button1");
        _toCoordinateButton = transform.Find<Button>("Mid/Content/Button2");
        _getRewardButton = transform.Find<Button>("Mid/Content/Button3");
        // Parsing the intelligence is a server request; ReceiveTask receives the updated task and
        // redraws only the status part.
        _receiveButton.onClick.AddListener(() =>
        {
            Cfg.EmergencyTask.GetEmergencyInfoByEid(_info.eid);
            Singleton<BaseIntelligenceShipInfo>.Instance.AttackTaskParseInformation(_info.id, ReceiveTask);
        });
        _toCoordinateButton.onClick.AddListener(ToCoordinateButton);
        _getRewardButton.onClick.AddListener(() =>
        {
            Singleton<BaseIntelligenceShipInfo>.Instance.AttackTaskGetReward(_info.id, OnClose);
        });
        _closeButton.onClick.AddListener(OnClose);
        // Subscribed once for the page's lifetime; TimePass returns early whenever the
        // intelligence ship dialog is not shown.
        TimeManager.Instance.TimePassSecond += TimePass;
    }


    /// <summary>
    /// Only hides the page; cached views, handlers and the TimePass subscription stay in place for
    /// the next OnShow.
    /// </summary>
    public override void OnClose()
    {
        if (_transform.gameObject.activeSelf)
        {
            _transform.gameObject.SetActive(false);
        }
    }


    public override void OnShow(EmergencyInfo pageInfo)
    {
        // A null task or an empty detail leaves the page as it was, without showing it.
        if (pageInfo == null || string.IsNullOrEmpty(pageInfo.detail))
        {
            return;
        }
        _transform.gameObject.SetActive(true);
        _info = pageInfo;
        _detail = JsonMapper.ToObject<EmergencyAttackTaskInfo>(_info.detail);
        Refresh();
        ShowShip();

    }

    private void Refresh()
    {
        var e = Cfg.EmergencyTask.GetEmergencyInfoByEid(_info.eid);
        _monsterName.text = e.name;
        _desc.text = e.desc;
        _monsterLevel.text = Lang.Get("情报等级:{0}", Singleton<BaseIntelligenceShipInfo>.Instance.GetCurrentRebelLevel().ToString());
        // Badges are stored highest quality first: child Length-1-i stands for quality i+1. With 5
        // children and qua 2, only child 3 is shown, and a qua outside 1..Length shows none.
        for (var i = _quality.Length - 1; i >= 0; i--)
        {
            _quality[_quality.Length - 1 - i].SetActive(i + 1 == e.qua);
        }
        // Rewards fill slots from the front; a zero amount hides the count text but keeps the
        // icon, and the background takes the item's quality colour.
        var rewards = GlobalUtils.ParseItem(_detail.rewards);
        int j = 0;
        for (; j < rewards.Length; j++)
        {
            _rewards[j].Item.gameObject.SetActive(true);
            _rewards[j].Num.gameObject.SetActive(rewards[j].Num != 0);
            _rewards[j].Num.text = $"X{GLobal.NumFormat(rewards[j].Num)}";
            _rewards[j].ItemId   = rewards[j].Id;
            _rewards[j].Icon.sprite = Cfg.Item.GetItemIcon(rewards[j].Id);
            _rewards[j].Que.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(rewards[j].Id));
        }
        // j continues from the reward count, so slots left over from a previous task with more
        // rewards are hidden.
        for (; j < _rewards.Length; j++)
        {
            _rewards[j].Item.gameObject.SetActive(false);
        }
        RefreshStatus();
    }


    /// <summary>
    /// Status 0 shows the per-type intelligence description and only the receive button. Any other
    /// status shows the monster's coordinates, with status 1 offering the jump to them and every
    /// other value offering the reward button.
    /// </summary>
    private void RefreshStatus()
    {
        var monster = Cfg.EmergencyTask.GetAttackTaskMonstersById(_detail.monster_id);
        if (_info.status == 0)
        {
            string desc = null;
            // The text depends on the monster's p_type; a p_type other than 1, 2 or 3 leaves desc
            // null and clears the description.
            switch (monster.p_type)
            {
                case 2:
                    desc = Lang.Get("·解析情报可获得{0}坐标，击败它可获得同步训练手册和少量机体货币", monster.name);
                    break;
                case 3:
                    desc = Lang.Get("·解析情报可获得{0}坐标，击败它可获得大量机体货币，高等级还能获得战舰零件", monster.name);
                    break;
                case 1:
                    desc = Lang.Get("·解析情报可获{0}坐标，击败他可获得大量资源井资源", monster.name);
                    break;
            }
            _desc.text = desc;
            _receiveButton.gameObject.SetActive(true);
            _toCoordinateButton.gameObject.SetActive(false);
            _getRewardButton.gameObject.SetActive(false);

        }
        else
        {
            // castle_ids is a comma-separated list of planet ids. Convert.ToInt32 throws on a
            // non-numeric entry, and at least one entry is needed for the coordinate text below.
            var ids         = _detail.castle_ids.Split(',');
            var playerCoord = new List<int>();
            foreach (var id in ids)
            {
                playerCoord.Add(Convert.ToInt32(id));
            }

            string hint = null;
            if (monster.p_type == 1)
            {
                hint = Lang.Get("会于战斗开始15秒逃逸，战斗击破敌兵越多获得资源越多");
            }
            else
            {
                hint = Lang.Get("可多次攻击多次，直至击败他们以获取奖励");
            }

            // Only a p_type 2 monster with exactly two planet ids lists both coordinates; the area
            // name always comes from the first position.
            if (monster.p_type == 2 && playerCoord.Count == 2)
            {
                var pos = WorldPositionCul.PlanetId_to_WorldPosV2(playerCoord[0]);
                var pos2 = WorldPositionCul.PlanetId_to_WorldPosV2(playerCoord[1]);
                _desc.text = Lang.Get("·{0}已于{1}<Color=#FFCC00>[{2},{3}]</Color>和<Color=#FFCC00>[{4},{5}]</Color>出现，请于60分钟内攻击；\n·{6}{7}", monster.name,
                                      Cfg.CastleName.GetAreaName(WorldPositionCul.GetAreaIndex(pos.x, pos.y)), pos.x, pos.y, pos2.x, pos2.y, monster.name,
                                      hint);
            }
            else
            {
                var pos = WorldPositionCul.PlanetId_to_WorldPosV2(playerCoord[0]);
                _desc.text = Lang.Get("·{0}已于{1}<Color=#FFCC00>[{2},{3}]</Color>出现，请于60分钟内攻击；\n·{4}{5}", monster.name,
                                      Cfg.CastleName.GetAreaName(WorldPositionCul.GetAreaIndex(pos.x, pos.y)), pos.x, pos.y, monster.name,
                                      hint);
            }
            
            _receiveButton.gameObject.SetActive(false);
            if (_info.status == 1)
            {
                _toCoordinateButton.gameObject.SetActive(true);
                _getRewardButton.gameObject.SetActive(false);
            }
            else
            {
                _toCoordinateButton.gameObject.SetActive(false);
                _getRewardButton.gameObject.SetActive(true);
            }
        }
        // Updates the countdown at once instead of waiting for the next tick; the argument is not
        // read.
        TimePass(0);
    }


    /// <summary>
    /// Callback of the parse request: replaces _info and _detail with the server's version, so
    /// RefreshStatus sees the new status and castle_ids.
    /// </summary>
    private void ReceiveTask(EmergencyInfo info)
    {
        _info   = info;
        _detail = JsonMapper.ToObject<EmergencyAttackTaskInfo>(_info.detail);
        RefreshStatus();
    }


    /// <summary>
    /// Jumps the world view to the first planet id in castle_ids, enters the world view and hides
    /// this page.
    /// </summary>
    private void ToCoordinateButton()
    {
        var ids         = _detail.castle_ids.Split(',');
        var playerCoord = new List<int>();
        foreach (var id in ids)
        {
            playerCoord.Add(Convert.ToInt32(id));
        }
        WorldConfig.WorldController.JumpTo(playerCoord[0], null);
        WorldConfig.WorldController.EnterWorld(false, 0, null, false);
        OnClose();
    }


    private void ShowShip()
    {
        // The planet prefab name comes from the monster's w_type, through a world unit info built
        // only for this lookup.
        P_WorldUnitInfo info = new P_WorldUnitInfo() { land_type = Cfg.EmergencyTask.GetAttackTaskMonstersById(_detail.monster_id).w_type};
        string          path = "Planets/" + WorldResourceNameHelper.GetPlanetTypeName(info);

        // A model left from an earlier OnShow is destroyed, so only one instance sits under the
        // root.
        if (_modelRoot.transform.childCount > 0)
        {
            _modelRoot.transform.DestroyChildren();
        }
        var model = GameObject.Instantiate(JDResources.Load<GameObject>(path), _modelRoot.transform);
        model.AddComponent<EffectOrderUtil>();
        model.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.SkinnedMeshRendererAndMeshRenderer;
        // Scale, tilt and layer 12 are fixed here for every model this page shows.
        model.transform.localScale                     = Vector3.one * 10;
        model.transform.localRotation                  = Quaternion.Euler(-45, 0, 0);
        model.SetLayerToChildren(12);
        _modelRoot.SetActive(true);
    }


    /// <summary>
    /// Shows the disappearance countdown only while status is 0. For example, end_ts 1000 and
    /// server time 940 show 60 seconds; once the difference reaches or passes zero, it is clamped
    /// to 0 and the page closes.
    /// </summary>
    private void TimePass(long t)
    {
        if (!DialogManager.IsDialogShown<_D_BaseIntelligenceShip>())
        {
            return;
        }
        if (_info == null || _info.status != 0)
        {
            _textCountDown.gameObject.SetActive(false);
            return;
        }
        _textCountDown.gameObject.SetActive(true);
        var timeLimit = _info.end_ts - TimeManager.ServerTimestamp;
        if (timeLimit < 0)
        {
            timeLimit = 0;
        }
        _textCountDown.text = Lang.Get("{0}后消失", TimeParse.Seconds2Countdown((int)timeLimit, true));
        if (timeLimit == 0)
        {
            OnClose();
        }
    }
}

/// <summary>
/// Views and item id of one reward slot. Que is the slot background tinted by item quality, and
/// ItemId is what the click handler shows.
/// </summary>
public class BIRewardIcon
{
    public int    ItemId;
    public GameObject Item;
    public Image  Icon;
    public Text   Num;
    public Image  Que;
    public Button Button;
}
