using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// One ranking reward tier with its take button; the button takes the reward only in state 0.
/// </summary>
public class _ActRankRewards : ListItem
{
    private Text _rank;
    private Text _reward;
    private Text _desc;
    private Button _btn;
    private Text _btnText;

    public override void OnCreate()
    {
        _rank = transform.Find<Text>("Text_rank");
        _reward = transform.Find<Text>("Text_reward");
        _desc = transform.Find<Text>("Text_desc");
        _btn = transform.Find<Button>("Btn_get");
        _btnText = transform.Find<Text>("Btn_get/Text");
    }

    /// <summary>
    /// desc is the reward's opening time text. After a take the tier is marked in hasGet and refresh
    /// redraws the list.
    /// </summary>
    public void Refresh(P_RewardData data, string desc, Action<int, Action> getReward, Dictionary<int, bool> hasGet,
        Action<Dictionary<int, bool>> refresh)
    {
        _rank.text = data.min_rank == data.max_rank
            ? string.Format(Lang.Get("第{0}名"), data.min_rank)
            : string.Format(Lang.Get("第{0}-{1}名"), data.min_rank, data.max_rank);
        var names = new List<string>();
        foreach (var item in GlobalUtils.ParseItem(data.reward))
        {
            names.Add(ItemForShow.Create(item.id, item.count).GetName() + "x" + GLobal.NumFormat(item.count));
        }
        _reward.text = string.Join(" ", names);
        _desc.text = desc;
        _btn.interactable = data.state == 0;
        _btn.image.sprite = SpriteConfig.GetBtnSprite(data.state == 0 ? BtnType.Green : BtnType.Gray);
        _btnText.text = data.state == 2 ? Lang.Get("已领取") : data.state == 0 ? Lang.Get("领取") : Lang.Get("未达成");
        _btn.onClick.SetListener(() => getReward(data.id, () =>
        {
            hasGet[data.id] = true;
            refresh?.Invoke(hasGet);
        }));
    }
}
