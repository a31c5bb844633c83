using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The rank reward panel of a ranking (prefab Activity/_Activity_Rank_01_Inf): the tiers with their take
/// buttons; its close button calls the callback given to SetCloseCb.
/// </summary>
public class _Activity_Rank_Inf : JDBehaviour
{
    private ListView _list;
    private Text _desc;
    private Action _closeCb;

    public override void Awake()
    {
        _list = ListView.Create<_ActRankRewards>(transform.Find("Scrollview"));
        _desc = transform.Find<Text>("Text_desc");
        transform.Find<Button>("Btn_close").onClick.AddListener(() => _closeCb?.Invoke());
    }

    public void SetCloseCb(Action closeCb)
    {
        _closeCb = closeCb;
    }

    /// <summary>
    /// Only the tier rewardLv can be taken, once the rewards are open (state 0, or 2 when hasGet marks it);
    /// every other tier is 4. resetScroll puts the list back at its top.
    /// </summary>
    public void OnShow(List<P_RewardData> data, string desc, int rewardLv, string timeStr, bool isOpen,
        Action<int, Action> getReward, Dictionary<int, bool> hasGet, bool resetScroll = true)
    {
        _desc.text = desc;
        _list.Clear();
        foreach (var tier in data)
        {
            var got = hasGet.TryGetValue(tier.id, out var value) && value;
            tier.state = isOpen && rewardLv > 0 && tier.id == rewardLv ? (got ? 2 : 0) : 4;
            _list.AddItem<_ActRankRewards>().Refresh(tier, timeStr, getReward, hasGet,
                h => OnShow(data, desc, rewardLv, timeStr, isOpen, getReward, h, false));
        }

        if (resetScroll)
            _list.ScrollRect.verticalNormalizedPosition = 1f;
    }
}
