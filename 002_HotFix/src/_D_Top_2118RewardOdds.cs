/*
 * Shows the reward odds for activity 2118's current step. OnShow reads the step from ActInfo_2118,
 * gets the normal reward list for it and adds one ActRewardRateItem per entry. Each row shows the
 * first item of its reward string in its quality color, a limit text, a percentage and a level
 * label. Config rewards are wrapped into P_2118Reward with limit and type set to -1, so those two
 * columns stay blank.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2118RewardOdds : Dialog
{
    private ListView _list;

    protected override void InitRef()
    {
        // The list is built from explicit scroll, content and prefab references, with the row
        // prefab found under the content.
        var scroll = Find<ScrollRect>("Content/Scroll View");
        var content = Find<RectTransform>("Content/Scroll View/Viewport/Content");
        var prefab = scroll.transform.Find("Viewport/Content/ListData").gameObject;
        this._list = ListView.Create<ActRewardRateItem>(scroll, content, prefab);
    }

    public override bool IsFullScreen() => false;

    public override bool NeedBlurBackground() => false;

    protected override void OnCreate()
    {
    }

    public void OnShow()
    {
        var actInfo = ActInfo_2118.Instance;
        if (actInfo == null) return;

        var data = Cfg.Activity2118.GetNormalRewardList(actInfo.ActInfo.step);
        _list.Clear();
        for (int i = 0; i < data.Count; i++)
        {
            _list.AddItem<ActRewardRateItem>().Refresh(data[i]);
        }
    }
}

class ActRewardRateItem : ListItem
{
    private Text _name;
    private Text _limit;
    private Text _probability;
    private Text _lv;

    public override void OnCreate()
    {
        _name = transform.Find<Text>("Text_name");
        _limit = transform.Find<Text>("Text_limit");
        _probability = transform.Find<Text>("Text_probability");
        _lv = transform.Find<Text>("Text_lv");
    }

    public void Refresh(cfg_act_2118_normal_reward reward)
    {
        // limit_count -1 and type -1 leave the limit and level texts empty. buff_rate copies rate,
        // but with hasBuff false only rate is shown.
        var info = new P_2118Reward
        {
            reward = reward.reward,
            rate = reward.rate,
            buff_rate = reward.rate,
            limit_count = -1,
            type = -1,
        };
        Refresh(info, 0, false);
    }

    public void Refresh(P_2118Reward reward, int exchangeNum, bool hasBuff)
    {
        // Only the first item parsed from the reward string is shown.
        var itemInfo = reward.reward.ParseItem()[0];
        var item = ItemForShow.Create(itemInfo.id, itemInfo.count);
        _name.text = Lang.Get("<color={0}>{1}</color> x{2}", _ColorConfig.GetQuaColorText(item.GetQua()), item.GetName(), item.GetCount());

        // limit_count 0 shows the unlimited label, a negative value shows nothing, and a positive
        // value shows exchangeNum against the limit, e.g. (2/5).
        if (reward.limit_count == 0)
        {
            _limit.text = Lang.Get("无限制");
        }
        else if (reward.limit_count < 0)
        {
            _limit.text = string.Empty;
        }
        else
        {
            _limit.text = Lang.Get("(<color=#00FF33FF>{0}</color>/{1})", exchangeNum, reward.limit_count);
        }

        // Rates are stored in hundredths of a percent, so 1250 displays as 12.5%. With a buff,
        // type 1 rows use buff_rate with the highlight color and an up arrow.
        if (hasBuff)
        {
            if (reward.type == 1)
            {
                _probability.text = Lang.Get("<color=#FFCC00FF>{0}%↑</color>", reward.buff_rate/100f);
            }
            else
            {
                _probability.text = Lang.Get("{0}%", reward.buff_rate / 100f);
            }
        }
        else
        {
            _probability.text = Lang.Get("{0}%", reward.rate/100f);
        }

        // Any type other than 1 and -1 gets the same label as type 0.
        switch (reward.type)
        {
            case 0:
                _lv.text = Lang.Get("初等");
                break;
            case 1:
                _lv.text = Lang.Get("高等");
                break;
            case -1:
                _lv.text = string.Empty;
                break;
            default:
                _lv.text = Lang.Get("初等");
                break;
        }
    }
}

/// <summary>
/// Row data for ActRewardRateItem. rate and buff_rate are divided by 100 for display, and a
/// negative limit_count or type hides the matching text.
/// </summary>
class P_2118Reward
{
    public string reward;
    public int rate;
    public int buff_rate;
    public int id;
    public int limit_count;
    public int type;
}
