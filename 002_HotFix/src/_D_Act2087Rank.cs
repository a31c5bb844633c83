/*
 * Shows a non-fullscreen popup for activity 2087 with two panels: a rank panel holding the
 * player's personal reward level and a leaderboard, and a reward panel listing rank-reward tiers
 * for the current map step. OnCreate wires the buttons and fills the reward list from config once.
 * OnShow re-reads the activity, resets to the rank panel and requests the rank list, filling the
 * level texts and leaderboard in the callback. Activity info is fetched again from ActivityManager
 * at each entry point and cached in _actInfo. The two item classes render one leaderboard row and
 * one reward tier.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Act2087Rank : Dialog
{
    Text _lvText;
    Button _rewardBtn;
    Text _curText;
    Text _curText2;
    Text _nextText;
    Text _nextText2;
    ListView _listViewRank;
    /// <summary>
    /// Shown in place of the two next-level texts when there is no next level.
    /// </summary>
    GameObject _tipGo;

    Button _btnRankReward;
    Button _btnNextStepReward;
    GameObject _objRankPanel;
    Button _btnCheckRank;
    GameObject _objRewardPanel;
    ListView _listViewReward;
    /// <summary>
    /// Overwritten from ActivityManager before each use, so earlier values are never relied on.
    /// </summary>
    private ActInfo_2087 _actInfo;
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _lvText = transform.Find<JDText>("Main_01/Inf/TextLv");
        _curText = transform.Find<JDText>("Main_01/Inf/TextCur");
        _curText2 = transform.Find<JDText>("Main_01/Inf/TextCur2");
        _nextText = transform.Find<JDText>("Main_01/Inf/TextNext");
        _nextText2 = transform.Find<JDText>("Main_01/Inf/TextNext2");
        _rewardBtn = transform.Find<Button>("Main_01/Inf/Icon");
        _tipGo = transform.Find<GameObject>("Main_01/Inf/TextNext3");
        var svTr = transform.Find<Transform>("Main_01/ScrollView");
        _listViewRank = ListView.Create<_Act2087RankItem>(svTr);

        _btnRankReward = transform.Find<Button>("Main_01/ButtonReward");
        _objRankPanel = transform.Find<GameObject>("Main_01");
        _objRewardPanel = transform.Find<GameObject>("Main_02");
        _btnNextStepReward = transform.Find<Button>("Main_01/Inf/ButtonNextStepReward");
        _btnCheckRank = transform.Find<Button>("Main_02/ButtonRank");
        _listViewReward = ListView.Create<_Act2087RankRewardItem>(transform.Find("Main_02/ScrollView"));
    }

    protected override void OnCreate()
    {
        // The icon button shows a hint message instead of the preview box when PersonRewards is
        // empty.
        _rewardBtn.onClick.SetListener(() =>
           {
               AudioManager.Instace.PlaySoundOfNormalBtn();
               _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(2087) as ActInfo_2087;
               if (_actInfo == null)
               {
                   return;
               }
               if (_actInfo.PersonRewards.Count == 0)
               {
                   MessageManager.Show(Lang.Get("与敌军舰队战斗，提升个人奖励等级"));
                   return;
               }
               DialogManager.Show<_D_ShowRewards>()
               .PreviewBox(_actInfo.PersonRewards, Lang.Get("个人奖励"), Lang.Get("可获得下列所有道具"));
           });

        // The two panel buttons are mirror images: each activates one of Main_01/Main_02 and hides
        // the other.
        _btnRankReward.onClick.AddListener(() =>
        {
            _objRankPanel.SetActive(false);
            _objRewardPanel.SetActive(true);
        });
        _btnCheckRank.onClick.AddListener(() =>
        {
            _objRankPanel.SetActive(true);
            _objRewardPanel.SetActive(false);
        });
        _btnNextStepReward.onClick.AddListener(() =>
        {
            _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(2087) as ActInfo_2087;
            // next_kill > 0 is taken as the sign that a next tier exists; while RankData is still
            // null, before GetRankList has answered, the button does nothing.
            if (_actInfo.RankData != null && _actInfo.RankData.next_kill > 0)
            {
                // Looks up the personal reward row by next level and map step, then parses its
                // reward string into the item list for preview.
                var _data = Cfg.SupremacyReward.GetPersonalData(_actInfo.RankData.next_lv, _actInfo.MapStep);
                DialogManager.Show<_D_ShowRewards>()
                .PreviewBox(GlobalUtils.ParseItem(_data.reward).ToList(), Lang.Get("下一档个人奖励"), null);
            }
        });
        // Reward tiers are built only here in OnCreate, so they use the MapStep read at creation;
        // OnShow does not rebuild them.
        _listViewReward.Clear();
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(2087) as ActInfo_2087;
        // If the activity is missing, the reward list stays empty.
        if (_actInfo == null) return;
        var rank = Cfg.SupremacyReward.GetRankRewards(_actInfo.MapStep);
        for (int i = 0; i < rank.Count; i++)
        {
            _listViewReward.AddItem<_Act2087RankRewardItem>().Refresh(rank[i]);
        }
    }

    public void OnShow()
    {
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(2087) as ActInfo_2087;
        if (_actInfo == null)
        {
            // The dialog closes itself when the activity no longer exists.
            Close();
            return;
        }
        // Every show starts on the rank panel, whichever panel was open last.
        _objRankPanel.SetActive(true);
        _objRewardPanel.SetActive(false);
        // The UI is filled only in this callback, because both update methods read RankData, which
        // GetRankList populates.
        _actInfo.GetRankList(() =>
        {
            UpdateLvUI();
            UpdateRankUI();
        });
    }

    private void UpdateLvUI()
    {
        _lvText.text = Lang.Get("我的个人奖励 Lv.{0}", _actInfo.RankData.current_lv);
        _curText.text = Lang.Get("当前个人积分：{0}", GLobal.NumFormat(_actInfo.RankData.current_kill));
        _curText2.text = Lang.Get("当前奖励等级：{0}", _actInfo.RankData.current_lv);
        // next_lv of 0 or below counts as no further level: both next-level texts are hidden and
        // _tipGo is shown.
        if (_actInfo.RankData.next_lv <= 0)
        {
            _tipGo.SetActive(true);
            _nextText.gameObject.SetActive(false);
            _nextText2.gameObject.SetActive(false);
        }
        else
        {
            _tipGo.SetActive(false);
            _nextText.gameObject.SetActive(true);
            _nextText2.gameObject.SetActive(true);
            _nextText.text = Lang.Get("下一档个人积分：{0}", GLobal.NumFormat(_actInfo.RankData.next_kill));
            _nextText2.text = Lang.Get("下一奖励等级：{0}", _actInfo.RankData.next_lv);
        }
    }

    private void UpdateRankUI()
    {
        // In Unity, a vertical normalized position of 1 is the top, so the list is scrolled to the
        // top before it is rebuilt.
        _listViewRank.ScrollRect.verticalNormalizedPosition = 1;
        // Cleared first so rows don't pile up across repeated shows.
        _listViewRank.Clear();
        var data = _actInfo.RankData.kill_rank_info;
        for (int i = 0; i < data.Count; i++)
        {
            var go = _listViewRank.AddItem<_Act2087RankItem>();
            go.Refresh(data[i]);
        }
    }
}


public class _Act2087RankItem : ListItem
{
    Text _name;
    Text _rank;
    Text _count;
    _StateFlag _ustate;

    public override void OnCreate()
    {
        _name = transform.Find<Text>("TextName");
        _rank = transform.Find<Text>("TextRank");
        _count = transform.Find<Text>("TextCount");
        _ustate = new _StateFlag(transform.Find<RectTransform>("State"));
    }

    public void Refresh(Act2087RankItemData data)
    {
        _name.text = data.uname;
        _rank.text = data.rank.ToString();
        _count.text = GLobal.NumFormat(data.kill_sum);
        // The row's state flag comes straight from the server's ustate value.
        _ustate.SetState(data.ustate);
    }
}



public class _Act2087RankRewardItem : ListItem
{
    Text _rank;
    ListView _listReward;
    cfg_supremacy_rank_reward _data;

    public override void OnCreate()
    {
        _rank = transform.Find<Text>("Text_title");
        _listReward = ListView.Create<_ActRewardItem>(transform.Find("ScrollView"));
    }

    public void Refresh(cfg_supremacy_rank_reward data)
    {
        _data = data;

        // Only a tier whose min_rank and max_rank are both 1 gets the single first-place title; a
        // 2-2 tier still uses the range format and shows "2-2".
        if (_data.min_rank == _data.max_rank && _data.max_rank ==1)
            _rank.text = Lang.Get("首名");
        else
            _rank.text = Lang.Get("{0}-{1}名", _data.min_rank, _data.max_rank);
        _listReward.Clear();
        // Each parsed reward entry becomes one _ActRewardItem inside this tier's own list.
        var item = GlobalUtils.ParseItem3(_data.reward);
        for (int i = 0; i < item.Length; i++)
        {
            _listReward.AddItem<_ActRewardItem>().Refresh(item[i]);
        }
    }
}
