/*
 * Builds a scrolling, round-by-round comparison of remaining hull points between the two sides of
 * a battle log, plus a popup that breaks one round down ship by ship. InitDamagePanel must run
 * first; CalculateDamageDetail then splits ships into left and right by ship_uuid, sums fleet
 * maximum HP, accumulates losses per ship from round_lost_hp_detail, pads fleets with no losses
 * and fills the first rows. As the user scrolls, the loop list calls OnTop and OnBottom, which
 * trim rows past a limit and call ShowDamageContrastList to add one block. That window state lives
 * in _minShowIndex, _maxShowIndex and _listConFrontationStartIndex. Clicking a row opens
 * ShowDamageConstrastDetail, which places the popup, lists each side's ships for that round and
 * shows per-second damage from kill totals computed lazily.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _BattleContrastPanel
{
    /// <summary>
    /// Per-round entries for the left side: entry i is built from row i of round_lost_hp_detail,
    /// and padded fleets are appended after the last round. Each entry carries a fleet identity and
    /// that row's ship list.
    /// </summary>
    private readonly List<P_RoundDamage> _listLeftRoundDamage = new List<P_RoundDamage>();
    private readonly List<P_RoundDamage> _listRightRoundDamage = new List<P_RoundDamage>();
    /// <summary>
    /// Running total of lost HP per ship uuid across all rows read so far. This makes hp_left in
    /// row i reflect every loss up to and including row i.
    /// </summary>
    private readonly Dictionary<int, int> _dicTotalShipDamage = new Dictionary<int, int>();
    /// <summary>
    /// Remaining HP summed per entry, kept parallel to _listLeftRoundDamage by index. These are the
    /// values ShowDamageContrastList displays per row.
    /// </summary>
    private readonly List<int> _listLeftRoundHp = new List<int>();
    private readonly List<int> _listRightRoundHp = new List<int>();
    /// <summary>
    /// Kill totals per round, filled by CalculateKillDetail. Both lists empty means the totals have
    /// not been computed for the current log.
    /// </summary>
    private readonly List<int> _listLeftRoundKill = new List<int>();
    private readonly List<int> _listRightRoundKill = new List<int>();
    /// <summary>
    /// uid, then battle_order, maps to the summed HpMaxInMail of that fleet's ships. Each row uses
    /// it as the full length of its bar.
    /// </summary>
    private readonly Dictionary<int, Dictionary<int, int>> _dicLeftFleetHp = new Dictionary<int, Dictionary<int, int>>();
    private readonly Dictionary<int, Dictionary<int, int>> _dicRightFleetHp = new Dictionary<int, Dictionary<int, int>>();
    /// <summary>
    /// battle_order values of ships whose ship_battle_type is 17, without duplicates, one list per
    /// side.
    /// </summary>
    private readonly List<int> _listLeftShipGuardOrder = new List<int>();
    private readonly List<int> _listRightShipGuardOrder = new List<int>();
    private readonly List<int> _listMyShipDefOrder = new List<int>();
    private readonly List<int> _listRightShipDefOrder = new List<int>();
    /// <summary>
    /// Per ship_battle_type, the battle_order values of fleets with team_id 0 in first-seen order.
    /// GetTeamName uses a value's position plus one as the fleet's display number.
    /// </summary>
    private readonly Dictionary<int, List<int>> _dicNpcTeamBattleOrder = new Dictionary<int, List<int>>();
    /// <summary>
    /// Row indices where a new left/right uid pairing begins, i.e. where a titled block starts.
    /// OnTop uses them to find the block before the first one shown.
    /// </summary>
    private readonly List<int> _listConFrontationStartIndex = new List<int>();

    /// <summary>
    /// Smallest and largest round index currently shown. -1 means no row has been added in that
    /// direction yet.
    /// </summary>
    private int _minShowIndex = -1;
    private int _maxShowIndex = -1;

    private ListView _listview;
    private ListView _listviewNewKill;
    private P_Battle _battleLog;
    private Canvas _dialogCanvas;
    private Rect _dialogRect;
    private LoopListView _loopList;
    /// <summary>
    /// Row heights measured from the list templates. Inserting at the top with AddNewLineAtIndex
    /// needs the height up front.
    /// </summary>
    private float _titleItemHeight;
    private float _normalItemHeight;
    private Text _textHeadA;
    private Text _textHeadB;
    private GameObject _objContrastDetailPanel;
    private RectTransform _rectContrastDetailPanel;
    private ListView _listViewContrastDetail;
    private Vector3 _originContrastDetailPanelPos;
    private Canvas _canvasContrastDetailPanel;
    /// <summary>
    /// Height of one row, used to offset the detail panel half a row above or below the clicked
    /// row. It is public and not assigned in this class.
    /// </summary>
    public float PerItemHeight;
    /// <summary>
    /// Sum of current hp of that side's ships from ship_info. The Origin fields hold the sum of
    /// HpMaxInMail. Both feed the header text and its percentage.
    /// </summary>
    private long _allLeftLeftHp;
    private long _allRightLeftHp;
    private long _allLeftOriginHp;
    private long _allRightOriginHp;
    private Button _btnCloseContrastDetailPanel;
    private Dictionary<string, P_RelateUinfo> _relateUserinfo;
    private string _leftDefaultName;
    private string _rightDefaultName;
    /// <summary>
    /// Maximum number of ShowDamageContrastList calls CalculateDamageDetail makes while trying to
    /// reach MinItemLimit rows.
    /// </summary>
    private int _initRoundCount;
    private ContrastType _contrastType;
    /// <summary>
    /// The lambda is kept in a field so the same delegate instance can later be removed from
    /// DialogClose.
    /// </summary>
    private Action<Dialog> _onDialogClose;

    /// <summary>
    /// The initial fill stops once at least 10 rows exist. Once scrolling pushes past 24 rows, a
    /// block is trimmed from the far end.
    /// </summary>
    private const int MinItemLimit = 10;
    private const int WarnItemLimit = 24;

    /// <summary>
    /// Caches the detail panel parts, sizes the detail canvas to the dialog, wires the close
    /// handlers and creates the loop list. Row heights are read from the first two children of the
    /// list content (child 0 is the title template, child 1 the normal row), so the listview must
    /// already hold both.
    /// </summary>
    public void InitDamagePanel(Transform listview, Slider sliderHeadA, Slider sliderHeadB, GameObject detailPanel, ListView listViewDetail, Dialog dialog, int initRoundCount = 5)
    {
        _contrastType = ContrastType.Damage;
        _objContrastDetailPanel = detailPanel;
        _listViewContrastDetail = listViewDetail;
        _initRoundCount = initRoundCount;
        _rectContrastDetailPanel = _objContrastDetailPanel.transform.Find<RectTransform>("Main", true);
        _canvasContrastDetailPanel = _objContrastDetailPanel.transform.GetComponent<Canvas>();
        // Later placements change only y, so the original x and z are kept here.
        _originContrastDetailPanelPos = _rectContrastDetailPanel.localPosition;
        _btnCloseContrastDetailPanel = _objContrastDetailPanel.transform.Find<Button>("BtnClose", true);

        _dialogCanvas = dialog.transform.GetComponent<Canvas>();
        // Without a Canvas on the dialog, the detail panel keeps its own layout, and
        // ShowDamageConstrastDetail skips positioning and sorting.
        if (_dialogCanvas != null)
        {
            var rect = _dialogCanvas.GetComponent<RectTransform>();
            _dialogRect = rect.rect;
            // Copying pivot, pixel size and position from the dialog canvas lets points converted
            // into dialog space line up inside the detail panel.
            var detailPanelTrans = _canvasContrastDetailPanel.GetComponent<RectTransform>();
            detailPanelTrans.pivot = rect.pivot;
            detailPanelTrans.sizeDelta = _dialogCanvas.pixelRect.size;
            detailPanelTrans.position = rect.position;
        }

        // Both sliders are needed for the header texts, which CalculateDamageDetail and
        // ShowDamageContrastList write to without checking.
        if (sliderHeadA != null && sliderHeadB != null)
        {
            _textHeadA = sliderHeadA.transform.Find<Text>("Text", true);
            _textHeadB = sliderHeadB.transform.Find<Text>("Text", true);
        }

        _btnCloseContrastDetailPanel.onClick.SetListener(CloseDetailPanel);
        // Closing any dialog hides the detail panel and stops its row animations.
        _onDialogClose = d => CloseDetailPanel();
        EventCenter.Instance.DialogClose.AddListener(_onDialogClose);

        // AddPrevious and AddAfter are the hooks the loop list calls near either end; here they
        // load the previous or next block of rounds.
        _loopList = new LoopListView(dialog)
        {
            MinBorderDistance = 20,
            MaxAddedListNum = 48,
            AddPrevious = OnTop,
            AddAfter = OnBottom
        };
        _loopList.ListViewStart<_ContrastTitleItem>(listview);
        _loopList.CloseMoveSwitch();

        _listview = _loopList.ListView;
        var titleItemRect = _listview.ScrollRect.content.GetChild(0).GetComponent<RectTransform>();
        var normalItemRect = _listview.ScrollRect.content.GetChild(1).GetComponent<RectTransform>();
        _titleItemHeight = titleItemRect.rect.height;
        _normalItemHeight = normalItemRect.rect.height;

        // Registers the normal row object as the template for _BattleContrastItem rows added
        // later.
        _listview.AddItemModel<_BattleContrastItem>(normalItemRect.gameObject);
        // Clearing the kill lists makes the next detail view recompute them.
        _listLeftRoundKill.Clear();
        _listRightRoundKill.Clear();
    }

    /// <summary>
    /// Hides the detail panel and stops each detail row's animation. If the panel was never set up,
    /// it only unsubscribes the DialogClose handler.
    /// </summary>
    private void CloseDetailPanel()
    {
        if (_listview == null || _objContrastDetailPanel == null)
        {
            EventCenter.Instance.DialogClose.RemoveListener(_onDialogClose);
            return;
        }
        _objContrastDetailPanel.SetActive(false);
        var count = _listViewContrastDetail._listItems.Count;
        for (var i = 0; i < count; i++)
        {
            var item = _listViewContrastDetail._listItems[i] as _BattleContrastDetailItem;
            if (item != null)
            {
                item.StopAnime();
            }
        }
    }

    //计算伤害
    public void CalculateDamageDetail(P_Battle battleLog, string leftDefaultName = "", string rightDefaultName = "")
    {
        // Entry point for each battle log, and it must follow InitDamagePanel because it uses
        // _loopList and the header texts. It resets all per-battle state, builds data in three
        // passes, then shows up to _initRoundCount blocks.
        _battleLog = battleLog;
        _relateUserinfo = _battleLog.relate_uinfo;
        _leftDefaultName = leftDefaultName;
        _rightDefaultName = rightDefaultName;

        var plist = _battleLog.ship_info;

        _listLeftRoundDamage.Clear();
        _listRightRoundDamage.Clear();
        _dicLeftFleetHp.Clear();
        _dicRightFleetHp.Clear();
        _dicTotalShipDamage.Clear();
        _listLeftShipGuardOrder.Clear();
        _listRightShipGuardOrder.Clear();
        _listMyShipDefOrder.Clear();
        _listRightShipDefOrder.Clear();

        _allLeftLeftHp = 0;
        _allRightLeftHp = 0;
        _allLeftLeftHp = 0;
        _allLeftOriginHp = 0;
        _allRightOriginHp = 0;
        _dicNpcTeamBattleOrder.Clear();

        // Clearing the list together with setting both window indices to -1 makes
        // GetConFrontationStartIndex begin at row 0.
        _loopList.Clear();
        _listConFrontationStartIndex.Clear();
        _maxShowIndex = _minShowIndex = -1;
        _textHeadA.text = "";
        _textHeadB.text = "";
        _listLeftRoundKill.Clear();
        _listRightRoundKill.Clear();

        // First pass: ship_uuid below 20000 goes to the left side, anything else to the right. For
        // example, two left ships of uid 7 in battle_order 2 with maxima 1000 and 500 give
        // _dicLeftFleetHp[7][2] = 1500.
        for (var l = 0; l < plist.Count; l++)
        {
            var item = plist[l];
            if (item.ship_uuid < 20000)
            {
                if (!_dicLeftFleetHp.ContainsKey(item.uid))
                {
                    _dicLeftFleetHp.Add(item.uid, new Dictionary<int, int>());
                }
                var teamInfo = _dicLeftFleetHp[item.uid];
                if (!teamInfo.ContainsKey(item.battle_order))
                {
                    teamInfo.Add(item.battle_order, 0);
                }
                teamInfo[item.battle_order] += item.HpMaxInMail;
                _allLeftOriginHp += item.HpMaxInMail;
                _allLeftLeftHp += item.hp;

                // The else-if means a ship is recorded under at most one of types 17 and 18.
                if (item.ship_battle_type == 17 &&
                    !_listLeftShipGuardOrder.Contains(item.battle_order))
                {
                    _listLeftShipGuardOrder.Add(item.battle_order);
                }
                else if (item.ship_battle_type == 18 &&
                         !_listMyShipDefOrder.Contains(item.battle_order))
                {
                    _listMyShipDefOrder.Add(item.battle_order);
                }
            }
            else
            {
                if (!_dicRightFleetHp.ContainsKey(item.uid))
                {
                    _dicRightFleetHp.Add(item.uid, new Dictionary<int, int>());
                }
                var teamInfo = _dicRightFleetHp[item.uid];
                if (!teamInfo.ContainsKey(item.battle_order))
                {
                    teamInfo.Add(item.battle_order, 0);
                }
                teamInfo[item.battle_order] += item.HpMaxInMail;
                _allRightOriginHp += item.HpMaxInMail;
                _allRightLeftHp += item.hp;

                if (item.ship_battle_type == 17 &&
                    !_listRightShipGuardOrder.Contains(item.battle_order))
                {
                    _listRightShipGuardOrder.Add(item.battle_order);
                }
                else if (item.ship_battle_type == 18 &&
                         !_listRightShipDefOrder.Contains(item.battle_order))
                {
                    _listRightShipDefOrder.Add(item.battle_order);
                }
            }
        }


        _listLeftRoundHp.Clear();
        _listRightRoundHp.Clear();
        // Pooled lists, released at the end of the method. leftList and rightList hold
        // battle_order values that had losses; fleetList holds battle_order values padded in the
        // third pass.
        var leftList = ListPool<int>.Get();
        var rightList = ListPool<int>.Get();
        var fleetList = ListPool<int>.Get();
        //计算每一队的信息
        for (var i = 0; i < _battleLog.round_lost_hp_detail.Length; i++)
        {
            // Each row is a flat array of pairs: a uuid at an even index and that ship's lost HP
            // right after it.
            var list = _battleLog.round_lost_hp_detail[i];
            for (var j = 0; j < list.Length; j += 2)
            {
                //队伍uuid,损失血量
                var uuid = list[j];
                var lostHp = list[j + 1];
                // The ship is used without a null check, so every uuid in the detail must resolve
                // to a ship in the log.
                var item = _battleLog.GetShipByUuid(uuid);
                if (!_dicTotalShipDamage.ContainsKey(uuid))
                {
                    _dicTotalShipDamage.Add(uuid, 0);
                }
                // Losses accumulate across rows. A 1000-max ship losing 300 in row 0 and 200 in
                // row 1 shows hp_left 700, then 500.
                _dicTotalShipDamage[uuid] += lostHp;
                if (item.ship_uuid < 20000)
                {
                    //第i回合，没有这回合数据就新建一个
                    if (_listLeftRoundDamage.Count <= i)
                    {
                        // Only the first ship of a row sets ship_battle_type and ship_name.
                        // team_id, battle_order and uid below are overwritten by each later ship,
                        // so the entry ends with the last ship's fleet.
                        _listLeftRoundDamage.Add(new P_RoundDamage() { ship_battle_type = item.ship_battle_type, ship_name = item.ShipName, is_attack = true });
                        _listLeftRoundHp.Add(0);
                    }
                    // The row's remaining HP is the sum, over its ships, of each ship's HP after
                    // all losses so far.
                    _listLeftRoundHp[i] += (item.HpMaxInMail - _dicTotalShipDamage[uuid]);
                    _listLeftRoundDamage[i].team_id = item.team_id;
                    _listLeftRoundDamage[i].battle_order = item.battle_order;
                    _listLeftRoundDamage[i].uid = item.uid;
                    if (_listLeftRoundDamage[i].shipList == null)
                        _listLeftRoundDamage[i].shipList = new List<P_RoundShipDamage>();
                    //第i回合，该舰队，该船的损失数据
                    _listLeftRoundDamage[i].shipList.Add(new P_RoundShipDamage()
                    {
                        uuid = uuid,
                        name = item.ShipName,
                        lv = item.ship_lv,
                        hp_left = item.HpMaxInMail - _dicTotalShipDamage[uuid],
                        round_damage = lostHp,
                        hp_max = item.HpMaxInMail
                    });
                    // Fleets recorded here are skipped by the padding pass below.
                    if (!leftList.Contains(item.battle_order))
                        leftList.Add(item.battle_order);
                }
                else
                {
                    //第i回合，没有这回合数据就新建一个;
                    if (_listRightRoundDamage.Count <= i)
                    {
                        _listRightRoundDamage.Add(new P_RoundDamage() { ship_battle_type = item.ship_battle_type, ship_name = item.ShipName, is_attack = false });
                        _listRightRoundHp.Add(0);
                    }
                    _listRightRoundHp[i] += (item.HpMaxInMail - _dicTotalShipDamage[uuid]);
                    _listRightRoundDamage[i].team_id = item.team_id;
                    _listRightRoundDamage[i].battle_order = item.battle_order;
                    _listRightRoundDamage[i].uid = item.uid;
                    if (_listRightRoundDamage[i].shipList == null)
                        _listRightRoundDamage[i].shipList = new List<P_RoundShipDamage>();
                    _listRightRoundDamage[i].shipList.Add(new P_RoundShipDamage()
                    {
                        uuid = uuid,
                        name = item.ShipName,
                        lv = item.ship_lv,
                        hp_left = item.HpMaxInMail - _dicTotalShipDamage[uuid],
                        round_damage = lostHp,
                        hp_max = item.HpMaxInMail
                    });

                    if (!rightList.Contains(item.battle_order))
                        rightList.Add(item.battle_order);
                }
            }
        }

        //补充没有损失的舰队数据
        var recordLeft = true;
        // Third pass: adds entries at full HP for fleets absent from the loss data, gated by the
        // recordLeft and recordRight switches. Padding one side's ship turns the other switch off.
        var recordRight = true;
        for (var i = 0; i < plist.Count; i++)
        {
            var item = plist[i];
            if (recordLeft && item.ship_uuid < 20000)
            {
                if (leftList.Contains(item.battle_order))
                    continue;
                int index;
                // A later ship of a fleet that is already padded is added to that fleet's entry,
                // found by matching battle_order.
                if (fleetList.Contains(item.battle_order))
                {
                    index = 0;
                    for (int j = 0, c = _listLeftRoundDamage.Count; j < c; j++)
                    {
                        if (item.battle_order == _listLeftRoundDamage[j].battle_order)
                        {
                            index = j;
                            break;
                        }
                    }
                }
                else
                {
                    var rd = new P_RoundDamage()
                    {
                        ship_battle_type = item.ship_battle_type,
                        team_id = item.team_id,
                        uid = item.uid,
                        battle_order = item.battle_order,
                        is_attack = true,
                        ship_name = item.ShipName
                    };
                    _listLeftRoundDamage.Add(rd);
                    _listLeftRoundHp.Add(0);
                    fleetList.Add(item.battle_order);
                    // New padded entries go to the end, after all loss rows, so these fleets
                    // appear below the battle rounds.
                    index = _listLeftRoundDamage.Count - 1;
                }
                if (_listLeftRoundDamage[index].shipList == null)
                    _listLeftRoundDamage[index].shipList = new List<P_RoundShipDamage>();
                _listLeftRoundDamage[index].shipList.Add(new P_RoundShipDamage()
                {
                    uuid = item.ship_uuid,
                    name = item.ShipName,
                    lv = item.ship_lv,
                    hp_left = item.HpMaxInMail,
                    hp_max = item.HpMaxInMail
                });
                // For example, a padded fleet with ships of max 800 and 400 ends with remaining HP
                // 1200.
                _listLeftRoundHp[index] += item.HpMaxInMail;
                recordRight = false;
            }
            else if (recordRight && item.ship_uuid >= 20000)
            {
                if (rightList.Contains(item.battle_order))
                    continue;
                int index;
                // Mirror of the left-side lookup; the loop has no break, so the last entry with a
                // matching battle_order is used.
                if (fleetList.Contains(item.battle_order))
                {
                    index = 0;
                    for (int j = 0, c = _listRightRoundDamage.Count; j < c; j++)
                    {
                        if (item.battle_order == _listRightRoundDamage[j].battle_order)
                        {
                            index = j;
                        }
                    }
                }
                else
                {
                    var rd = new P_RoundDamage()
                    {
                        ship_battle_type = item.ship_battle_type,
                        team_id = item.team_id,
                        uid = item.uid,
                        battle_order = item.battle_order,
                        is_attack = false,
                        ship_name = item.ShipName
                    };
                    _listRightRoundDamage.Add(rd);
                    _listRightRoundHp.Add(0);
                    fleetList.Add(item.battle_order);
                    index = _listRightRoundDamage.Count - 1;
                }
                if (_listRightRoundDamage[index].shipList == null)
                    _listRightRoundDamage[index].shipList = new List<P_RoundShipDamage>();
                _listRightRoundDamage[index].shipList.Add(new P_RoundShipDamage()
                {
                    uuid = item.ship_uuid,
                    name = item.ShipName,
                    lv = item.ship_lv,
                    hp_left = item.HpMaxInMail,
                    hp_max = item.HpMaxInMail
                });
                _listRightRoundHp[index] += item.HpMaxInMail;
                recordLeft = false;
            }
        }

        // Each call adds at most one titled block, or all remaining rows when titles are off.
        // Calls repeat until at least MinItemLimit rows exist or _initRoundCount calls have been
        // made.
        for (int i = 0, c = _initRoundCount; i < c; i++)
        {
            ShowDamageContrastList(_listLeftRoundHp, _listRightRoundHp);
            if (_loopList.childCount >= MinItemLimit)
            {
                break;
            }
        }

        // Return the pooled lists so they can be reused.
        ListPool<int>.Release(leftList);
        ListPool<int>.Release(rightList);
        ListPool<int>.Release(fleetList);
    }

    /// <summary>
    /// Sums kill values per round from round_kill_hp_detail. It returns at once if either list
    /// already has data; CalculateDamageDetail clears both lists for each new log, so the work runs
    /// once per log on the first detail view.
    /// </summary>
    private void CalculateKillDetail()
    {
        if(_listLeftRoundKill.Count > 0 || _listRightRoundKill.Count > 0)
            return;
        _relateUserinfo = _battleLog.relate_uinfo;
        var plist = _battleLog.ship_info;
        _listLeftRoundKill.Clear();
        _listRightRoundKill.Clear();

        var leftList = ListPool<int>.Get();
        var rightList = ListPool<int>.Get();
        var fleetList = ListPool<int>.Get();
        //计算每一队的信息
        for (var i = 0; i < _battleLog.round_kill_hp_detail.Length; i++)
        {
            // Same layout as the loss detail: a flat array of uuid and kill value pairs.
            var list = _battleLog.round_kill_hp_detail[i];
            for (var j = 0; j < list.Length; j += 2)
            {
                //队伍uuid,伤害
                var uuid = list[j];
                var kill = list[j + 1];
                var item = _battleLog.GetShipByUuid(uuid);
                if (item.ship_uuid < 20000)
                {
                    //第i回合，没有这回合数据就新建一个
                    if (_listLeftRoundKill.Count <= i)
                        _listLeftRoundKill.Add(0);
                    // For example, row 3 with left pairs [a, 120, b, 80] gives
                    // _listLeftRoundKill[3] = 200.
                    _listLeftRoundKill[i] += kill;
                    leftList.Add(item.battle_order);
                }
                else
                {
                    //第i回合，没有这回合数据就新建一个
                    if (_listRightRoundKill.Count <= i)
                        _listRightRoundKill.Add(0);
                    _listRightRoundKill[i] += kill;
                    rightList.Add(item.battle_order);
                }
            }
        }

        //补充没有损失的舰队数据
        var recordLeft = true;
        // Padding appends zero totals after the round totals for fleets without kill data, gated
        // by the same switching as in CalculateDamageDetail.
        var recordRight = true;
        for (var i = 0; i < plist.Count; i++)
        {
            var item = plist[i];
            if (recordLeft && item.ship_uuid < 20000)
            {
                if (leftList.Contains(item.battle_order))
                    continue;
                if (!fleetList.Contains(item.battle_order))
                {
                    _listLeftRoundKill.Add(0);
                    fleetList.Add(item.battle_order);
                }
                recordRight = false;
            }
            else if (recordRight && item.ship_uuid >= 20000)
            {
                if (rightList.Contains(item.battle_order))
                    continue;
                if (!fleetList.Contains(item.battle_order))
                {
                    _listRightRoundKill.Add(0);
                    fleetList.Add(item.battle_order);
                }
                recordLeft = false;
            }
        }

        ListPool<int>.Release(leftList);
        ListPool<int>.Release(rightList);
        ListPool<int>.Release(fleetList);
    }

    /// <summary>
    /// Adds one block of rows starting at GetConFrontationStartIndex, either appended or inserted
    /// at the top. A title row marks each change of uid pairing, except for btype 1, 4, 106, 100
    /// and 101, which get no titles and all remaining rows at once.
    /// </summary>
    private void ShowDamageContrastList(List<int> leftRoundDamageInfo, List<int> rightRoundDamageInfo, bool addToBottom = true)
    {
        // Stops the bar animations of the first rows before the list changes.
        StopSlidersAnime();
        var showIndex = GetConFrontationStartIndex(addToBottom);
        // A negative start means there is nothing more in that direction, so only the closing
        // AddDeleteLineEnd call runs.
        if (showIndex < 0)
        {
            _loopList.AddDeleteLineEnd();
            return;
        }

        // Rounded to the nearest percent. For example, 333 of 1000 gives 33, and a positive
        // remainder that rounds to 0 shows "<1" instead of 0.
        var percent = _allLeftOriginHp == 0 ? 0 : Mathf.RoundToInt(_allLeftLeftHp * 100f / _allLeftOriginHp);
        _textHeadA.text = Lang.Get("进攻方 {0}/{1}({2}%)", GLobal.NumFormat(_allLeftLeftHp), GLobal.NumFormat(_allLeftOriginHp), percent == 0 && _allLeftLeftHp > 0 ? "<1" : percent.ToString());
        percent = _allRightLeftHp == 0 ? 0 : Mathf.RoundToInt(_allRightLeftHp * 100f / _allRightOriginHp);
        _textHeadB.text = Lang.Get("防守方 {0}/{1}({2}%)", GLobal.NumFormat(_allRightLeftHp), GLobal.NumFormat(_allRightOriginHp), percent == 0 && _allRightLeftHp > 0 ? "<1" : percent.ToString());

        // Rows run to the longer side. The shorter side gets null, keeping damage -1 and HP 0 for
        // that column.
        var maxCount = Math.Max(_listLeftRoundDamage.Count, _listRightRoundDamage.Count);
        // Both start at 0, so the first row opens a block whenever either side has a nonzero uid.
        var lastUidLeft = 0;
        var lastUidRight = 0;
        string prevTitleItemLeft = null;
        string prevTitleItemRight = null;
        var addIndex = 0;
        for (var i = showIndex; i < maxCount; i++)
        {
            var leftRoundDamage = _listLeftRoundDamage.Count > i ? _listLeftRoundDamage[i] : null;
            var rightRoundDamage = _listRightRoundDamage.Count > i ? _listRightRoundDamage[i] : null;
            var leftDamage = -1;
            var rightDamage = -1;
            var leftAllHp = 0;
            var rightAllHp = 0;

            if (_battleLog.btype != 1 &&
                _battleLog.btype != 4 && _battleLog.btype != 106 &&
                _battleLog.btype != 100 && _battleLog.btype != 101)
            {
                // A new block starts when either side's uid differs from the previous row's.
                if ((leftRoundDamage != null && lastUidLeft != leftRoundDamage.uid) || (rightRoundDamage != null && lastUidRight != rightRoundDamage.uid))
                {
                    // Each block start is recorded once, so OnTop can later step back to the block
                    // before _minShowIndex.
                    if (!_listConFrontationStartIndex.Contains(i))
                    {
                        _listConFrontationStartIndex.Add(i);
                    }
                    // Only one block is added per call. Reaching the start of the next block stops
                    // here and leaves it for the next OnBottom.
                    if (i != showIndex)
                    {
                        break;
                    }
                    lastUidLeft = leftRoundDamage != null ? leftRoundDamage.uid : 0;

                    // relate_uinfo is keyed by the uid as a string. A missing user or an empty
                    // name falls back to the default passed to CalculateDamageDetail.
                    var leftUser = _relateUserinfo.ContainsKey(lastUidLeft.ToString()) ? _relateUserinfo[lastUidLeft.ToString()] : null;
                    var leftUName = leftUser != null ? leftUser.uname : "";
                    if (string.IsNullOrEmpty(leftUName))
                    {
                        leftUName = _leftDefaultName;
                    }

                    lastUidRight = rightRoundDamage != null ? rightRoundDamage.uid : 0;

                    var rightUser = _relateUserinfo.ContainsKey(lastUidRight.ToString()) ? _relateUserinfo[lastUidRight.ToString()] : null;
                    var rightUName = rightUser != null ? rightUser.uname : "";
                    if (string.IsNullOrEmpty(rightUName))
                    {
                        rightUName = _rightDefaultName;
                    }

                    if (addToBottom)
                    {
                        _loopList.AddNewLine<_ContrastTitleItem>().Refresh(leftUName, rightUName);
                    }
                    else
                    {
                        // Insertion uses a running addIndex, so the block stays in order: title at
                        // 0, then rows at 1, 2 and so on, pushing the earlier rows down.
                        _loopList.AddNewLineAtIndex<_ContrastTitleItem>(addIndex, _titleItemHeight).Refresh(leftUName, rightUName);
                        addIndex++;
                    }
                    // Resetting the remembered titles makes the first row under a new title show
                    // its team name.
                    prevTitleItemLeft = null;
                    prevTitleItemRight = null;
                }
            }
            var indexLeft = 0;
            var titleLeft = "";
            if (leftRoundDamage != null)
            {
                // The value at index i comes from the passed list, which here is remaining HP per
                // entry.
                leftDamage = leftRoundDamageInfo[i];
                indexLeft = leftRoundDamage.battle_order;
                // The bar maximum is the fleet total from the first pass, so uid and battle_order
                // must both be present there.
                leftAllHp = _dicLeftFleetHp[leftRoundDamage.uid][indexLeft];
                titleLeft = GetTeamName(leftRoundDamage);
                // Consecutive rows with the same team name show it only on the first row; later
                // rows pass an empty title.
                if (titleLeft == prevTitleItemLeft)
                {
                    titleLeft = "";
                }
                else
                {
                    prevTitleItemLeft = titleLeft;
                }
            }

            var indexRight = 0;
            var titleRight = "";
            if (rightRoundDamage != null)
            {
                rightDamage = rightRoundDamageInfo[i];
                indexRight = rightRoundDamage.battle_order;
                rightAllHp = _dicRightFleetHp[rightRoundDamage.uid][indexRight];
                titleRight = GetTeamName(rightRoundDamage);
                if (titleRight == prevTitleItemRight)
                {
                    titleRight = "";
                }
                else
                {
                    prevTitleItemRight = titleRight;
                }
            }
            if (addToBottom)
            {
                // ShowDamageConstrastDetail is passed as the click callback, which receives the
                // row's round index.
                _loopList.AddNewLine<_BattleContrastItem>()
                    .RefreshDamage(i, indexLeft, indexRight, titleLeft, titleRight, leftDamage, rightDamage, leftAllHp, rightAllHp, ShowDamageConstrastDetail);
                if (_maxShowIndex < i)
                {
                    _maxShowIndex = i;
                }
            }
            else
            {
                _loopList.AddNewLineAtIndex<_BattleContrastItem>(addIndex, _normalItemHeight)
                    .RefreshDamage(i, indexLeft, indexRight, titleLeft, titleRight, leftDamage, rightDamage, leftAllHp, rightAllHp, ShowDamageConstrastDetail);
                addIndex++;
                // Top insertion can move the minimum down; -1 means it was unset.
                if (_minShowIndex > i || _minShowIndex < 0)
                {
                    _minShowIndex = i;
                }
            }
        }

        _loopList.AddDeleteLineEnd();
    }

    /// <summary>
    /// Runs when a row is clicked. It shows the detail panel, places it next to the row, lists each
    /// side's ships for that round and fills the per-second damage labels.
    /// </summary>
    private void ShowDamageConstrastDetail(int roundId, Transform item)
    {
        _objContrastDetailPanel.SetActive(true);
        if (_dialogCanvas != null)
        {
            _canvasContrastDetailPanel.overrideSorting = true;
            // One above the dialog's order so the panel draws over it.
            _canvasContrastDetailPanel.sortingOrder = _dialogCanvas.sortingOrder + 1;
            // The clicked row is converted into dialog-local space. Half the dialog height plus
            // the row's y is the room below the row when the dialog rect is centred on its pivot.
            var localPos = _dialogCanvas.transform.InverseTransformPoint(item.position);
            float belowValue = _dialogRect.height / 2 + localPos.y;
            // If the panel plus half a row fits below, the panel is placed below; otherwise above.
            // For example, row y 100, PerItemHeight 80 and panel height 300 give y = 100 - 190 =
            // -90 when placed below.
            if (belowValue - _rectContrastDetailPanel.rect.height - PerItemHeight / 2 >= 0)
            {
                _rectContrastDetailPanel.localPosition = new Vector3(_originContrastDetailPanelPos.x,
                             localPos.y - (PerItemHeight + _rectContrastDetailPanel.rect.height) * 0.5f,
                             _originContrastDetailPanelPos.z);
            }
            else
            {
                _rectContrastDetailPanel.localPosition = new Vector3(_originContrastDetailPanelPos.x,
                             localPos.y + (PerItemHeight + _rectContrastDetailPanel.rect.height) * 0.5f,
                             _originContrastDetailPanelPos.z);
            }
        }

        _listViewContrastDetail.Clear();

        P_RoundDamage originLeftRoundDamage;
        if (_listLeftRoundDamage.Count > roundId)
        {
            originLeftRoundDamage = _listLeftRoundDamage[roundId];
            // Sorts the stored ship list in place by row, then col, so both sides line up by
            // formation position. Later opens see the same order.
            originLeftRoundDamage.shipList.Sort((l, r) =>
            {
                var lShip = _battleLog.GetShipByUuid(l.uuid);
                var rShip = _battleLog.GetShipByUuid(r.uuid);
                if (lShip.row != rShip.row)
                {
                    return lShip.row > rShip.row ? 1 : -1;
                }
                if (lShip.col != rShip.col)
                {
                    return lShip.col > rShip.col ? 1 : -1;
                }
                return 0;
            });
        }
        else
        {
            originLeftRoundDamage = null;
        }

        P_RoundDamage originRightRoundDamage;
        if (_listRightRoundDamage.Count > roundId)
        {
            originRightRoundDamage = _listRightRoundDamage[roundId];
            originRightRoundDamage.shipList.Sort((l, r) =>
            {
                var lShip = _battleLog.GetShipByUuid(l.uuid);
                var rShip = _battleLog.GetShipByUuid(r.uuid);
                if (lShip.row != rShip.row)
                {
                    return lShip.row > rShip.row ? 1 : -1;
                }
                if (lShip.col != rShip.col)
                {
                    return lShip.col > rShip.col ? 1 : -1;
                }
                return 0;
            });
        }
        else
        {
            originRightRoundDamage = null;
        }

        // With both sides present, the i-th left ship is paired with the i-th right ship. A
        // missing side keeps per -1, extent 1 and empty text.
        if (originLeftRoundDamage != null && originRightRoundDamage != null)
        {
            //对位比较
            var leftList = originLeftRoundDamage.shipList;
            var rightList = originRightRoundDamage.shipList;
            var maxCount = Math.Max(leftList.Count, rightList.Count);
            for (var i = 0; i < maxCount; i++)
            {
                var leftData = leftList.Count > i ? leftList[i] : null;
                var rightData = rightList.Count > i ? rightList[i] : null;
                var leftPer = -1f;
                var rightPer = -1f;
                var leftEx = 1f;
                var rightEx = 1f;
                var leftDesc = "";
                var rightDesc = "";
                if (leftData != null)
                {
                    // per is the fraction left after the round; ex is the fraction before this
                    // round's damage. For example, hp_left 600, round_damage 200 and hp_max 1000
                    // give 0.6 and 0.8. A zero hp_max gives per 0 and ex 1.
                    leftPer = leftData.hp_max == 0 ? 0 : leftData.hp_left * 1f / leftData.hp_max;
                    if (leftData.hp_max != 0)
                    {
                        leftEx = (leftData.hp_left + leftData.round_damage) * 1f / leftData.hp_max;
                    }
                    leftDesc = Lang.Get("{0} Lv.{1} {2}/{3}", leftData.name, leftData.lv, GLobal.NumFormat(leftData.hp_left), GLobal.NumFormat(leftData.hp_max));
                }
                if (rightData != null)
                {
                    rightPer = rightData.hp_max == 0 ? 0 : rightData.hp_left * 1f / rightData.hp_max;
                    if (rightData.hp_max != 0)
                    {
                        rightEx = (rightData.hp_left + rightData.round_damage) * 1f / rightData.hp_max;
                    }
                    // The right side puts HP first and name after, mirroring the left column.
                    rightDesc = Lang.Get("{2}/{3} {0} Lv.{1}", rightData.name, rightData.lv, GLobal.NumFormat(rightData.hp_left), GLobal.NumFormat(rightData.hp_max));
                }
                _listViewContrastDetail.AddItem<_BattleContrastDetailItem>().Refresh(leftEx, rightEx, leftPer, rightPer, leftDesc, rightDesc);
            }
        }
        else if (originLeftRoundDamage != null)
        {
            for (int i = 0, c = originLeftRoundDamage.shipList.Count; i < c; i++)
            {
                var data = originLeftRoundDamage.shipList[i];
                var per = data.hp_max == 0 ? 0 : data.hp_left * 1f / data.hp_max;
                var desc = Lang.Get("{0} Lv.{1} {2}/{3}", data.name, data.lv, GLobal.NumFormat(data.hp_left), GLobal.NumFormat(data.hp_max));
                // Only the left side has data, so the right column is blanked with -1 and extent
                // 1. The left extent equals per, showing no separate round loss.
                _listViewContrastDetail.AddItem<_BattleContrastDetailItem>().Refresh(per, 1, per, -1, desc, "");
            }
        }
        else if (originRightRoundDamage != null)
        {
            for (int i = 0, c = originRightRoundDamage.shipList.Count; i < c; i++)
            {
                var data = originRightRoundDamage.shipList[i];
                var per = data.hp_max == 0 ? 0 : data.hp_left * 1f / data.hp_max;
                var desc = Lang.Get("{2}/{3} {0} Lv.{1}", data.name, data.lv, GLobal.NumFormat(data.hp_left), GLobal.NumFormat(data.hp_max));
                _listViewContrastDetail.AddItem<_BattleContrastDetailItem>().Refresh(1, per, -1, per, "", desc);
            }
        }

        // Kill totals are computed here, the first time a detail opens after
        // CalculateDamageDetail.
        CalculateKillDetail();
        var left = _rectContrastDetailPanel.Find<JDText>("LeftDps", true);
        var right = _rectContrastDetailPanel.Find<JDText>("RightDps", true);
        // Without a time entry for this round, both damage labels are hidden and the method stops.
        if (_battleLog.round_use_time_detail == null || _battleLog.round_use_time_detail.Length <= roundId)
        {
            left.gameObject.SetActive(false);
            right.gameObject.SetActive(false);
            return;
        }
        left.gameObject.SetActive(true);
        right.gameObject.SetActive(true);
        // The raw time is divided by 10000. Values below 0.01 become 1 so the division below never
        // uses a near-zero time. For example, kill 5000 with raw time 20000 gives 2 and shows
        // 2500.
        var roundTime = _battleLog.round_use_time_detail[roundId] / 10000f;
        if (roundTime < 0.01f)
        {
            roundTime = 1;
        }
        // Rounds beyond the kill list show 0. The result is truncated to int for display.
        var leftResult = _listLeftRoundKill.Count > roundId ? _listLeftRoundKill[roundId] / roundTime : 0;
        var rightResult = _listRightRoundKill.Count > roundId ? _listRightRoundKill[roundId] / roundTime : 0;
        left.text = Lang.Get("舰队秒伤: {0}", GLobal.NumFormat((int)leftResult));
        right.text = Lang.Get("舰队秒伤: {0}", GLobal.NumFormat((int)rightResult));
    }

    /// <summary>
    /// Called by the loop list near the top. With more than WarnItemLimit rows and at least one
    /// known block start, it drops rows from the bottom through the nearest title, then inserts the
    /// previous block at the top.
    /// </summary>
    private void OnTop()
    {
        _loopList.CloseMoveSwitch();
        var dataList = _listview._listItems;
        if (_listview._listItems.Count > WarnItemLimit && _listConFrontationStartIndex.Count > 0)
        {
            // Walks from the end: data rows are removed, removing the first title row stops the
            // walk, and any other item type stops it too.
            for (var i = dataList.Count - 1; i >= 0; i--)
            {
                var item = dataList[i] as _BattleContrastItem;
                if (item != null)
                {
                    _loopList.RemoveLine(item, true);
                    // Keeps _maxShowIndex on the last remaining row, so OnBottom later reloads
                    // from the next one.
                    _maxShowIndex--;
                    continue;
                }
                var title = dataList[i] as _ContrastTitleItem;
                if (title != null)
                {
                    _loopList.RemoveLine(title, true);
                    break;
                }
                break;
            }
        }

        // Only the damage type reloads rows here.
        if (_contrastType == ContrastType.Damage)
        {
            ShowDamageContrastList(_listLeftRoundHp, _listRightRoundHp, false);
        }
    }

    /// <summary>
    /// Called by the loop list near the bottom. Past WarnItemLimit rows, it drops rows from the top
    /// and the first title, stopping at the second title, then appends the next block.
    /// </summary>
    private void OnBottom()
    {
        _loopList.CloseMoveSwitch();
        var dataList = _listview._listItems;
        if (_listview._listItems.Count > WarnItemLimit && _listConFrontationStartIndex.Count > 0)
        {
            var hasTitle = false;
            // -1 is treated as 0, so each removed data row advances _minShowIndex to the first
            // kept row.
            _minShowIndex = _minShowIndex >= 0 ? _minShowIndex : 0;
            for (var i = 0; i < dataList.Count; i++)
            {
                var item = dataList[i] as _BattleContrastItem;
                if (item != null)
                {
                    _loopList.RemoveLine(item);
                    // i steps back after each removal, which relies on RemoveLine taking the item
                    // out of _listItems.
                    i--;
                    _minShowIndex++;
                    continue;
                }
                var title = dataList[i] as _ContrastTitleItem;
                if (title != null)
                {
                    if (hasTitle)
                    {
                        break;
                    }
                    _loopList.RemoveLine(title);
                    i--;
                    hasTitle = true;
                }
            }
        }
        if (_contrastType == ContrastType.Damage)
        {
            ShowDamageContrastList(_listLeftRoundHp, _listRightRoundHp);
        }
    }

    /// <summary>
    /// Going down, the next index is the one after _maxShowIndex if it is below the round count,
    /// else -1. For example, 12 rounds with max 11 gives -1. Going up, it returns the block start
    /// just before _minShowIndex. For example, starts [0, 4, 9] with _minShowIndex 9 give 4. It
    /// gives -1 when _minShowIndex is the first start or is not a recorded start.
    /// </summary>
    private int GetConFrontationStartIndex(bool addToBottom)
    {
        if (addToBottom)
        {
            int maxRound;
            if (_contrastType == ContrastType.Damage)
            {
                // The round count comes from the damage or kill lists, depending on _contrastType.
                maxRound = Math.Max(_listLeftRoundDamage.Count, _listRightRoundDamage.Count);
            }
            else
            {
                maxRound = Math.Max(_listLeftRoundKill.Count, _listRightRoundKill.Count);
            }
            var index = _maxShowIndex + 1;
            return index < maxRound ? index : -1;
        }
        else
        {
            var index = _listConFrontationStartIndex.IndexOf(_minShowIndex);
            if (index < 1)
            {
                return -1;
            }
            return _listConFrontationStartIndex[index - 1];
        }
    }

    /// <summary>
    /// Starts the bar animation on the first six _BattleContrastItem rows in list order. Title rows
    /// are skipped and not counted; interval is a count limit, not a spacing.
    /// </summary>
    public void PlaySlidersAnime()
    {
        var i = 0;
        var interval = 6;
        var count = _listview._listItems.Count;
        for (var j = 0; j < count; j++)
        {
            var item = _listview._listItems[j] as _BattleContrastItem;
            if (item != null)
            {
                item.PlayAnime();
                i++;
                if (i >= interval)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stops the same first six data rows that PlaySlidersAnime starts.
    /// </summary>
    public void StopSlidersAnime()
    {
        var i = 0;
        var interval = 6;
        var count = _listview._listItems.Count;
        for (var j = 0; j < count; j++)
        {
            var item = _listview._listItems[j] as _BattleContrastItem;
            if (item != null)
            {
                item.StopAnime();
                i++;
                if (i >= interval)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns a fleet label and caches it in info.team_name, so each later call returns the first
    /// result. Checks run in order: existing name, then fleets with team_id 0, then the user's own
    /// custom team name, then the log's relate team info, then a plain label.
    /// </summary>
    private string GetTeamName(P_BaseRoundInfo info)
    {
        //使用rpc中的名字
        if (!string.IsNullOrEmpty(info.team_name))
        {
            return info.team_name;
        }
//先找到对应的船信息，找到舰队类型
//根据舰队类型使用对应的 文字说明
        string name = null;
        var fleetType = info.ship_battle_type;
        if (info.team_id == 0)
        {
            if (!_dicNpcTeamBattleOrder.ContainsKey(fleetType))
            {
                _dicNpcTeamBattleOrder.Add(fleetType, new List<int>());
            }
            var list = _dicNpcTeamBattleOrder[fleetType];
            // Numbers fleets with team_id 0 per ship_battle_type by first-seen battle_order. For
            // example, orders 5 then 3 get 1 and 2, and order 5 again gets 1. Numbering follows
            // call order, and CalculateDamageDetail clears it.
            var order = list.IndexOf(info.battle_order) + 1;
            if (order <= 0)
            {
                order = list.Count + 1;
                list.Add(info.battle_order);
            }
            // Types 17 and 42 use the ship's own name instead of a number.
            if (info.ship_battle_type == 17 || info.ship_battle_type == 42)
            {
                name = info.ship_name;
            }
            else
            {
                name = Lang.Get("舰队-{0}", order);
            }
        }
        else if (info.uid == User.Uid)
        {
            // Used only for the current user's fleets; an empty custom name falls through to the
            // relate team lookup.
            var mName = ShipYardInfo.Instance.GetTeamCustomName(info.team_id);
            if (!string.IsNullOrEmpty(mName))
            {
                name = mName;
            }
        }
        if (string.IsNullOrEmpty(name))
        {
            var relateTeamInfo = _battleLog.GetRelateTeamInfo(info.uid, info.team_id);
            if (relateTeamInfo == null)
            {
                name = Lang.Get("舰队");
            }
            else
            {
                // The label is built from the relate team's pos, team_seq and this team_id.
                name = Lang.Get("舰队-{0}", GameText.GetFleetNameOfPos(relateTeamInfo.pos, relateTeamInfo.team_seq, info.team_id));
            }
        }
        // Cached on the info object, so the numbering and lookups above run once per entry.
        info.team_name = name;
        return name;
    }
}
