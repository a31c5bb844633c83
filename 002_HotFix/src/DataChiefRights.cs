/*
 * Turns the chief rights config into per-chief lookups and ranks chief values against each other.
 * Init copies the job1, job2, job3, job5 and job0 columns of config rows 3, 4, 6, 7, 8, 9 and 10
 * into seven dictionaries keyed by chief value 1, 2, 3, 5 and 0, and the getters read from those
 * dictionaries. Chief values rank from highest to lowest as 1, 2, 5, 3, then every other value;
 * GetChiefRank, GetChiefQua and _rankChief all follow that order. Init fills the dictionaries with
 * Add and never clears them, so it can run only once per instance.
 */
using System.Collections.Generic;


public class DataChiefRights
{
    /// <summary>
    /// Kept as passed in; GetChiefRightsById indexes it directly, so an unknown id throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, cfg_chief_rights> _data;

    public void Init(Dictionary<int, cfg_chief_rights> data)
    {
        _data = data;

        // Each block copies one config row into a dictionary keyed by chief value. If the row is
        // missing, that dictionary stays empty. A second Init would throw ArgumentException
        // because the keys already exist.
        if (_data.ContainsKey(4))
        {
            _basewaraf_buf.Add(1, data[4].job1);
            _basewaraf_buf.Add(2, data[4].job2);
            _basewaraf_buf.Add(3, data[4].job3);
            _basewaraf_buf.Add(5, data[4].job5);
            _basewaraf_buf.Add(0, data[4].job0);
        }

        if (_data.ContainsKey(3))
        {
            _freerebuild_buf.Add(1, data[3].job1);
            _freerebuild_buf.Add(2, data[3].job2);
            _freerebuild_buf.Add(3, data[3].job3);
            _freerebuild_buf.Add(5, data[3].job5);
            _freerebuild_buf.Add(0, data[3].job0);
        }

        if (_data.ContainsKey(6))
        {
            _freeroupwarp_buf.Add(1, data[6].job1);
            _freeroupwarp_buf.Add(2, data[6].job2);
            _freeroupwarp_buf.Add(3, data[6].job3);
            _freeroupwarp_buf.Add(5, data[6].job5);
            _freeroupwarp_buf.Add(0, data[6].job0);
        }

        if (_data.ContainsKey(7))
        {
            _setApprovalBuff.Add(1, data[7].job1);
            _setApprovalBuff.Add(2, data[7].job2);
            _setApprovalBuff.Add(3, data[7].job3);
            _setApprovalBuff.Add(5, data[7].job5);
            _setApprovalBuff.Add(0, data[7].job0);
        }

        if (_data.ContainsKey(8))
        {
            _approvalBuff.Add(1, data[8].job1);
            _approvalBuff.Add(2, data[8].job2);
            _approvalBuff.Add(3, data[8].job3);
            _approvalBuff.Add(5, data[8].job5);
            _approvalBuff.Add(0, data[8].job0);
        }

        if (_data.ContainsKey(9))
        {
            _removeMemberBuff.Add(1, data[9].job1);
            _removeMemberBuff.Add(2, data[9].job2);
            _removeMemberBuff.Add(3, data[9].job3);
            _removeMemberBuff.Add(5, data[9].job5);
            _removeMemberBuff.Add(0, data[9].job0);
        }

        if (_data.ContainsKey(10))
        {
            _appointBuff.Add(1, data[10].job1);
            _appointBuff.Add(2, data[10].job2);
            _appointBuff.Add(3, data[10].job3);
            _appointBuff.Add(5, data[10].job5);
            _appointBuff.Add(0, data[10].job0);
        }
    }

    public cfg_chief_rights GetChiefRightsById(int id)
    {
        return _data[id];
    }

    public int GetBaseWarAFbuf(int chief)
    {
        int result = 0;
        // TryGetValue sets result to 0 when the key is absent, so an unlisted chief or a missing
        // row 4 yields 0; the next two getters behave the same way.
        _basewaraf_buf.TryGetValue(chief, out result);
        return result;
    }

    public int GetFreeRebuildCount(int chief)
    {
        int result = 0;
        _freerebuild_buf.TryGetValue(chief, out result);
        return result;
    }

    public int GetFreeGroupWarpCount(int chief)
    {
        int result = 0;
        _freeroupwarp_buf.TryGetValue(chief, out result);
        return result;
    }

    public bool HaveSetApprovalStatusAuthority(int chief)
    {
        // The indexer throws KeyNotFoundException for a chief other than 1, 2, 3, 5 or 0, or when
        // row 7 was absent. Only a stored value of exactly 1 grants the right.
        return _setApprovalBuff[chief] == 1;
    }
    public bool HaveApprovalAuthority(int chief)
    {
        return _approvalBuff[chief] == 1;
    }

    public int GetRemoveMemberAuthority(int chief)
    {
        // n counts ranks up from the bottom of _rankChief {1,2,5,3,0}. With Count 5, n=1 gives
        // index 4 (chief 0), n=2 gives index 3 (chief 3), and n=5 gives index 0 (chief 1). A value
        // of 0 means no right and returns -1; n above 5 or below 0 throws
        // ArgumentOutOfRangeException.
        int n = _removeMemberBuff[chief];
        if (n == 0) return -1;
        return _rankChief[_rankChief.Count - n];
    }

    public int GetConferChiefAuthority(int chief)
    {
        int n = _appointBuff[chief];
        if (n == 0) return -1;
        // This is offset one rank higher than removal: n=1 gives index 3 (chief 3), and n=4 gives
        // index 0 (chief 1). n=5 would index -1 and throw.
        return _rankChief[_rankChief.Count - 1 - n];
    }

    public int GetChiefQua(int chief)
    {
        // Uses the same order as GetChiefRank, one step higher, so the values run from 6 for chief
        // 1 down to 2 for any unlisted value.
        switch (chief)
        {
            case 1: return 6;
            case 2: return 5;
            case 5: return 4;
            case 3: return 3;
            default: return 2;
        }
    }

    public int CompareChief(int left, int right)
    {
        // Returns 0 only for identical values. Two different values of equal rank, such as 0 and 4
        // (both rank 1), fall through and return 1.
        if (left == right) return 0;
        int leftRank = GetChiefRank(left);
        int rightRank = GetChiefRank(right);
        // -1 means left outranks right. For example, CompareChief(2,3) compares ranks 4 and 2 and
        // returns -1.
        if (leftRank > rightRank) return -1;
        return 1;
    }

    public bool IsChiefEnough(int haveChiefPower, int needChiefPower)
    {
        // True when have equals need or outranks it. For example, (5,3) gives -1 and is true,
        // while (3,5) gives 1 and is false.
        return CompareChief(haveChiefPower, needChiefPower) != 1;
    }

    private int GetChiefRank(int chief)
    {
        switch (chief)
        {
            case 1: return 5;
            case 2: return 4;
            case 5: return 3;
            case 3: return 2;
            default: return 1;
        }
    }


    /// <summary>
    /// Chief values ordered from highest to lowest rank. GetRemoveMemberAuthority and
    /// GetConferChiefAuthority index this list from its end.
    /// </summary>
    private readonly List<int> _rankChief = new List<int>()
    {
        1,
        2,
        5,
        3,
        0
    };
    /// <summary>
    /// Each dictionary maps a chief value to one job column of a single config row, and only Init
    /// fills them.
    /// </summary>
    private readonly Dictionary<int, int> _basewaraf_buf = new Dictionary<int, int>();
    private readonly Dictionary<int, int> _freerebuild_buf = new Dictionary<int, int>();
    private readonly Dictionary<int, int> _freeroupwarp_buf = new Dictionary<int, int>();
    private readonly Dictionary<int, int> _setApprovalBuff = new Dictionary<int, int>();
    private readonly Dictionary<int, int> _approvalBuff = new Dictionary<int, int>();
    private readonly Dictionary<int, int> _removeMemberBuff = new Dictionary<int, int>();
    private readonly Dictionary<int, int> _appointBuff = new Dictionary<int, int>();
}
