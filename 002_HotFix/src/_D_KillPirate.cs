/*
 * Drives a three-panel dialog for automatic pirate attacks: a setup panel with a level picker, a
 * running panel with a battle log, countdowns and summed losses and rewards, and a result panel
 * with the end reason and reward icons. OnShow hides all panels, asks KillPirateInfo.Instance to
 * refresh, then picks a panel from its status (0, 1 or 2). Button callbacks and server events
 * re-enter through the same refresh-then-Init path. InitMain1, InitMain2 (via InitBattleList) and
 * InitMain3 store the latest P_KillPirate in _info, which the per-second timer reads. endTime is
 * computed only while it is 0 or less and is reset to 0 by InitMain1 and InitMain3; SetModel keeps
 * a pirate model under each root, and OnClose destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/*****    脚本备注   *****/
//  讨伐海盗频道
/*****    脚本备注：具体逻辑看文档st006   *****/
public class _D_KillPirate : Dialog
{
    /// <summary>
    /// Panel roots for setup (Main_01), running (Main_02) and result (Main_03); each Init method
    /// activates one and deactivates the other two.
    /// </summary>
    private GameObject _objMain1;
    private GameObject _objMain2;
    private GameObject _objMain3;

    private Text _txtLv;
    private Text _txtS;
    private Button _btnDe;
    private Button _btnAdd;
    private Button _btnStartKill;
    private Button _btnSetFleet;

    private Text _txtTime;
    private Text _txtCount;
    private ListView _listView;
    private Button _btnStop;
    private Text _txtTotal;
    private Text _txtNextTime;

    private Slider _sliderTime;
    /// <summary>
    /// Seven summed-reward slots on the running panel, filled by SetTotalInfo; the three arrays
    /// share one index per slot.
    /// </summary>
    private Image[] _imgIconsTotal;
    private Text[] _txtCountsTotal;
    private GameObject[] _objImgNullsTotal;

    private Button _btnClose;
    private Button _btnGet;

    private Text _txtSub;
    private Text _txtAtkCount;
    private Text _txtErr;
    /// <summary>
    /// Eight reward slots on the result panel; InitMain3 indexes all four arrays with the same slot
    /// number.
    /// </summary>
    private Image[] _imgIcons;
    private Image[] _imgQuas;
    private Text[] _txtCounts;
    private Text _txtClose;
    private GameObject[] _objImgNulls;

    /// <summary>
    /// Parents for the pirate model: _root on the setup panel, _root2 on the result panel; SetModel
    /// treats child 0 as the current model.
    /// </summary>
    private Transform _root;
    private Transform _root2;

    /// <summary>
    /// Level chosen in the setup panel, kept within _minPirateLv.._maxPirateLv by the buttons and
    /// by the clamp in InitMain1.
    /// </summary>
    private int _culSelectedLv;
    private int _defaultPirateLv;
    private int _minPirateLv;
    private int _maxPirateLv;
    /// <summary>
    /// Daily auto-attack allowance from the VIP config for the player's shop level, set in OnShow
    /// before any panel is built.
    /// </summary>
    private int _canKillCount;

    /// <summary>
    /// Server timestamp at which the running session is expected to end; 0 means not yet computed,
    /// see InitBattleList.
    /// </summary>
    private long endTime;
    private P_KillPirate _info;

    /// <summary>
    /// Scene paths are 1-based (Icon1..Icon7, Icon1..Icon8) while the arrays are 0-based, so slot i
    /// maps to Icon(i+1).
    /// </summary>
    protected override void InitRef()
    {
        _objMain1 = transform.Find("Main_01").gameObject;
        _objMain2 = transform.Find("Main_02").gameObject;
        _objMain3 = transform.Find("Main_03").gameObject;

        _root = transform.Find("Main_01/Image/Root");
        _txtLv = transform.Find<JDText>("Main_01/Input/TextLv");
        _txtS = transform.Find<JDText>("Main_01/TextSub");
        _btnDe = transform.Find<Button>("Main_01/Input/ButtonDe");
        _btnAdd = transform.Find<Button>("Main_01/Input/ButtonAdd");
        _btnStartKill = transform.Find<Button>("Main_01/Button");
        _btnSetFleet = transform.Find<Button>("Main_01/BtnChangeFleet");

        _txtTime = transform.Find<JDText>("Main_02/TextTime");
        _txtCount = transform.Find<JDText>("Main_02/TextCount");
        var tmpTran2 = transform.Find("Main_02/Scroll View");
        // The list view creates _KillPirateItem rows, one per battle entry, in AddToBattleList.
        _listView = ListView.Create<_KillPirateItem>(tmpTran2);
        _btnStop = transform.Find<Button>("Main_02/Button");
        _txtTotal = transform.Find<Text>("Main_02/All/TextTotal");
        _txtNextTime = transform.Find<JDText>("Main_02/TextNext");
        _sliderTime = transform.Find<Slider>("Main_02/Slider");
        _btnClose = transform.Find<Button>("Main_02/CloseBtn");

        _imgIconsTotal = new Image[7];
        for (int i = 0; i < _imgIconsTotal.Length; i++)
        {
            _imgIconsTotal[i] = transform.Find<Image>("Main_02/All/Icon" + (i + 1) + "/ImageIcon");
        }

        _txtCountsTotal = new Text[7];
        for (int i = 0; i < _txtCountsTotal.Length; i++)
        {
            _txtCountsTotal[i] = transform.Find<JDText>("Main_02/All/Icon" + (i + 1) + "/Text");
        }

        _objImgNullsTotal = new GameObject[7];
        for (int i = 0; i < _objImgNullsTotal.Length; i++)
        {
            _objImgNullsTotal[i] = transform.Find("Main_02/All/Icon" + (i + 1) + "/ImageNull").gameObject;
        }

        _root2 = transform.Find("Main_03/Image/Root");
        _txtSub = transform.Find<Text>("Main_03/TextSub");
        _txtAtkCount = transform.Find<JDText>("Main_03/TextCount");
        _txtErr = transform.Find<JDText>("Main_03/TextErr");
        _txtClose = transform.Find<JDText>("Main_03/Button/Text");

        _imgIcons = new Image[8];
        for (int i = 0; i < _imgIcons.Length; i++)
        {
            _imgIcons[i] = transform.Find<Image>("Main_03/Icon/Icon" + (i + 1) + "/Image");
        }

        _imgQuas = new Image[8];
        for (int i = 0; i < _imgQuas.Length; i++)
        {
            _imgQuas[i] = transform.Find<Image>("Main_03/Icon/Icon" + (i + 1) + "/ImageIcon");
        }

        _txtCounts = new Text[8];
        for (int i = 0; i < _txtCounts.Length; i++)
        {
            _txtCounts[i] = transform.Find<JDText>("Main_03/Icon/Icon" + (i + 1) + "/TextCount");
        }

        _objImgNulls = new GameObject[8];
        for (int i = 0; i < _objImgNulls.Length; i++)
        {
            _objImgNulls[i] = transform.Find("Main_03/Icon/Icon" + (i + 1) + "/ImageNull").gameObject;
        }

        _btnGet = transform.Find<Button>("Main_03/Button");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // The selection starts at 0; InitMain1 later overwrites it from PlayerPrefs and clamps it
        // to the planet's range.
        _culSelectedLv = 0;
        _maxPirateLv = WorldUtils.Inst.GetWinPritateMaxLv();
        // Decrement and increment stop at the range bounds, then refresh the label and update the
        // model under _root, which SetModel only swaps when the prefab changes.
        _btnDe.onClick.AddListener(() =>
        {
            if (_culSelectedLv <= _minPirateLv)
                return;
            _culSelectedLv--;
            _txtLv.text = Lang.Get("Lv.") + _culSelectedLv;
            SetModel(_culSelectedLv, _root);
        });
        _btnAdd.onClick.AddListener(() =>
        {
            if (_culSelectedLv >= _maxPirateLv)
                return;
            _culSelectedLv++;
            _txtLv.text = Lang.Get("Lv.") + _culSelectedLv;
            SetModel(_culSelectedLv, _root);
        });
        _btnStartKill.onClick.AddListener(() =>
        {
            // After StartAttack's callback, the info is refreshed and the running panel is shown
            // directly rather than through OnShow.
            KillPirateInfo.Instance.StartAttack(_culSelectedLv, () => { KillPirateInfo.Instance.Refresh(InitMain2); });
        });
        _btnSetFleet.onClick.AddListener(() => { DialogManager.Show<_D_SetPirateFleet>().OnShow(FleetOrderType.Pirate); });
        _btnGet.onClick.AddListener(() =>
        {
            // Claiming rewards refreshes the info and then closes the dialog.
            KillPirateInfo.Instance.GetAutoAtkPirateReward(() => { KillPirateInfo.Instance.Refresh(Close); });
        });
        // Stop only calls EndAutoAtkPirate; this handler switches no panel itself.
        _btnStop.onClick.AddListener(() => { KillPirateInfo.Instance.EndAutoAtkPirate(); });
        _btnClose.onClick.AddListener(Close);

        // A push with id 2086 refreshes the info and switches to the result panel; other push ids
        // are ignored here.
        EventCenter.Instance.Push.AddListener((id, data) =>
        {
            if (id == 2086)
                KillPirateInfo.Instance.Refresh(InitMain3);
        });

        // Battle updates rebuild the log, but AddToBattleList does nothing unless
        // KillPirateInfo.Instance.needRefresh is set.
        EventCenter.Instance.AutoKillPirateRefresh.AddListener(AddToBattleList);
        // Runs every second; nothing happens until an Init method has set _info.
        TimeManager.Instance.TimePassSecond += ts =>
        {
            if (_info == null)
                return;
            int count = KillPirateInfo.Instance.GetTodayKillCount();
            // Countdown texts update only while today's count has not exceeded _canKillCount and
            // the next attack time has not passed; e.g. 30 until the next attack gives a slider
            // value of 0.5. Otherwise only the next-attack text changes, to the waiting message.
            if (_canKillCount - count >= 0 && _info.next_attack_ts - TimeManager.ServerTimestamp >= 0)
            {
                _txtTime.text = Lang.Get("剩余挂机时间：") + GLobal.TimeFormat(endTime - TimeManager.ServerTimestamp);
                _txtNextTime.text = Lang.Get("下一次自动讨伐海盗") + " " +
                                    GLobal.TimeFormat(_info.next_attack_ts - TimeManager.ServerTimestamp);
                _sliderTime.value = (_info.next_attack_ts - TimeManager.ServerTimestamp) / 60.0f;
            }
            else
            {
                _txtNextTime.text = Lang.Get("请等待");
            }
        };
        // Moving the planet changes the player's area, which decides the level range, so the
        // dialog is rebuilt through OnShow.
        EventCenter.Instance.MovePlanet.AddListener((pos1, pos2) => OnShow());
    }

    public void OnShow()
    {
        // All panels stay hidden until the refresh callback picks one, so no outdated panel shows
        // while waiting.
        _objMain1.SetActive(false);
        _objMain2.SetActive(false);
        _objMain3.SetActive(false);
        KillPirateInfo.Instance.Refresh(() =>
        {
            int status = KillPirateInfo.Instance.GetStatus();
            // Setting needRefresh for status 1 lets the first AddToBattleList call through its
            // guard.
            if (status == 1)
                KillPirateInfo.Instance.needRefresh = true;
            _canKillCount = Cfg.Vip.GetAutoKillPirateCount(VipShopInfo.Instance.GetShopInfo().shop_level);
            switch (status)
            {
                case 0:
                    InitMain1();
                    break;
                case 1:
                    InitMain2();
                    break;
                case 2:
                    InitMain3();
                    break;
            }
        });
    }


    /// <summary>
    /// Title colors for the result panel: green when termination is 0, orange otherwise.
    /// </summary>
    private Color _goodEnd = Color.green;
    private Color _badEnd = new Color(1.0f, 0.6f, 0.0f);

    public void InitMain1()
    {
        _objMain1.SetActive(true);
        _objMain2.SetActive(false);
        _objMain3.SetActive(false);

        // Resetting endTime makes the next running session compute its own end time.
        endTime = 0;
        _info = KillPirateInfo.Instance.GetInfo();

        int planetLv = WorldConfig.GetAreaLevel(WorldPosition.GetPlayerAreaIndex());
        // Used as the {0} argument of the outer format string below.
        string countTxt = string.Format(Lang.Get("今日已挂机海盗次数：{0}/{1}"), _info.today_auto_kill_count, _canKillCount);
        _txtS.text = string.Format(
            "<Color=#ffcc00ff>" + Lang.Get("海盗挂机时长 {0}", "60:00") + "</Color>" + "\n<Color=#00ff33ff>{0}</Color>\n" +
            Lang.Get("下列情况发生时，挂机自动终止：\n") + Lang.Get("达到每日攻打海盗上限；\n") + Lang.Get("累计三次攻打海盗失败；\n") +
            Lang.Get("能源不足；\n") + Lang.Get("兵营兵力不足"), countTxt);
        _maxPirateLv = WorldUtils.Inst.GetWinPritateMaxLv();
        // Planet level picks the allowed pirate range, capped by the highest level WorldUtils
        // reports; e.g. planetLv 2 with a cap of 17 gives 13..17. For any other planet level,
        // _minPirateLv keeps its previous value and the cap alone is the maximum.
        switch (planetLv)
        {
            case 0:
                _minPirateLv = 1;
                _maxPirateLv = Mathf.Min(10, _maxPirateLv);
                break;
            case 1:
                _minPirateLv = 1;
                _maxPirateLv = Mathf.Min(15, _maxPirateLv);
                break;
            case 2:
                _minPirateLv = 13;
                _maxPirateLv = Mathf.Min(20, _maxPirateLv);
                break;
        }
        // The last level is read per user from PlayerPrefs, defaulting to the minimum; e.g. a
        // stored 25 in the 13..17 range is clamped to 17 below.
        _defaultPirateLv = PlayerPrefs.GetInt(User.Uid + "KillPirate", _minPirateLv);
        _culSelectedLv = _defaultPirateLv;
        // When min exceeds max (e.g. 13..10) all three buttons are disabled, no model is set, and
        // the label shows the not-found text.
        bool n = _minPirateLv <= _maxPirateLv;
        _btnDe.interactable = n;
        _btnAdd.interactable = n;
        _btnStartKill.interactable = n;
        if (n)
        {
            _culSelectedLv = Mathf.Clamp(_culSelectedLv, _minPirateLv, _maxPirateLv);
            SetModel(_culSelectedLv, _root);
        }
        _txtLv.text = n ? _txtLv.text = Lang.Get("Lv.") + _culSelectedLv : Lang.Get("未找到合适的海盗");
    }

    public void InitMain2()
    {
        _objMain1.SetActive(false);
        _objMain2.SetActive(true);
        _objMain3.SetActive(false);
        // All running-panel content (log, counts, timers, totals) is filled by InitBattleList.
        InitBattleList();
    }

    public void InitMain3()
    {
        _objMain1.SetActive(false);
        _objMain2.SetActive(false);
        _objMain3.SetActive(true);

        endTime = 0;
        _info = KillPirateInfo.Instance.GetInfo();
        // The result model uses _root2, so it does not replace the setup panel's model.
        SetModel(_info.pirate_lv, _root2);
        _txtSub.text = _info.termination == 0
            ? string.Format(Lang.Get("Lv.{0}海盗挂机完成"), _info.pirate_lv)
            : string.Format(Lang.Get("Lv.{0}海盗挂机终止"), _info.pirate_lv);
        _txtSub.color = _info.termination == 0 ? _goodEnd : _badEnd;
        _txtAtkCount.text = string.Format(Lang.Get("共攻打海盗{0}次"), _info.attack_count);
        // termination also selects the end-reason line; 0 gives an empty one.
        _txtErr.text = GetErrText(_info.termination);
        _txtClose.text = Lang.Get("领取物资");
        // The button starts with the claim text and sprite; an empty total_reward switches both to
        // the close variant.
        _btnGet.gameObject.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_31");
        if (string.IsNullOrEmpty(_info.total_reward))
        {
            _txtClose.text = Lang.Get("关闭_[窗口]_");
            _btnGet.gameObject.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_37");
            for (int i = 0; i < 8; i++)
            {
                _imgIcons[i].gameObject.SetActive(false);
                _imgQuas[i].gameObject.SetActive(false);
                _objImgNulls[i].SetActive(true);
                _txtCounts[i].text = "";
            }
        }
        else
        {
            // total_reward is a comma list of id|count pairs; e.g. "5|10,7|3" fills slots 0 and 1
            // with counts 10 and 3 and empties slots 2 to 7.
            string[] itemInfos = _info.total_reward.Split(',');
            if (itemInfos.Length > 0)
            {
                for (int i = 0; i < itemInfos.Length; i++)
                {
                    int id = int.Parse(itemInfos[i].Split('|')[0]);
                    string count = itemInfos[i].Split('|')[1];
                    _imgIcons[i].gameObject.SetActive(true);
                    _imgQuas[i].gameObject.SetActive(true);
                    _objImgNulls[i].SetActive(false);
                    _imgIcons[i].sprite = Cfg.Item.GetItemIcon(id);
                    _imgQuas[i].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(id));
                    _txtCounts[i].text = "x" + GLobal.NumFormat(int.Parse(count));
                }
                // Slots after the last reward are reset so icons from an earlier result do not
                // remain.
                for (int i = itemInfos.Length; i < 8; i++)
                {
                    _imgIcons[i].gameObject.SetActive(false);
                    _imgQuas[i].gameObject.SetActive(false);
                    _objImgNulls[i].SetActive(true);
                    _txtCounts[i].text = "";
                }
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    _imgIcons[i].gameObject.SetActive(false);
                    _imgQuas[i].gameObject.SetActive(false);
                    _objImgNulls[i].SetActive(true);
                    _txtCounts[i].text = "";
                }
            }
        }
    }

    public void InitBattleList()
    {
        // _info is refreshed first because the counts and timers below read it.
        _info = KillPirateInfo.Instance.GetInfo();
        // With entries the list is rebuilt (subject to needRefresh); with none it is cleared.
        if (KillPirateInfo.Instance.GetBattleInfo().Count > 0)
            AddToBattleList();
        else
            _listView.Clear();
        _txtCount.text = string.Format(Lang.Get("今日已挂机海盗次数：{0}/{1}"), _info.today_auto_kill_count, _canKillCount);
        _txtNextTime.text = Lang.Get("下一次自动讨伐海盗") + " " +
                            GLobal.TimeFormat(_info.next_attack_ts - TimeManager.ServerTimestamp);
        _sliderTime.value = (_info.next_attack_ts - TimeManager.ServerTimestamp) / 60.0f;
        // Runs left are min(allowance − today's count + logged battles, 60) − logged battles − 1,
        // each 60 apart after the next attack. E.g. allowance 50, today 10, 2 logged: min(42, 60)
        // − 2 − 1 = 39, so endTime = next_attack_ts + 2340.
        if (endTime <= 0)
        {
            var count = KillPirateInfo.Instance.GetBattleInfo().Count;
            endTime = _info.next_attack_ts +
                      (Mathf.Min(_canKillCount - _info.today_auto_kill_count + count, 60) - count - 1) * 60;
        }
        _txtTime.text = Lang.Get("剩余挂机时间：") + GLobal.TimeFormat(endTime - TimeManager.ServerTimestamp);
        SetTotalInfo();
    }

    public void AddToBattleList()
    {
        if (!KillPirateInfo.Instance.needRefresh)
            return;
        // The list is cleared and fully rebuilt each time, never appended to.
        _listView.Clear();
        List<P_KillPirateBattleInfo> battleInfos = KillPirateInfo.Instance.GetBattleInfo();
        _txtCount.text = string.Format(Lang.Get("今日已挂机海盗次数：{0}/{1}"), _info.today_auto_kill_count, _canKillCount);
        for (int i = 0; i < battleInfos.Count; i++)
        {
            _listView.AddItem<_KillPirateItem>().OnShow(battleInfos[i]);
        }

        SetTotalInfo();
        // Clearing the flag makes later update events return early until KillPirateInfo sets it
        // again.
        KillPirateInfo.Instance.needRefresh = false;
        // 0 is the bottom of a vertical ScrollRect, so the newest entries are in view.
        _listView.ScrollRect.verticalNormalizedPosition = 0;
        
        StartCoroutine(JumpToBottomNextFrame());
    }
    
    IEnumerator JumpToBottomNextFrame() 
    {
        yield return null;// skip a frame which waiting for list adjustment
        _listView.ScrollRect.DOVerticalNormalizedPos(0, 0.1f, false);
    }

    /// <summary>
    /// Sums lost soldiers and energy over all logged battles and merges rewards by item id; e.g.
    /// rewards "3|5" and "3|2,4|1" give item 3 x7 and item 4 x1.
    /// </summary>
    public void SetTotalInfo()
    {
        int totalTroops = 0;
        int totalEnergy = 0;
        var infoList = KillPirateInfo.Instance.GetBattleInfo();
        var dic = new Dictionary<int, int>();
        if (infoList.Count > 0)
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                var battleInfo = infoList[i];
                totalTroops += battleInfo.lost_soldiers;
                totalEnergy += battleInfo.lost_energy;
                string[] tmpItem = battleInfo.reward.Split(',');
                for (int j = 0; j < tmpItem.Length; j++)
                {
                    // An empty entry, as produced by splitting an empty reward string, ends
                    // parsing for that battle.
                    if (string.IsNullOrEmpty(tmpItem[j]))
                        break;
                    int itemId = int.Parse(tmpItem[j].Split('|')[0]);
                    int itemCount = int.Parse(tmpItem[j].Split('|')[1]);
                    if (dic.ContainsKey(itemId))
                        dic[itemId] += itemCount;
                    else
                        dic.Add(itemId, itemCount);
                }
            }
        }

        _txtTotal.text = "[" + Lang.Get("累计获得") + "] " + Lang.Get("总损失兵力：") + GLobal.NumFormat(totalTroops) + " " +
                         Lang.Get("总消耗能源：") + GLobal.NumFormat(totalEnergy);
        // Slots from dic.Count to 6 are emptied first; the loop below fills slots from 0 in
        // dictionary enumeration order and stops after 7 items.
        for (int i = dic.Count; i < 7; i++)
        {
            _imgIconsTotal[i].gameObject.SetActive(false);
            _objImgNullsTotal[i].SetActive(true);
            _txtCountsTotal[i].text = "";
        }

        int index = 0;
        foreach (var kv in dic)
        {
            if (index >= _imgIconsTotal.Length)
                break;
            _imgIconsTotal[index].gameObject.SetActive(true);
            _objImgNullsTotal[index].SetActive(false);
            _txtCountsTotal[index].text = "x" + GLobal.NumFormat(kv.Value);
            _imgIconsTotal[index].sprite = Cfg.Item.GetItemIcon(kv.Key);
            index++;
        }
    }


    /// <summary>
    /// Unity names instances prefab name plus "(Clone)", so prefixing "Planets/" lets the
    /// comparison with GetPirateName(lv) + "(Clone)" detect that the needed model is already shown
    /// and skip reloading.
    /// </summary>
    public void SetModel(int lv, Transform tran)
    {
        if (tran.childCount > 0)
        {
            var existedModelName = "Planets/" + tran.GetChild(0).name;
            var refreshModelName = GetPirateName(lv) + "(Clone)";
            if (string.Equals(existedModelName, refreshModelName))
            {
                return;
            }
            // Otherwise the old model is destroyed and the new one is set up as in the empty-root
            // branch: scale 12, tilted -45 degrees on X, layer 12 on all children.
            JDBehaviour.Destroy(tran.GetChild(0).gameObject);
            var model = Instantiate(JDResources.Load<GameObject>(GetPirateName(lv)));
            model.transform.SetParent(tran, false);
            model.AddComponent<EffectOrderUtil>();
            model.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.RendererAndSkinMeshRenderer;
            model.transform.localScale = Vector3.one * 12;
            model.transform.localRotation = Quaternion.Euler(-45, 0, 0);
            model.SetLayerToChildren(12);
            model.SetActive(true);
        }
        else
        {
            var model = Instantiate(JDResources.Load<GameObject>(GetPirateName(lv)));
            model.transform.SetParent(tran, false);
            model.AddComponent<EffectOrderUtil>();
            model.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.RendererAndSkinMeshRenderer;
            model.transform.localScale = Vector3.one * 12;
            model.transform.localRotation = Quaternion.Euler(-45, 0, 0);
            model.SetLayerToChildren(12);
            model.SetActive(true);
        }
    }


    /// <summary>
    /// Four levels per prefab: lv 0–3 → 01, 4–7 → 02, 8–11 → 03, 12–15 → 04; 16 and above fall to
    /// the default, e.g. lv 20 → 5 → 01.
    /// </summary>
    private string GetPirateName(int lv)
    {
        string pirateName;
        switch (Mathf.FloorToInt(lv / 4f))
        {
            case 1:
                pirateName = "PFB_world_pirates_02";
                break;
            case 2:
                pirateName = "PFB_world_pirates_03";
                break;
            case 3:
                pirateName = "PFB_world_pirates_04";
                break;
            default:
                pirateName = "PFB_world_pirates_01";
                break;
        }

        return "Planets/" + pirateName;
    }

    /// <summary>
    /// Destroying both models means the next SetModel on either root instantiates a fresh one.
    /// </summary>
    protected override void OnClose()
    {
        if (_root.childCount > 0)
        {
            JDBehaviour.Destroy(_root.GetChild(0).gameObject);
        }

        if (_root2.childCount > 0)
        {
            JDBehaviour.Destroy(_root2.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Maps the termination code to a reason line; 0, the case that shows the finish title, gives
    /// an empty string, and unlisted codes get a generic text.
    /// </summary>
    private string GetErrText(int index)
    {
        string s;
        switch (index)
        {
            case 0:
                s = "";
                break;
            case 1:
                s = Lang.Get("累计攻打海盗失败达到3次");
                break;
            case 2:
                s = Lang.Get("指挥官终止了挂机");
                break;
            case 3:
                s = Lang.Get("指挥官离线，挂机终止");
                break;
            case 4:
                s = Lang.Get("指挥官被攻击，挂机终止");
                break;
            case 5:
                s = Lang.Get("达到VIP每日可挂机海盗次数上限");
                break;
            case 6:
                s = Lang.Get("兵力不足，挂机终止");
                break;
            case 7:
                s = Lang.Get("能源告罄，挂机终止");
                break;
            case 8:
                s = Lang.Get("达到VIP自动攻打海盗数目的上限");
                break;
            default:
                s = Lang.Get("未知原因终止");
                break;
        }

        return s;
    }
}
