/*
 * Holds one row of three candidate slots, taken from the children named "01", "02" and "03".
 * Callers fill rows one member at a time with `RefreshItemIfEmpty`, moving on to the next row when
 * it returns false. Selection changes are then passed to every filled slot.
 */
using System.Collections.Generic;

public class _AssignCandidateLine : ListItem
{
    private List<_SelectCandidate> _candidates;

    public override void OnCreate()
    {
        _candidates = new List<_SelectCandidate>
        {
            new _SelectCandidate().Init(transform.Find("01")),
            new _SelectCandidate().Init(transform.Find("02")),
            new _SelectCandidate().Init(transform.Find("03")),
        };
    }

    /// <summary>
    ///     若有空闲动态显示，则返回true
    /// </summary>
    public bool RefreshItemIfEmpty(P_LeagueMember info, int selectId, System.Action<int> selectCallback)
    {
        // Fills only the first empty slot and stops. A row with all three slots full returns
        // false.
        for (int i = 0, iMax = _candidates.Count; i < iMax; i++)
        {
            var item = _candidates[i];
            if (item.IsEmpty())
            {
                item.Refresh(info, selectId, selectCallback);
                return true;
            }
        }

        return false;
    }

    public void OnSelectCandidate(int uid)
    {
        for (int i = 0, iMax = _candidates.Count; i < iMax; i++)
        {
            var item = _candidates[i];

            if (item.IsEmpty())
                continue;

            // Empty slots are skipped, so only slots holding a member react to the selection.
            item.OnSelectCandidate(uid);
        }
    }

    public void Clear()
    {
        for (int i = 0, iMax = _candidates.Count; i < iMax; i++)
        {
            _candidates[i].Clear();
        }
    }

    public int GetItemCaptainId(int index)
    {
        // The index must be 0 to 2, or the list throws `ArgumentOutOfRangeException`.
        return _candidates[index].CandidateId;
    }
}
