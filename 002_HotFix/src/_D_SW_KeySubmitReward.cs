/*
 * Lists the week-end reward tiers of activity 2109, each needing a number of fixed keys, and lets
 * the player claim the tiers they have reached. The dialog rebuilds every row from
 * Cfg.Activity2109.GetRewardList on OnShow and whenever Get2109WeekRewards fires. It closes itself
 * when activity 2109 expires. Each row compares the player's fixed key count with the tier's
 * do_num and fills up to three reward icon slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密钥上交，积分奖励
/// </summary>
public class _D_SW_KeySubmitReward : Dialog
{
    private ListView _listViewRewards;
    private Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnClose = transform.Find<Button>("Main/CloseBtn");
        _listViewRewards = ListView.Create<_Act2109RewardsItem>(transform.Find("Main/Scroll View"));
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        AddEvent(EventCenter.Instance.Get2109WeekRewards, OnShow);
        // ActivityOverdue carries an activity id; only 2109 closes this dialog.
        AddEvent(EventCenter.Instance.ActivityOverdue, (int aid) =>
        {
            if (aid == 2109)
            {
                Close();
            }
        });
    }

    public void OnShow()
    {
        // Clearing first keeps repeated OnShow calls from appending duplicate rows.
        _listViewRewards.Clear();
        List<cfg_2109_end_reward> datas = Cfg.Activity2109.GetRewardList();
        for (int i = 0; i < datas.Count; i++)
        {
            _listViewRewards.AddItem<_Act2109RewardsItem>().Refresh(datas[i]);
        }
    }
}

public class _Act2109RewardsItem : ListItem
{
    private Act2109RewardItem[] _rewards;
    private JDText _textTitle;
    private JDText _textProcess;
    private Button _btnGetReward;
    private GameObject _objUnAchieve;
    private GameObject _objGot;
    private GameObject _objWaitToGet;
    /// <summary>
    /// Kept from the last Refresh so the claim button sends this row's tier.
    /// </summary>
    private cfg_2109_end_reward _data;

    public override void OnCreate()
    {
        _textTitle = transform.Find<JDText>("TextName");
        _textProcess = transform.Find<JDText>("TextPro");
        _btnGetReward = transform.Find<Button>("BtnGet");
        _objUnAchieve = transform.Find("UnGet").gameObject;
        _objGot = transform.Find("Got").gameObject;
        _objWaitToGet = transform.Find("WaitToGet").gameObject;
        // Three fixed icon slots, filled in order by Refresh from the parsed reward string.
        _rewards = new[]
        {
            transform.Find("ItemIcon1").gameObject.AddBehaviour<Act2109RewardItem>(),
            transform.Find("ItemIcon2").gameObject.AddBehaviour<Act2109RewardItem>(),
            transform.Find("ItemIcon3").gameObject.AddBehaviour<Act2109RewardItem>()
        };
        _btnGetReward.onClick.AddListener(() =>
        {
            if (ActInfo_2109.Instance != null)
            {
                // The tier is identified by do_num. No callback is given, so the row redraws only
                // when the dialog's OnShow runs again, as on Get2109WeekRewards.
                ActInfo_2109.Instance.GetWeekReward(_data.do_num, null);
            }
        });
    }

    public void Refresh(cfg_2109_end_reward data)
    {
        _data = data;
        var gotRewardList = ActInfo_2109.Instance.Info.GotRewardList;
        int needKey = data.do_num;
        int currentFix = ActInfo_2109.Instance.Info.fixed_key_num;
        _textTitle.text = Lang.Get("结算时本周固化密钥达到{0}个", needKey);
        _textProcess.text = $"<Color=#00ff00>{currentFix}</Color>/{needKey}";
        // Claimed tiers are found by do_num in GotRewardList. Example: needKey 10 with
        // fixed_key_num 12, unclaimed, shows the claim button; with 7 it shows UnGet and "7/10".
        _objGot.SetActive(gotRewardList.Contains(data.do_num));
        _btnGetReward.gameObject.SetActive(!_objGot.activeSelf && currentFix >= needKey);
        _objUnAchieve.SetActive(!_objGot.activeSelf && currentFix < needKey);
        _objWaitToGet.SetActive(!_objGot.activeSelf && !_btnGetReward.gameObject.activeSelf && currentFix >= needKey);
        var items = GlobalUtils.ParseItem(data.reward);
        // Slots past the parsed item count get null and hide, and items beyond the third are not
        // shown. Example: two items leave ItemIcon3 hidden.
        for (int i = 0; i < _rewards.Length; i++)
        {
            _rewards[i].Refresh(items.Length > i ? items[i] : null);
        }
    }
}

public class Act2109RewardItem : JDBehaviour
{
    private Image _icon;
    private Image _iconQua;
    private Text _text;

    public override void Awake()
    {
        _icon = transform.Find<Image>("Icon");
        _iconQua = transform.Find<Image>("Img_qua");
        _text = transform.Find<Text>("TextCount");
    }
    public void Refresh(P_Item reward)
    {
        if (reward == null)
        {
            Hide();
            return;
        }
        // Reactivates a slot hidden by an earlier null refresh.
        gameObject.SetActive(true);
        var item = ItemForShow.Create(reward.id, reward.count);
        _icon.sprite = item.GetIcon();
        _iconQua.color = _ColorConfig.GetQuaColorHSV(item.GetQua());
        _text.text = $"x{GLobal.NumFormat(item.GetCount())}";
        // The tip uses this call's reward, so a reused slot shows the item it now displays.
        transform.GetComponent<Button>().onClick.SetListener(() => {
            ItemHelper.ShowTip(reward.id, reward.count, transform);
        });
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
