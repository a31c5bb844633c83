/*
 * Shows one fleet exploration task: the player fills up to four ship slots, sees the success rate
 * and its two reward boxes, launches the exploration and later collects rewards. OnShow parses the
 * task's JSON detail into _detail, subscribes OnTimePass to the per-second tick, which OnClose
 * removes, and draws the model and page. Slot choices go to BaseIntelligenceShipInfo through
 * SelectShip and UnloadShip. Their completion, like the FleetExploreRefreshShip event, runs
 * OnProbabilityChange, which reloads _info and _detail from the task store and redraws only the
 * slots and the rate. Status 0 allows choosing ships and launching, 1 shows the exploration time
 * left, and any other value offers the rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// 编队探索任务
/// </summary>
public class _D_BIExplorationMission : IntelligenceShipBasePage
{
    private GameObject[] _quality;

    private Text _probility;
    private Slider _slider;
    private Button _box1;
    private GameObject _mustGet1;
    private Button _box2;
    private GameObject _mustGet2;
    private Text _monsterLevel;

    /// <summary>
    /// Slot 0 is the mining-ship slot under Ship/01; slots 1 to 3 are the ordinary slots under
    /// Ship/02.
    /// </summary>
    private _EmergencyInf_ExploreShipItem[] _selectShipItems;
    private Button _launchButton;
    private Button _getRewardsButton;

    private Text _remainingTimeText;
    private Text _exploreTimeText;

    private Button _closeButton;

    private Text _textCountDown;


    private long _remainingTime = 0;
    private long _exploreTime = 0;
    private bool _isShow = false;

    private EmergencyInfo _info;

    /// <summary>
    /// Parsed from _info.detail; rate, end_ts, rewards and cur_dispatch_shipIds come from it, and
    /// it is replaced whenever _info is.
    /// </summary>
    private BIFleetExploreMission _detail;

    private GameObject _modelRoot;

    public override void OnCreate(Transform transform)
    {
        base.OnCreate(transform);
        _selectShipItems = new _EmergencyInf_ExploreShipItem[]
        {
            transform.Find("Mid/Content/Ship/01/01").gameObject.AddBehaviour<_EmergencyInf_ExploreShipItem>(),
            transform.Find("Mid/Content/Ship/02/02").gameObject.AddBehaviour<_EmergencyInf_ExploreShipItem>(),
            transform.Find("Mid/Content/Ship/02/03").gameObject.AddBehaviour<_EmergencyInf_ExploreShipItem>(),
            transform.Find("Mid/Content/Ship/02/04").gameObject.AddBehaviour<_EmergencyInf_ExploreShipItem>()
        };


        _monsterLevel = transform.Find<Text>("Mid/Content/TopText/lvText");

        Transform qualityTransform = transform.Find("Mid/Content/Text");
        _quality = new GameObject[qualityTransform.childCount];
        for (int i = 0; i < qualityTransform.childCount; i++)
        {
            _quality[i] = qualityTransform.GetChild(i).gameObject;
        }
        _modelRoot = transform.Find("Mid/Content/Image/Root").gameObject;


        _launchButton = transform.Find<Button>("Mid/Content/Button1");
        _box1     = transform.Find<Button>("Mid/Content/Image4/Icon/Icon1");
        _box2     = transform.Find<Button>("Mid/Content/Image4/Icon/Icon2");
        _mustGet1 = transform.Find<GameObject>("Mid/Content/Image4/Icon/Icon1/Obj_tag");
        _mustGet2 = transform.Find<GameObject>("Mid/Content/Image4/Icon/Icon2/Obj_tag");
        _getRewardsButton = transform.Find<Button>("Mid/Content/Button3");


        _probility = transform.Find<Text>("Mid/Content/Image4/Text_probility");
        _slider = transform.Find<Slider>("Mid/Content/Image4/Slider");

        _closeButton = transform.Find<Button>("Mid/Bg/CloseButton");
        _remainingTimeText = transform.Find<Text>("Mid/Content/TopText/timeText");
        _textCountDown = transform.Find<Text>("Mid/Content/TextCountDown");

        // Box 0 shows reward1 and box 1 shows reward2, read fresh from the task store at click
        // time.
        _box1.onClick.AddListener(() => { ShowRewards(0); });
        _box2.onClick.AddListener(() => { ShowRewards(1); });
        _launchButton.onClick.AddListener(Launch);
        _getRewardsButton.onClick.AddListener(()=>
        {
            Singleton<BaseIntelligenceShipInfo>.Instance.ExplorationMissionGetReward(_info.id,OnClose);
        });
        _closeButton.onClick.AddListener(OnClose);


        // Registered once here, so the page reacts to ship-change broadcasts for its whole
        // lifetime, shown or hidden.
        InitEvents();

        _isShow = false;
    }


    /// <summary>
    /// Checks that the task still exists before asking the server to start exploring; the result
    /// comes back through OnShow, which redraws the whole page with the new status.
    /// </summary>
    private void Launch()
    {
        if(Singleton<BaseIntelligenceShipInfo>.Instance.CurrentTaskExist(_info.id))
            Singleton<BaseIntelligenceShipInfo>.Instance.ExplorationMissionExplore(_info.id,OnShow);
        else
            MessageManager.Show(Lang.Get("任务已消失!"));
    }


    private void InitEvents()
    {
        EventCenter.Instance.FleetExploreRefreshShip.AddListener(OnProbabilityChange);
    }

    /// <summary>
    /// The unsubscription pairs with the subscription in OnShow; an already hidden page is left
    /// untouched.
    /// </summary>
    public override void OnClose()
    {
        if (_transform.gameObject.activeSelf)
        {
            TimeManager.Instance.TimePassSecond -= OnTimePass;
            _transform.gameObject.SetActive(false);
            _isShow = false;
        }
    }


    public override void OnShow(EmergencyInfo info)
    {
        // Without a task or detail, the page is not shown and the tick is not subscribed.
        if (info == null || string.IsNullOrEmpty(info.detail))
        {
            return;
        }
        _transform.gameObject.SetActive(true);
        _info     = info;
        _detail = JsonMapper.ToObject<BIFleetExploreMission>(_info.detail);
        _isShow = true;
        // Draws the timers once before the first tick arrives.
        OnTimePass(TimeManager.ServerTimestamp);
        TimeManager.Instance.TimePassSecond += OnTimePass;
        ShowShip();
        Refresh();

    }


    private void Refresh()
    {
        _monsterLevel.text = Lang.Get("情报等级:{0}", Singleton<BaseIntelligenceShipInfo>.Instance.GetCurrentRebelLevel().ToString());
        RefreshAssistShips();
        OnTimePass(TimeManager.ServerTimestamp);
        RefreshSlider();
        // A separate parse of the same detail, used for the selected ship ids below.
        var shipInfo = JsonMapper.ToObject<BIFleetExploreMission>(_info.detail);
        var e = Cfg.EmergencyTask.GetEmergencyInfoByEid(_info.eid);
        var costItem = new P_Item(e.cost_item);
        // Same reversed badge order as in the attack task page: child Length-1-i is quality i+1,
        // so with 6 children and qua 4, child 2 is shown.
        for (var i = _quality.Length - 1; i >= 0; i--)
        {
            _quality[_quality.Length - 1 - i].SetActive(i + 1 == e.qua);
        }

        // Hidden first and shown again only for status 0 with at least one selected id above zero;
        // this overrides what RefreshAssistShips set.
        _launchButton.gameObject.SetActive(false);
        if (_info.status == 0)
        {
            // Before launch, this line shows the configured exploration time for the eid; while
            // exploring, OnTimePass overwrites it with the time left.
            _remainingTimeText.text = Lang.Get("预计探索时间 {0}", GLobal.TimeFormat((float) Cfg.EmergencyTask.GetExploreTimeByEid(_info.eid),false,true));
            _getRewardsButton.gameObject.SetActive(false);
            var selectShips = GetSelectShips(shipInfo.cur_dispatch_shipIds);
            foreach (var id in selectShips)
            {
                if (id > 0)
                {
                    _launchButton.gameObject.SetActive(true);
                    return;
                }
            }
        }
        else if (_info.status == 1)
        {
            _getRewardsButton.gameObject.SetActive(false);

        }
        else
        {
            // Any status other than 0 and 1 shows the end-of-exploration text and the reward
            // button.
            _remainingTimeText.text = Lang.Get("探索已结束");
            _getRewardsButton.gameObject.SetActive(true);
        }
    }


    private void RefreshSlider()
    {
        // rate is in hundredths of a percent, 10000 meaning 100%, and the slider spans 0 to 20000.
        // A rate of 15000 reads 150%, sets the slider to 0.75, shows the first guaranteed tag and
        // hides the second; 20000 or more shows both.
        int probability = _detail.rate;
        float _allValue = 10000; 
        _probility.text = Lang.Get("探索成功率:<Color=#00ff33>{0}%</Color>", (probability / _allValue)*100f);

        _slider.value = probability / (2*_allValue);

        if (probability < 10000)
        {
            _mustGet1.gameObject.SetActive(false);
            _mustGet2.gameObject.SetActive(false);
        }
        else if (probability >= 10000 && probability < 20000)
        {
            _mustGet1.gameObject.SetActive(true);
            _mustGet2.gameObject.SetActive(false);
        }
        else
        {
            _mustGet1.gameObject.SetActive(true);
            _mustGet2.gameObject.SetActive(true);
        }
    }


    private void ShowShip()
    {
        // The model depends only on the task's quality (see GetPlantNameByQua).
        string path = "Planets/" + GetPlantNameByQua();

        if (_modelRoot.transform.childCount>0)
        {
            _modelRoot.transform.DestroyChildren();
        }
        var model = GameObject.Instantiate(JDResources.Load<GameObject>(path),_modelRoot.transform);
        model.AddComponent<EffectOrderUtil>();
        model.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.SkinnedMeshRendererAndMeshRenderer;
        model.transform.localScale = Vector3.one * 10;
        model.transform.localRotation = Quaternion.Euler(-45, 0, 0);
        model.SetLayerToChildren(12);
        _modelRoot.SetActive(true);
    }


    /// <summary>
    /// Maps qualities 2 to 6 to fixed nebula prefab names; any other quality, including 1, gets the
    /// default.
    /// </summary>
    private string GetPlantNameByQua()
    {
        var qua = Cfg.EmergencyTask.GetEmergencyInfoByEid(_info.eid).qua;
        switch (qua)
        {
            case 2: return "forces_nebula_lv4_blue";
            case 3: return "forces_nebula_lv4_purple";
            case 4: return "forces_nebula_lv4_green";
            case 5: return "forces_nebula_lv2_red";
            case 6: return "forces_nebula_lv5_top";
            default:return "forces_nebula_lv1_blue";
        }
    }


    private void OnTimePass(long nowTs)
    {
        if (!_transform.gameObject.activeSelf)
        {
            return;
        }
        // While exploring, the time left is _detail.end_ts minus nowTs; at zero or below, the text
        // switches to the end-of-exploration message.
        if (_info.status == 1)
        {
            var remainingTime = _detail.end_ts - nowTs;
            if (remainingTime>0)
            {
                _remainingTimeText.text = Lang.Get("探索时间：{0}", GLobal.TimeFormat(remainingTime, false, true));
            }
            else
            {
                _remainingTimeText.text = Lang.Get("探索已结束");
            }
        }

        // Only status 0 has a disappearance countdown, measured from _info.end_ts against the
        // server time rather than nowTs; once it is clamped to 0, the page closes.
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


    /// <summary>
    /// Reloads the task from the store, because the server callbacks and the broadcast carry no
    /// data; only the ship slots, launch button and rate are redrawn.
    /// </summary>
    private void OnProbabilityChange()
    {
        _info = Singleton<BaseIntelligenceShipInfo>.Instance.GetTaskInfoById(_info.id);
        _detail = JsonMapper.ToObject<BIFleetExploreMission>(_info.detail);
        RefreshAssistShips();
        RefreshSlider();
    }


    /// <summary>
    /// The pool offered to ordinary slots holds every shipyard ship that is neither selected for
    /// this task nor exploring in another.
    /// </summary>
    private void RefreshAssistShips()
    {
        var selectShip = GetSelectShips(_detail.cur_dispatch_shipIds);
        var exploringShips = Singleton<BaseIntelligenceShipInfo>.Instance.GetExploringShips();
        var status         = _info.status;
        var allShips = new List<P_ShipInfo>();
        foreach (var ship in Singleton<ShipYardInfo>.Instance.AllShips)
        {
            if(!selectShip.Contains(ship.ship_id) && !exploringShips.Contains(ship.ship_id))
                allShips.Add(ship);
        }

        for (int i = 0; i < _selectShipItems.Length; i++)
        {
            // Slot 0 exists only while the mine is open and gets index 100 with the fourth
            // selected id. Slot i from 1 to 3 gets index i with selected id i-1, so
            // cur_dispatch_shipIds needs four entries when the mine is open and three otherwise.
            if (i == 0)
            {
                if (Singleton<StarMeetingInfo>.Instance.IsMineOpen())
                {
                    var slots = Singleton<ExploreShipsInfo>.Instance.MineSlots;
                    var allMiningShips = new List<P_ShipInfo>();
                    foreach (var mshipinfo in slots)
                    {
                        // A mine slot whose ship is already selected passes this test but fails
                        // the next one, so the list ends up with free mining ships that are
                        // neither selected nor exploring.
                        if (mshipinfo.status == ExploreShipState.Free ||
                            selectShip.Contains(mshipinfo.ship_id))
                        {
                            var root = Singleton<ShipYardInfo>.Instance.FindShip(mshipinfo.ship_id);
                            if (root != null && !selectShip.Contains(root.ship_id) && !exploringShips.Contains(root.ship_id))
                            {
                                allMiningShips.Add(root);
                            }
                        }
                    }
                    _selectShipItems[i].gameObject.SetActive(true);
                    _selectShipItems[i].Refresh(selectShip[3], i + 100, status, allMiningShips, SelectShip, UnloadShip);
                }
                else
                {
                    _selectShipItems[i].gameObject.SetActive(false);
                }
            }
            else
            {
                _selectShipItems[i].Refresh(selectShip[i - 1], i, status, allShips, SelectShip, UnloadShip);
            }
        }

        // Shown when any slot holds an id above zero; Refresh applies its own status check
        // afterwards.
        _launchButton.gameObject.SetActive(false);
        foreach (var id in selectShip)
        {
            if(id>0)
            {
                _launchButton.gameObject.SetActive(true);
                return;
            }
        }

    }


    /// <summary>
    /// Each comma-separated entry is index|shipId, and only the ship id is kept, in string order.
    /// For example, 1|0,2|35,3|0,100|12 gives 0, 35, 0, 12. A malformed entry throws.
    /// </summary>
    private List<int> GetSelectShips(string shipsString)
    {

        var ships = shipsString.Split(',');
        var selectShip = new List<int>(4);
        foreach (var ship in ships)
        {
            var data = ship.Split('|');
            if (int.Parse(data[0]) < 100)
            {
                selectShip.Add(int.Parse(data[1]));
            }
            else
            {
                selectShip.Add(int.Parse(data[1]));
            }
        }
        return selectShip;
    }


    /// <summary>
    /// Sends the chosen ship for the slot index; OnProbabilityChange redraws once the server
    /// answers.
    /// </summary>
    private void SelectShip(int currentIndex,int currentShipId)
    {
        Singleton<BaseIntelligenceShipInfo>.Instance.ExplorationMissionSelectShip(_info.id, currentIndex, currentShipId, OnProbabilityChange);

    }


    private void UnloadShip(int currentIndex,int currentShipId)
    {
        var parseTaskInfo = Singleton<BaseIntelligenceShipInfo>.Instance.GetTaskInfoById(_info.id);
        var parseD = JsonMapper.ToObject<BIFleetExploreMission>(parseTaskInfo.detail);
        //舰船收回
        var selectShipId = GetSelectShips(parseD.cur_dispatch_shipIds);
        // Maps the slot index to a position in the selected list: slot i uses i-1, and the mining
        // slot's 100 is clamped to the last entry, so with four entries it uses position 3.
        int tempIndex = currentIndex - 1;
        if (currentIndex >= selectShipId.Count)
        {
            tempIndex = selectShipId.Count-1;
        }
        // The ship list was read before the unload, so it still holds the removed ship's id. After
        // the server confirms, that ship is refreshed, and then the broadcast triggers
        // OnProbabilityChange.
        Singleton<BaseIntelligenceShipInfo>.Instance.ExplorationMissionUnloadingShip(_info.id, currentIndex,()=> {
            Singleton<ShipYardInfo>.Instance.RefreshSingleShipInfo(selectShipId[tempIndex].ToString(),()=> {
                EventCenter.Instance.FleetExploreRefreshShip.Broadcast();
            });
        });
    }


    /// <summary>
    /// Type 0 shows reward1 at the first box and any other value shows reward2 at the second, read
    /// from the latest task data rather than _detail.
    /// </summary>
    private void ShowRewards(int type)
    {
        var parseTaskInfo = Singleton<BaseIntelligenceShipInfo>.Instance.GetTaskInfoById(_info.id);
        var parseD = JsonMapper.ToObject<BIFleetExploreMission>(parseTaskInfo.detail);
        string result;
        if (type == 0)
        {
            result = parseD.reward1;
            DialogManager.Show<_D_ItemTip2>().OnShow(result, _box1.transform.position);
        }
        else
        {
            result = parseD.reward2;
            DialogManager.Show<_D_ItemTip2>().OnShow(result, _box2.transform.position);
        }
        
    }





}
