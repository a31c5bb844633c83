/*
 * Runs the combat system upgrade dialog: a list of active or ready-to-activate combat systems, a
 * cost panel for item 70092, and buttons to activate one system or upgrade random ones singly or
 * in batches. Button requests go to FleetCombatSystemInfo, whose callbacks start a DOTween
 * sequence that flies effect objects from the auto upgrade button to the target rows while a block
 * object stops input. When the sequence ends it resets the effects, refreshes the whole dialog and
 * runs a follow-up that opens an activation dialog or queues level-up details, shown one at a time
 * as each detail dialog closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class _D_Top_UpgradeCombatSystem : Dialog
{
    private ListView _listView;
    private Button _btnRandomGradeUp;
    private Button _btnAutoGradeUp;
    private Button _btnActive;
    private GameObject _objCostMode;
    private GameObject _objCostMat;
    private JDText _textCost;
    private Button _btnSelectAuto;
    private Button _btnUnselectAuto;
    private Button _btnCostItem;
    private Transform[] _transEffcts;
    private Button _btnMission;
    private GameObject _objMissionTip;
    private Button _btnClose;
    private GameObject _objBlock;

    /// <summary>
    /// Timing in seconds: each effect flies for _tweenMoveTs, consecutive upgraded items start
    /// _tsDuringPerUpgrade apart, and _tsExplore delays the extra effect when its target is the
    /// same item.
    /// </summary>
    private readonly float _tweenMoveTs = 1f;
    private readonly float _tsDuringPerUpgrade = 0.5f;
    private readonly float _tsExplore = 0.1f;

    /// <summary>
    /// Chooses between the batch and single cost modes; set by the select and unselect buttons and
    /// not reset by OnClose, so it carries over to the next show.
    /// </summary>
    private bool _autoGradeUp;
    private Tween _tween;
    /// <summary>
    /// World positions of rows by fid, filled lazily by GetItemPosByFid; cleared when the list
    /// gains rows and on close, since row positions can then shift.
    /// </summary>
    private Dictionary<int, Vector3> _dicFidToPos = new Dictionary<int, Vector3>();
    /// <summary>
    /// Fids still waiting for their level-up detail dialog; OnShowLvUpItem takes them from the
    /// front.
    /// </summary>
    private List<int> _listLvUpItemToShow = new List<int>();

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_FleetCombatGradeUpItem>(transform.Find("Main/Main/Scroll View"));
        _btnRandomGradeUp = transform.Find<Button>("Main/GradeUp/Button_random");
        _btnAutoGradeUp = transform.Find<Button>("Main/GradeUp/Button_auto1");
        _btnActive = transform.Find<Button>("Main/GradeUp/Button_active");
        _objCostMode = transform.Find<GameObject>("Main/GradeUp/Cost/Mode");
        _objCostMat = transform.Find<GameObject>("Main/GradeUp/Cost/Mat");
        _textCost = transform.Find<JDText>("Main/GradeUp/Cost/Mat/Text");
        _btnSelectAuto = transform.Find<Button>("Main/GradeUp/Cost/Mode/Button1");
        _btnUnselectAuto = transform.Find<Button>("Main/GradeUp/Cost/Mode/Button2");
        _btnClose = transform.Find<Button>("Main/Bg/Close_Button");
        _btnCostItem = transform.Find<Button>("Main/GradeUp/Cost/Mat/Icon/Image");
        _btnMission = transform.Find<Button>("Main/GradeUp/ButtonMission");
        _objMissionTip = transform.Find<GameObject>("Main/GradeUp/ButtonMission/ImageTip");
        _objBlock = transform.Find<GameObject>("Block");

        var effectRoot = transform.Find("Main/EffectLayer");
        // One slot per EffectLayer child, all hidden at start; one animation can use at most this
        // many effects, since StartAnime takes a new slot for every flight.
        _transEffcts = new Transform[effectRoot.childCount];
        for (int i = 0; i < effectRoot.childCount; i++)
        {
            _transEffcts[i] = transform.Find("Main/EffectLayer").GetChild(i);
            _transEffcts[i].gameObject.SetActive(false);
        }
    }

    private void InitButtons()
    {
        _btnSelectAuto.onClick.AddListener(() =>
        {
            _autoGradeUp = true;
            RefreshGradeUp();
        });

        _btnUnselectAuto.onClick.AddListener(() =>
        {
            _autoGradeUp = false;
            RefreshGradeUp();
        });

        _btnRandomGradeUp.onClick.AddListener(() =>
        {
            int itemCount = 1;
            if (ItemHelper.IsCountEnoughWithFalseHandle(70092, itemCount))
            {
                Singleton<FleetCombatSystemInfo>.Instance.UpgradeRandomCombatIterm(itemCount, OnUpgradeItem);
            }
        });

        _btnAutoGradeUp.onClick.AddListener(() =>
        {
            // Batch size is the bag count clamped to 1..10: 0 gives 1 (so the count check then
            // fails), 4 gives 4, 25 gives 10.
            int itemCount = (int)System.Math.Max(System.Math.Min(Singleton<BagInfo>.Instance.GetItemCount(70092), 10), 1);
            if (ItemHelper.IsCountEnoughWithFalseHandle(70092, itemCount))
            {
                Singleton<FleetCombatSystemInfo>.Instance.UpgradeRandomCombatIterm(itemCount, OnUpgradeItem);
            }
        });

        _btnActive.onClick.AddListener(() =>
        {
            int itemCount = 1;
            // Activation also needs one item in the bag before the unlock request; OnUnlockItem
            // later receives the unlocked fid.
            if (ItemHelper.IsCountEnoughWithFalseHandle(70092, itemCount))
            {
                Singleton<FleetCombatSystemInfo>.Instance.UnlockCombatItem(OnUnlockItem);
                EventCenter.Instance.ClickGuideBtn.Broadcast(1073);
            }
        });

        _btnClose.onClick.AddListener(Close);

        _btnCostItem.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(70092, 1, _btnCostItem.transform.position);
        });

        _btnMission.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_CombatMission>().OnShow();
        });
    }

    private void InitEvents()
    {
        // When a level-up detail dialog closes, the next queued fid is shown, so the details
        // appear one after another.
        EventCenter.Instance.DialogClose.AddListener(dialog =>
        {
            if (IsShowing && dialog is _D_Top_CombatItemDetail)
            {
                OnShowLvUpItem();
            }
        });

        EventCenter.Instance.UpdateCombatMission.AddListener(() =>
        {
            if (IsShowing)
            {
                RefreshMissionTip();
            }
        });
    }

    protected override void OnCreate()
    {
        InitButtons();
        InitEvents();
    }

    public void OnShow()
    {
        RefreshGradeUp();
        RefreshItems();
        RefreshMissionTip();
    }

    public override void Reshow()
    {
        StopAnime();
        OnShow();
    }

    private void RefreshGradeUp()
    {
        // Everything is hidden first so each branch turns on only its own controls.
        _btnActive.gameObject.SetActive(false);
        _btnAutoGradeUp.gameObject.SetActive(false);
        _btnRandomGradeUp.gameObject.SetActive(false);
        _btnSelectAuto.gameObject.SetActive(false);
        _btnUnselectAuto.gameObject.SetActive(false);
        _objCostMode.SetActive(false);
        _objCostMat.SetActive(false);

        // With no system waiting to activate, the cost mode toggle and upgrade buttons are
        // offered; otherwise only the activate button with a cost of one item.
        if (!Singleton<FleetCombatSystemInfo>.Instance.HaveCombatSystemToActive())
        {
            _btnActive.gameObject.SetActive(false);
            _objCostMode.SetActive(true);
            _objCostMat.SetActive(true);

            if (_autoGradeUp)
            {
                _btnUnselectAuto.gameObject.SetActive(true);
                _btnAutoGradeUp.gameObject.SetActive(true);
                // The upgrade button is disabled when no combat item needs an upgrade.
                _btnAutoGradeUp.interactable = Singleton<FleetCombatSystemInfo>.Instance.GetNeedUpGradeCombatItemCount() != 0;
                var have = Singleton<BagInfo>.Instance.GetItemCount(70092);
                var count = System.Math.Max(System.Math.Min(have, 10), 1);
                // Cost reads have/needed, red when short: having 3 in batch mode gives count 3 and
                // "3/3" in 99FFFF, having 0 gives count 1 and "0/1" in ff0000.
                _textCost.text = string.Format("<color=#{2}>{0}</color>/{1}", have, count, have < count ? "ff0000" : "99FFFF");
            }
            else
            {
                _btnSelectAuto.gameObject.SetActive(true);
                _btnRandomGradeUp.gameObject.SetActive(true);
                _btnRandomGradeUp.interactable = Singleton<FleetCombatSystemInfo>.Instance.GetNeedUpGradeCombatItemCount() != 0;
                var have = Singleton<BagInfo>.Instance.GetItemCount(70092);
                var count = 1;
                _textCost.text = string.Format("<color=#{2}>{0}</color>/{1}", have, count, have < count ? "ff0000" : "99FFFF");
            }
        }
        else
        {
            _objCostMat.SetActive(true);
            var have = Singleton<BagInfo>.Instance.GetItemCount(70092);
            var count = 1;
            _textCost.text = string.Format("<color=#{2}>{0}</color>/{1}", have, count, have < count ? "ff0000" : "99FFFF");
            _btnActive.gameObject.SetActive(true);

            // 因为是上一个界面的引导转移过来，所以可能本帧还未刷新，这里提到下一帧
            _Scheduler.Instance.PerformInNextFrame(() => 
            {
                ExposedUI.Expose(new S_GuideButtonByTagId(_btnActive, 1073));
            });
        }
    }

    private void RefreshItems()
    {
        // Only systems that are active or ready to activate get a row; the old row count is kept
        // to detect growth below.
        int oldItemCount = _listView.ItemCount;
        _listView.Clear();
        List<cfg_autonomous_fleet_intellect> combatSystems = Cfg.CombatSystem.GetDataList();
        for (int i = 0; i < combatSystems.Count; ++i)
        {
            var data = combatSystems[i];
            if (Singleton<FleetCombatSystemInfo>.Instance.IsCombatSystemActive(data.id) ||
                Singleton<FleetCombatSystemInfo>.Instance.IsCombatSystemToActive(data))
                _listView.AddItem<_FleetCombatGradeUpItem>().Refresh(data);
        }

        // The position cache is cleared only when rows were added, e.g. 3 to 4 rows after an
        // unlock, since a new row can move the others.
        if (_listView.ItemCount > oldItemCount)
        {
            _dicFidToPos.Clear();
        }
    }

    private void RefreshMissionTip()
    {
        _objMissionTip.SetActive(Singleton<FleetCombatSystemInfo>.Instance.HaveMissionRewardToGet());
    }

    private void OnUnlockItem(int fid)
    {
        StopAnime();
        StartAnime(fid);
    }

    private void OnUpgradeItem(P_UpgradeRandomCombatItem info)
    {
        StopAnime();
        StartAnime(info.GetUpGradeDetail(), () =>
        {
            _listLvUpItemToShow = info.LvUpItems;
            OnShowLvUpItem();
        });
    }

    private void OnShowLvUpItem()
    {
        // Shows one queued detail per call; does nothing while hidden or when the queue is empty,
        // leaving the rest for the next detail close.
        if (!IsShowing || _listLvUpItemToShow.Count <= 0)
            return;
        int fid = _listLvUpItemToShow[0];
        _listLvUpItemToShow.RemoveAt(0);
        DialogManager.Show<_D_Top_CombatItemDetail>().OnShowLvUp(fid);
    }

    private void StopAnime()
    {
        // The tween is killed only while still playing; effects and the input block are reset in
        // every case.
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill();
            _tween = null;
        }
        for (int i = 0; i < _transEffcts.Length; i++)
        {
            _transEffcts[i].gameObject.SetActive(false);
        }
        _objBlock.SetActive(false);
    }

    private void StartAnime(int fid)
    {
        // An unlock plays as one flight to the new row with exp 1; the activation dialog looks up
        // the fid's info only after the animation ends.
        StartAnime(new P_UpgradeCombatItemForShow[] { new P_UpgradeCombatItemForShow()
            {
                fid = fid,
                exp = 1,
            }
        }, () =>
        {
            DialogManager.Show<_D_Top_ActiveCombatIItem>().OnShow(Singleton<FleetCombatSystemInfo>.Instance.GetCombatInfoByFid(fid));
        });
    }

    private void StartAnime(P_UpgradeCombatItemForShow[] items, System.Action callback)
    {
        // The block stays on until the final callback or StopAnime turns it off.
        _objBlock.SetActive(true);

        var sequence = DOTween.Sequence();

        // All flights start from the auto upgrade button's position, in either cost mode.
        Vector3 start = _btnAutoGradeUp.transform.position;

        float t = 0;
        int effctIndex = 0;

        if (items != null && items.Length > 0)
        {
            for (int i = 0; i < items.Length; i++)
            {
                var item = items[i];
                Vector3 target = GetItemPosByFid(item.fid);

                Transform effctTrans;

                // Vector3.zero is the not-found result, so an item with no row gets no effect and
                // adds no time.
                if (target != Vector3.zero)
                {
                    effctTrans = _transEffcts[effctIndex++];
                    effctTrans.position = start;
                    sequence.InsertCallback(t, () =>
                    {
                        effctTrans.gameObject.SetActive(false);
                        // Turning the effect off and on again re-enables it so it replays from its
                        // start at its slot time.
                        effctTrans.gameObject.SetActive(true);
                    }).Insert(t, effctTrans.DOMove(target, _tweenMoveTs));

                    if (item.explore_fid > 0)
                    {
                        // An explore effect on the same item starts _tsExplore later; if the
                        // explore target has no row, continue also skips this item's
                        // _tsDuringPerUpgrade step.
                        t += (item.explore_fid == item.fid ? _tsExplore : 0);
                        target = GetItemPosByFid(item.explore_fid);
                        if (target == Vector3.zero)
                            continue;
                        Transform exploreTrans = _transEffcts[effctIndex++];
                        exploreTrans.position = start;
                        sequence.InsertCallback(t, () =>
                        {
                            exploreTrans.gameObject.SetActive(false);
                            exploreTrans.gameObject.SetActive(true);
                        }).Insert(t, exploreTrans.DOMove(target, _tweenMoveTs)
                            .OnComplete(() =>
                            {
                            string content = Lang.Get("强 化 暴 击");
                            MessageManager.ShowMsg(string.Empty, content, 4);
                            }));
                    }
                    // Example: two plain items start at 0 and 0.5 s and land at 1 and 1.5 s; the
                    // final callback is appended after that, at 1.5 s.
                    t += _tsDuringPerUpgrade;
                }
            }
        }

        // The final step resets effects and block, refreshes the dialog through OnShow, then runs
        // the caller's follow-up; with no flights inserted it is the only step.
        _tween = sequence.AppendCallback(() =>
        {
            StopAnime();
            OnShow();
            if (callback != null)
                callback();
        });
    }

    private Vector3 GetItemPosByFid(int fid)
    {
        // A miss scans the current rows and caches the first match; a fid with no row is not
        // cached and is scanned again on the next call.
        if (!_dicFidToPos.ContainsKey(fid))
        {
            List<ListItem> list = _listView._listItems;
            for (int i = 0; i < list.Count; i++)
            {
                if (((_FleetCombatGradeUpItem)list[i]).GetFid() == fid)
                {
                    _dicFidToPos.Add(fid, list[i].transform.position);
                    return _dicFidToPos[fid];
                }
            }
            return Vector3.zero;
        }
        return _dicFidToPos[fid];
    }

    protected override void OnClose()
    {
        // Clearing the queue drops any level-up details not shown yet.
        StopAnime();
        _dicFidToPos.Clear();
        _listLvUpItemToShow.Clear();
    }
}
