//自动讨伐海盗
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Runs a three-panel view for automatic pirate attacks inside the world compass dialog. The first
/// panel picks a pirate level, the second lists the battles of a running session with countdowns,
/// and the third shows how the session ended and what it earned. Refresh hides all three panels and
/// asks KillPirateInfo to reload. Then, only while the dialog's tab is 2, it shows the panel that
/// matches status 0, 1 or 2. Button handlers, a server push listener, a refresh event and a
/// per-second timer, all registered in Awake, call back into the same Init methods. They share
/// _info, _canKillCount and endTime, so those must be filled by a Refresh before the timer can show
/// anything.
/// </summary>
public class _Compass_AutoKillPirate : JDBehaviour
{
    private GameObject _objMain1;
    private GameObject _objMain2;
    private GameObject _objMain3;

    private Text _txtLv;
    private Text _txtS;
    private Button _btnDe;
    private Button _btnAdd;
    private Button _btnStartKill;
    private Button _btnSetFleet;
    private _PlnItemMod _itemMod;
    private Button _btnHelpTips;
    private Text _txtTime;
    private Text _txtCount;
    private ListView _listView;
    private Button _btnStop;
    private Text _txtTotal;
    private Text _txtNextTime;
    private Slider _sliderTime;
    private ListView _rewardList1;
    private Button _btnGet;
    private Text _txtSub;
    private Text _txtAtkCount;
    private Text _txtErr;
    private Text _txtClose;
    private ListView _rewardList;
    private Transform _root;
    private Transform _root2;
    private int _culSelectedLv;
    private int _defaultPirateLv;
    private int _minPirateLv;
    private int _maxPirateLv;
    private int _canKillCount;
    /// <summary>
    /// Server timestamp at which the running session is expected to end. A value of 0 means it is
    /// not computed yet. InitBattleList computes it only while it is 0 or less, and InitMain1 and
    /// InitMain3 reset it to 0.
    /// </summary>
    long endTime;
    Color _goodEnd = Color.green;
    Color _badEnd = new Color(1f, 0.6f, 0);
    /// <summary>
    /// Combined rewards of all battles in the session, rebuilt on every SetTotalInfo call through
    /// AddToCount. Each entry holds an item id, a count and a rate that counts repeats.
    /// </summary>
    List<P_Item2> _rewards = new List<P_Item2>();

    /// <summary>
    /// Set by Refresh. Until then AddToBattleList ignores refresh events.
    /// </summary>
    bool _hasInit = false;
    P_KillPirate _info;
    /// <summary>
    /// Looked up lazily in Refresh, which reads its SetTab. The collect button closes it after the
    /// rewards are taken.
    /// </summary>
    _D_Top_WorldCompass _dialog;

    public override void Awake()
    {
        // The three Inf_02 objects are the setup, running and result panels. The InitMain methods
        // switch them so that exactly one is active.
        _objMain1 = transform.Find("Main_01/02/Inf_02").gameObject;
        _objMain2 = transform.Find("Main_01/02/Inf_02_01").gameObject;
        _objMain3 = transform.Find("Main_01/02/Inf_02_02").gameObject;
        _root = transform.Find("Main_01/02/Inf_02/Image/Root");
        _txtLv = transform.Find<JDText>("Main_01/02/Inf_02/Input/TextLv");
        _txtS = transform.Find<JDText>("Main_01/02/Inf_02/TextSub");
        _btnDe = transform.Find<Button>("Main_01/02/Inf_02/Input/ButtonDe");
        _btnAdd = transform.Find<Button>("Main_01/02/Inf_02/Input/ButtonAdd");
        _btnStartKill = transform.Find<Button>("Main_01/02/Inf_02/Button");
        _btnSetFleet = transform.Find<Button>("Main_01/02/Inf_02/BtnChangeFleet");
        _btnHelpTips = transform.Find<Button>("Main_01/02/Inf_02/BtnHelpTips");
        _txtTime = transform.Find<JDText>("Main_01/02/Inf_02_01/BottomInf/TextTime");
        _txtCount = transform.Find<JDText>("Main_01/02/Inf_02_01/BottomInf/TextCount");
        var b = transform.Find("Main_01/02/Inf_02_01/Scroll View");
        _listView = ListView.Create<_KillPirateItem>(b);
        _btnStop = transform.Find<Button>("Main_01/02/Inf_02_01/CloseBtn");
        _txtTotal = transform.Find<Text>("Main_01/02/Inf_02_01/All/TextTotal");
        _txtNextTime = transform.Find<JDText>("Main_01/02/Inf_02_01/TopInf/TextNext");
        _sliderTime = transform.Find<Slider>("Main_01/02/Inf_02_01/TopInf/Slider");
        _rewardList1 = ListView.Create<AutoKillRewardItem1>(transform.Find("Main_01/02/Inf_02_01/All/Scroll View"));

        _root2 = transform.Find("Main_01/02/Inf_02_02/Image/Root");
        _txtSub = transform.Find<Text>("Main_01/02/Inf_02_02/TextSub");
        _txtAtkCount = transform.Find<JDText>("Main_01/02/Inf_02_02/TextCount");
        _txtErr = transform.Find<JDText>("Main_01/02/Inf_02_02/TextErr");
        _txtClose = transform.Find<JDText>("Main_01/02/Inf_02_02/Button/Text");
        _rewardList = ListView.Create<AutoKillRewardItem>(transform.Find("Main_01/02/Inf_02_02/Scroll View"));
        _btnGet = transform.Find<Button>("Main_01/02/Inf_02_02/Button");

        _itemMod = transform.Find<GameObject>("Main_01/02/Inf_02/Icon/_itemMod").AddBehaviour<_PlnItemMod>();
        _itemMod.Init(5);

        _culSelectedLv = 0;
        // Provisional upper bound only; InitMain1 narrows it further with the area's pirate level
        // map.
        _maxPirateLv = WorldUtils.Inst.GetWinPritateMaxLv();
        // Lowers the selected level, but not below _minPirateLv, then updates the label, requests
        // the drop preview for that level and swaps the model. The drop callback skips the preview
        // update when the panel's game object compares equal to null.
        _btnDe.onClick.AddListener(() =>
        {
            if (_culSelectedLv <= _minPirateLv)
            {
                return;
            }
            _culSelectedLv--;
            _txtLv.text = Lang.Get("Lv.") + _culSelectedLv.ToString();
            WorldNetwork.Inst.GetDrop((int)PlanetType.Pirate, _culSelectedLv, (reward) =>
            {
                if (gameObject == null)
                {
                    return;
                }
                _itemMod.ShowProduction(reward);
            });
            SetModel(_culSelectedLv, _root);
        });

        // Mirror of the decrement button: raises the level up to _maxPirateLv and refreshes the
        // label, drop preview and model the same way.
        _btnAdd.onClick.AddListener(() =>
        {
            if (_culSelectedLv >= _maxPirateLv)
            {
                return;
            }
            _culSelectedLv++;
            _txtLv.text = Lang.Get("Lv.") + _culSelectedLv.ToString();
            WorldNetwork.Inst.GetDrop((int)PlanetType.Pirate, _culSelectedLv, (reward) =>
            {
                if (gameObject == null)
                {
                    return;
                }
                _itemMod.ShowProduction(reward);
            });
            SetModel(_culSelectedLv, _root);
        });

        // Starts attacks at the selected level. When StartAttack calls back, the data is reloaded
        // first so that InitMain2 builds the running panel from fresh info.
        _btnStartKill.onClick.AddListener(() =>
        {
            Singleton<KillPirateInfo>.Instance.StartAttack(_culSelectedLv, () =>
            {
                Singleton<KillPirateInfo>.Instance.Refresh(InitMain2);
            });
        });

        _btnSetFleet.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SetPirateFleet>().OnShow(FleetOrderType.Pirate);
        });

        // Collects the session's rewards and reloads the data. It then closes the whole compass
        // dialog instead of returning to the setup panel.
        _btnGet.onClick.AddListener(() =>
        {
            Singleton<KillPirateInfo>.Instance.GetAutoAtkPirateReward(() =>
            {
                Singleton<KillPirateInfo>.Instance.Refresh(() =>
                {
                    _dialog.Close();
                });
            });
        });

        // Only sends the end request; this handler itself switches no panel.
        _btnStop.onClick.AddListener(() =>
        {
            Singleton<KillPirateInfo>.Instance.EndAutoAtkPirate();
        });

        _btnHelpTips.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.AutoKillPirate, _btnHelpTips.transform.position, Direction.RightDown, 323f);
        });

        // A push with the auto-attack result code reloads the data and shows the result panel,
        // without checking which tab is active.
        EventCenter.Instance.Push.AddListener((id, data) =>
        {
            if (id == OpcodePush.AUTO_KILL_PRIATE_RESULT)
            {
                Singleton<KillPirateInfo>.Instance.Refresh(InitMain3);
            }
        });

        EventCenter.Instance.AutoKillPirateRefresh.AddListener(AddToBattleList);
        // Runs every second once _info is set. While today's kill count is still within
        // _canKillCount and the next attack time is not yet past, it updates both countdowns.
        // Otherwise the next-attack line shows a wait message. The slider is the seconds left
        // divided by 60, so 30 seconds left gives 0.5.
        TimeManager.Instance.TimePassSecond += (ts) =>
        {
            if (_info == null)
            {
                return;
            }
            int count = Singleton<KillPirateInfo>.Instance.GetTodayKillCount();
            if (_canKillCount - count >= 0 && _info.next_attack_ts - TimeManager.ServerTimestamp >= 0)
            {
                _txtTime.text = Lang.Get("剩余挂机时间：") + GLobal.TimeFormat(endTime - TimeManager.ServerTimestamp);
                _txtNextTime.text = Lang.Get("下一次自动讨伐海盗") + " " + GLobal.TimeFormat(_info.next_attack_ts - TimeManager.ServerTimestamp);
                _sliderTime.value = (_info.next_attack_ts - TimeManager.ServerTimestamp) * 1f / (60);
            }
            else
            {
                _txtNextTime.text = Lang.Get("请等待");
            }
        };

        // Moving the planet reloads everything, because the selectable level range in InitMain1
        // depends on the player's area.
        EventCenter.Instance.MovePlanet.AddListener((pos1, pos2) =>
        {
            Refresh();
        });
    }

    public void Refresh()
    {
        // Fetched once and kept, so later Refresh calls and the collect handler reuse the same
        // dialog reference.
        if (_dialog == null)
        {
            _dialog = DialogManager.GetInstanceOfDialog<_D_Top_WorldCompass>();
        }
        _hasInit = true;
        // All panels are hidden before the asynchronous reload. If the tab is no longer 2 when the
        // data arrives, they stay hidden.
        _objMain1.SetActive(false);
        _objMain2.SetActive(false);
        _objMain3.SetActive(false);
        Singleton<KillPirateInfo>.Instance.Refresh(() =>
        {
            if (_dialog.SetTab != 2)
            {
                return;
            }
            int status = Singleton<KillPirateInfo>.Instance.GetStatus();
            if (status == 1)
            {
                // Status 1 means a session is running. needRefresh is set so that AddToBattleList
                // is allowed to rebuild the battle list.
                Singleton<KillPirateInfo>.Instance.needRefresh = true;
            }
            // The daily cap comes from the VIP config for the current VIP shop level. It has to be
            // set before any Init method shows it.
            _canKillCount = Cfg.Vip.GetAutoKillPirateCount(Singleton<VipShopInfo>.Instance.GetShopInfo().shop_level);
            if (status == 0)
            {
                InitMain1();
            }
            else if (status == 1)
            {
                InitMain2();
            }
            else if (status == 2)
            {
                InitMain3();
            }
        });
    }

    /// <summary>
    /// Setup panel. Computes the selectable level range, restores the last chosen level from the
    /// player flag "KillPirate" (defaulting to 1), and shows the model and drop preview.
    /// </summary>
    public void InitMain1()
    {
        _objMain1.SetActive(true);
        _objMain2.SetActive(false);
        _objMain3.SetActive(false);
        endTime = 0;
        _info = Singleton<KillPirateInfo>.Instance.GetInfo();
        int level = WorldConfig.GetAreaLevel(WorldPosition.GetPlayerAreaIndex());
        string str = string.Format(Lang.Get("今日已挂机海盗次数：{0}/{1}"), _info.today_auto_kill_count, _canKillCount);
        // The outer {0} is filled with the daily-count string str, which reads today's count out
        // of _canKillCount.
        _txtS.text = string.Format("<Color=#ffcc00ff>" + Lang.Get("海盗挂机时长 {0}", "60:00") + "</Color>\n<Color=#00ff33ff>{0}</Color>\n"
        + Lang.Get("下列情况发生时，挂机自动终止：\n")
        + Lang.Get("达到每日攻打海盗上限；\n")
        + Lang.Get("累计三次攻打海盗失败；\n")
        + Lang.Get("能源不足；\n")
        + Lang.Get("兵营兵力不足"), str);
        _maxPirateLv = WorldUtils.Inst.GetWinPritateMaxLv();
        // The highest level in the area's pirate level map caps the range together with the
        // win-based max. For example, map [3, 7, 5] with a win max of 6 gives levels 1 to 6.
        List<int> idxs = Cfg.Compass.GetPirateLvMap((int)PlanetType.Pirate, level);
        int maxLv = 0;
        for(int i = 0; i < idxs.Count; i++)
        {
            int lv = idxs[i];
            if (maxLv < lv)
            {
                maxLv = lv;
            }
        }
        _minPirateLv = 1;
        _maxPirateLv = Mathf.Min(maxLv, _maxPirateLv);
        _defaultPirateLv = Singleton<PlayerFlagsInfo>.Instance.GetFlagInt("KillPirate", _minPirateLv);
        _culSelectedLv = _defaultPirateLv;
        // An empty level map leaves maxLv at 0, so the range 1..0 is invalid. In that case all
        // three buttons are disabled and no model is loaded.
        bool isValid = _minPirateLv <= _maxPirateLv;
        _btnDe.interactable = isValid;
        _btnAdd.interactable = isValid;
        _btnStartKill.interactable = isValid;
        if (isValid)
        {
            // A saved level outside the range is pulled back into it; a saved 9 with a range of 1
            // to 6 becomes 6.
            _culSelectedLv = Mathf.Clamp(_culSelectedLv, _minPirateLv, _maxPirateLv);
            SetModel(_culSelectedLv, _root);
        }

        _txtLv.text = isValid ? (_txtLv.text = Lang.Get("Lv.") + _culSelectedLv.ToString()) : Lang.Get("未找到合适的海盗");
        if (isValid)
        {
            WorldNetwork.Inst.GetDrop((int)PlanetType.Pirate, _culSelectedLv, (reward) =>
            {
                if (gameObject == null)
                {
                    return;
                }
                _itemMod.ShowProduction(reward);
            });
        }
        else
        {
            // Without a valid level the drop preview is given null instead of a server request.
            _itemMod.ShowProduction(null);
        }
    }

    public void InitMain2()
    {
        _objMain1.SetActive(false);
        _objMain2.SetActive(true);
        _objMain3.SetActive(false);
        InitBattleList();
    }

    /// <summary>
    /// Result panel. Termination 0 means the session finished and is shown in green. Any other code
    /// means it was stopped early, shown in orange with the reason from GetErrText.
    /// </summary>
    public void InitMain3()
    {
        _objMain1.SetActive(false);
        _objMain2.SetActive(false);
        _objMain3.SetActive(true);
        endTime = 0;
        _info = Singleton<KillPirateInfo>.Instance.GetInfo();
        SetModel(_info.pirate_lv, _root2);
        _txtSub.text = _info.termination == 0 ? string.Format(Lang.Get("Lv.{0}海盗挂机完成"), _info.pirate_lv) : string.Format(Lang.Get("Lv.{0}海盗挂机终止"), _info.pirate_lv);
        _txtSub.color = _info.termination == 0 ? _goodEnd : _badEnd;
        _txtAtkCount.text = string.Format(Lang.Get("共攻打海盗{0}次"), _info.attack_count);
        _txtErr.text = GetErrText(_info.termination);
        _txtClose.text = Lang.Get("领取物资");
        // The button defaults to a green collect button. If there is no total reward, it is
        // relabelled as a red close button above eight empty slots.
        _btnGet.gameObject.GetComponent<Image>().color = _ColorConfig.ButtonGreen;
        _rewardList.Clear();
        if (string.IsNullOrEmpty(_info.total_reward))
        {
            _txtClose.text = Lang.Get("关闭");
            _btnGet.gameObject.GetComponent<Image>().color = _ColorConfig.ButtonRed;
            for (int i = 0; i < 8; i++)
            {
                _rewardList.AddItem<AutoKillRewardItem>().SetEmpty();
            }
            return;
        }
        var r = GlobalUtils.ParseItem4(_info.total_reward);
        // At least eight slots are always shown. Three rewards give three filled slots and five
        // empty ones; ten rewards give ten filled slots.
        int c = Mathf.Max(8, r.Length);
        for (int i = 0; i < c; i++)
        {
            if (i < r.Length)
            {
                _rewardList.AddItem<AutoKillRewardItem>().Refresh(r[i]);
            }
            else
            {
                _rewardList.AddItem<AutoKillRewardItem>().SetEmpty();
            }
        }
    }

    /// <summary>
    /// Running panel. Fills the battle list, the daily counter, the next-attack countdown and
    /// slider, the remaining-time estimate and the totals.
    /// </summary>
    public void InitBattleList()
    {
        _info = Singleton<KillPirateInfo>.Instance.GetInfo();
        if (Singleton<KillPirateInfo>.Instance.GetBattleInfo().Count > 0)
        {
            AddToBattleList();
        }
        else
        {
            _listView.Clear();
        }
        _txtCount.text = string.Format(Lang.Get("今日已挂机海盗次数：{0}/{1}"), _info.today_auto_kill_count, _canKillCount);
        _txtNextTime.text = Lang.Get("下一次自动讨伐海盗") + " " + GLobal.TimeFormat(_info.next_attack_ts - TimeManager.ServerTimestamp);
        _sliderTime.value = (_info.next_attack_ts - TimeManager.ServerTimestamp) * 1f / (60);
        if (endTime <= 0)
        {
            var count = Singleton<KillPirateInfo>.Instance.GetBattleInfo().Count;
            // Estimates the end of the session by treating attacks as 60 seconds apart and a
            // session as at most 60 attacks. With a cap of 50, 10 kills today and 2 battles
            // listed, min(42, 60) - 2 - 1 = 39, so endTime is next_attack_ts + 2340.
            endTime = _info.next_attack_ts + (Mathf.Min(_canKillCount - _info.today_auto_kill_count + count, (60)) - count - 1) * 60;
        }
        _txtTime.text = Lang.Get("剩余挂机时间：") + GLobal.TimeFormat(endTime - TimeManager.ServerTimestamp);
        SetTotalInfo();
    }

    /// <summary>
    /// Rebuilds the battle list only after Refresh has run and only while needRefresh is set.
    /// Clearing the flag at the end makes repeated events no-ops until it is set again.
    /// </summary>
    public void AddToBattleList()
    {
        if (!_hasInit)
            return;
        if (Singleton<KillPirateInfo>.Instance.needRefresh == false)
        {
            return;
        }
        _listView.Clear();
        var list = Singleton<KillPirateInfo>.Instance.GetBattleInfo();
        _txtCount.text = string.Format(Lang.Get("今日已挂机海盗次数：{0}/{1}"), _info.today_auto_kill_count, _canKillCount);
        for (int i = 0; i < list.Count; i++)
        {
            _listView.AddItem<_KillPirateItem>().OnShow(list[i]);
        }
        SetTotalInfo();
        Singleton<KillPirateInfo>.Instance.needRefresh = false;

        // Snaps to the bottom now, then animates there again a frame later. By then the newly
        // added items have been laid out.
        _listView.ScrollRect.verticalNormalizedPosition = 0;
        StartCoroutine(JumpToBottomNextFrame());
    }

    private IEnumerator JumpToBottomNextFrame()
    {
        yield return null;
        _listView.ScrollRect.DOVerticalNormalizedPos(0, 0.1f);
    }

    /// <summary>
    /// Merges one reward into _rewards. Ordinary items add their count to the first entry with the
    /// same id. Fission-display items and the luck-draw item are grouped by count instead: rewards
    /// (X,5), (X,5), (X,3) give entries (X,5, rate 2) and (X,3, rate 1).
    /// </summary>
    void AddToCount(int itemid, int count)
    {
        for (int i = 0; i < _rewards.Count; i++)
        {
            if (_rewards[i].id == itemid)
            {
                if (Cfg.Item.IsFissionItemForShow(itemid) || itemid == ItemId.LuckDrawItemId)
                {
                    if (_rewards[i].count == count)
                    {
                        _rewards[i].rate++;
                        return;
                    }
                    continue;
                }
                else
                {
                    _rewards[i].count += count;
                    return;
                }

            }
        }
        _rewards.Add(new P_Item2() { id = itemid, count = count, rate = 1 });
    }

    //总数据重新计算
    public void SetTotalInfo()
    {
        int totaLostSoldiers = 0;
        int totaLostEnergy = 0;
        var list = Singleton<KillPirateInfo>.Instance.GetBattleInfo();
        // Cleared first so that each call recomputes from the full battle list instead of adding
        // onto earlier totals.
        _rewards.Clear();
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var info = list[i];
                totaLostSoldiers += info.lost_soldiers;
                totaLostEnergy += info.lost_energy;
                // A battle with no reward adds only its losses, which are counted before this
                // check, and the loop moves on to the next battle.
                if (string.IsNullOrEmpty(info.reward))
                {
                    continue;
                }
                var reward = GlobalUtils.ParseItem4(info.reward);
                for (int j = 0; j < reward.Length; j++)
                {
                    AddToCount(reward[j].id, reward[j].count);
                }
            }
        }
        _txtTotal.text = "[" + Lang.Get("累计获得") + "] " + Lang.Get("总损失兵力：") + GLobal.NumFormat(totaLostSoldiers) + " " + Lang.Get("总消耗能源：") + GLobal.NumFormat(totaLostEnergy);
        _rewardList1.Clear();
        int j1 = 0;
        foreach (var item in _rewards)
        {
            _rewardList1.AddItem<AutoKillRewardItem1>().Refresh(item);
            j1++;
        }
        // Pads the grid to at least seven slots. Four distinct rewards leave three empty slots;
        // seven or more add none.
        for (var i = j1; i < 7; i++)
        {
            _rewardList1.AddItem<AutoKillRewardItem1>().SetEmpty();
        }
    }

    /// <summary>
    /// Keeps at most one pirate model under tran. The old child's name with "Planets/" in front is
    /// compared with the resource path plus "(Clone)", the name Instantiate gives a copy. So a
    /// level change that stays within the same group keeps the current model.
    /// </summary>
    public void SetModel(int lv, Transform tran)
    {
        //海盗默认四个一个模型
        if (tran.childCount > 0)
        {
            var oldName = "Planets/" + tran.GetChild(0).name;
            var newName = GetPirateName(lv) + "(Clone)";
            if (string.Equals(oldName, newName))
                return;
            JDBehaviour.Destroy(tran.GetChild(0).gameObject);
            var obj = Instantiate<GameObject>(JDResources.Load<GameObject>(GetPirateName(lv)));
            obj.transform.SetParent(tran, false);
            obj.AddComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.UI;
            obj.transform.localScale = Vector3.one * 12;
            obj.transform.localRotation = Quaternion.Euler(-45, 0, 0);
            obj.SetLayerToChildren(12);
            obj.SetActive(true);
        }
        else
        {
            var obj = Instantiate<GameObject>(JDResources.Load<GameObject>(GetPirateName(lv)));
            obj.transform.SetParent(tran, false);
            obj.AddComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.UI;
            obj.transform.localScale = Vector3.one * 12;
            obj.transform.localRotation = Quaternion.Euler(-45, 0, 0);
            obj.SetLayerToChildren(12);
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// Picks one of four models by lv/4 rounded down. Levels 0–3 and levels 16 and up use 01, 4–7
    /// use 02, 8–11 use 03, and 12–15 use 04.
    /// </summary>
    string GetPirateName(int lv)
    {
        string result;
        switch (Mathf.FloorToInt(lv / 4f))
        {
            case 1:
                result = "PFB_world_pirates_02";
                break;
            case 2:
                result = "PFB_world_pirates_03";
                break;
            case 3:
                result = "PFB_world_pirates_04";
                break;
            default:
                result = "PFB_world_pirates_01";
                break;
        }
        return "Planets/" + result;
    }

    /// <summary>
    /// Destroys the model shown under each of the two roots, if one is present.
    /// </summary>
    public void OnClose()
    {
        if (_root.childCount > 0)
        {
            Destroy(_root.GetChild(0).gameObject);
        }
        if (_root2.childCount > 0)
        {
            Destroy(_root2.GetChild(0).gameObject);
        }

    }

    /// <summary>
    /// Maps the termination code in the result info to its reason line. 0, a normal finish, gives
    /// an empty line, and any code outside 0–8 falls back to an unknown-reason text.
    /// </summary>
    string GetErrText(int index)
    {
        switch (index)
        {
            case 0:
                return "";
            case 1:
                return Lang.Get("累计攻打海盗失败达到3次");
            case 2:
                return Lang.Get("指挥官终止了挂机");
            case 3:
                return Lang.Get("指挥官离线，挂机终止");
            case 4:
                return Lang.Get("指挥官被攻击，挂机终止");
            case 5:
                return Lang.Get("达到VIP每日可挂机海盗次数上限");
            case 6:
                return Lang.Get("兵力不足，挂机终止");
            case 7:
                return Lang.Get("能源告罄，挂机终止");
            case 8:
                return Lang.Get("达到VIP自动攻打海盗数目的上限");
            default:
                return Lang.Get("未知原因终止");
        }
    }

    /// <summary>
    /// Slot in the running panel's reward grid. It shows an icon and a formatted count, passing the
    /// rate on to ItemForShow, or an empty placeholder.
    /// </summary>
    public class AutoKillRewardItem1 : ListItem
    {
        Image _icon;
        Text _text;
        Image _empty;
        public override void OnCreate()
        {
            _icon = transform.Find<Image>("Img_icon");
            _empty = transform.Find<Image>("Img_empty");
            _text = transform.Find<Text>("Text_count");
        }

        public void Refresh(P_Item2 item)
        {
            _empty.gameObject.SetActive(false);
            _icon.gameObject.SetActive(true);
            var reward = ItemForShow.Create(item.id, item.count, item.rate);
            _icon.sprite = reward.GetIcon();
            _text.text = "x" + GLobal.NumFormat(reward.GetCount());
        }

        public void SetEmpty()
        {
            _empty.gameObject.SetActive(true);
            _icon.gameObject.SetActive(false);
            _text.text = string.Empty;
        }
    }

    /// <summary>
    /// Slot in the result panel. It adds a frame colored by quality and a Button found on the same
    /// Img_icon object as the icon image.
    /// </summary>
    public class AutoKillRewardItem : ListItem
    {
        Image _qua;
        Image _icon;
        Text _text;
        Image _empty;
        Button _detail;
        public override void OnCreate()
        {
            _qua = transform.Find<Image>("Img_qua");
            _icon = transform.Find<Image>("Img_icon");
            _empty = transform.Find<Image>("Img_empty");
            _text = transform.Find<Text>("Text_count");
            _detail = transform.Find<Button>("Img_icon");
        }

        public void Refresh(P_Item2 item)
        {
            _empty.gameObject.SetActive(false);
            _qua.gameObject.SetActive(true);
            _icon.gameObject.SetActive(true);
            var reward = ItemForShow.Create(item.id, item.count, item.rate);
            _icon.sprite = reward.GetIcon();
            _qua.color = _ColorConfig.GetQuaColorHSV(reward.GetQua());
            _text.text = "x" + GLobal.NumFormat(reward.GetCount());
            // Clicking opens a tip with the raw id and count, while the label shows the count
            // returned by ItemForShow.
            _detail.onClick.SetListener(() =>
            {
                ItemHelper.ShowTip(item.id, item.count, _detail.transform);
            });
        }

        public void SetEmpty()
        {
            _empty.gameObject.SetActive(true);
            _qua.gameObject.SetActive(false);
            _icon.gameObject.SetActive(false);
            _text.text = string.Empty;
        }
    }

}
