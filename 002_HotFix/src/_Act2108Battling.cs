/*
 * Lists state wars sorted by end time and marks how many of the player's ships are in each war.
 * `OnShow` takes the war list from `ActInfo_2108` and builds the list view. Fleet-action pushes
 * trigger a fresh fetch followed by a rebuild, but only while the `_D_StateWar` dialog is showing.
 * A per-second timer pushes the current time to every war item. `InitEventListener` and
 * `ClearEventListener` add and remove the same three handlers and must stay paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _Act2108Battling : TabViewBase
{
    private Text _titleText;
    private ListView _warListView;
    /// <summary>
    /// Maps "type|gtid" to the summed ship count of the player's fleet actions. It is rebuilt on
    /// every `RefreshList`.
    /// </summary>
    private Dictionary<string, int> _strParamList1 = new Dictionary<string, int>();
    private RectTransform _stateWarItem;
    private RectTransform _root;
    private List<P_War> _warList;
    private int[] _pushOpCodes;
    public override void OnCreate()
    {
        base.OnCreate();
        _stateWarItem = transform.Find<RectTransform>("Model/stateWarItem/ScrollView");
        _warListView = ListView.Create<WarItem>(_stateWarItem);
        _root = transform.GetComponent<RectTransform>();
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        TimeManager.Instance.TimePassSecond += RefreTime;
        EventCenter.Instance.FleetActionChange_OnPush.AddListener(OnFleetActionUpdate);
        EventCenter.Instance.Update2108War.AddListener(UpdateWarList);
    }

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        TimeManager.Instance.TimePassSecond -= RefreTime;
        EventCenter.Instance.FleetActionChange_OnPush.RemoveListener(OnFleetActionUpdate);
        EventCenter.Instance.Update2108War.RemoveListener(UpdateWarList);
    }

    private void OnFleetActionUpdate(P_FleetAction_common fleetAction)
    {
        var dlg = DialogManager.GetInstanceOfDialog<_D_StateWar>();
        if (dlg?.IsShowing == true)
        {
            // Fetches the war list again and rebuilds it in the callback.
            ActInfo_2108.Instance.GetStateWarList(RefreshList);
        }
    }


    private void UpdateWarList()
    {
        if (ActInfo_2108.Instance != null && gameObject != null)
        {
            // Only stores the new list. The view is rebuilt on the next `RefreshList`.
            _warList = ActInfo_2108.Instance.WarListInfo;
        }
    }

    public override void OnShow()
    {
        _warList = ActInfo_2108.Instance.WarListInfo;
        RefreshList();
    }

    private void RefreshList()
    {
        if (ActInfo_2108.Instance == null || gameObject == null)
            return;
        // Two actions with b_type 3 and gtid 10, holding 2 and 1 team ids, both map to key "3|10"
        // and give 3.
        var actions = WorldFleetInfo.Instance.GetPlayerFleetAction(false);
        _strParamList1.Clear();
        string str;
        for (var i = 0; i < actions.Count; i++)
        {
            str = actions[i].b_type.ToString() + '|' + actions[i].gtid;
            var shipCount = WorldFleetInfo.Instance.GetActionTeamID(actions[i]).Count;
            if (_strParamList1.ContainsKey(str))
            {
                _strParamList1[str] += shipCount;
            }
            else
            {
                _strParamList1.Add(str, shipCount);
            }
        }

        JDDebug.Dump(_strParamList1, "----_strParamList1----");
        // Sorts in place by ascending `end_ts`, so the war ending soonest comes first.
        _warList.Sort((a, b) => a.end_ts - b.end_ts);
        _warListView.Clear();
        for (var i = 0; i < _warList.Count; i++)
        {
            var shipNum = 0;
            if (_strParamList1.Count > 0)
            {
                str = _warList[i].g_type.ToString() + '|' + _warList[i].gtid;
                // The war's `g_type` is matched against the action's `b_type`. On a miss,
                // `TryGetValue` leaves `shipNum` at 0.
                _strParamList1.TryGetValue(str, out shipNum);
            }

            // Stores a ship count, not a flag. A value of 0 means the player has no ships in that
            // war.
            _warList[i]._playerIsInvolved = shipNum;
            _warListView.AddItem<WarItem>().Refresh(_warList[i]);
        }
    }


    public void RefreTime(long ts)
    {
        var dlg = DialogManager.GetInstanceOfDialog<_D_StateWar>();
        if (dlg?.IsShowing == true)
        {
            // Casts each list item to `WarItem`. This holds because `RefreshList` only adds
            // `WarItem` entries.
            for (int i = 0; i < _warListView._listItems.Count; i++)
            {
                ((WarItem)_warListView._listItems[i]).RefreshTime(ts);
            }
        }
    }
}
