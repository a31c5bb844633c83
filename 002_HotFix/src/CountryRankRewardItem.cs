/*
 * Renders one row of a weekly reward list. Refresh fills in the rank, the count, the condition
 * text and the first reward's icon and amount, then styles the claim button from the RewardState.
 * The click listener is wired once in OnCreate and reads _data, so Refresh must run before the
 * button can be pressed. A click sends the claim request, then reloads the state rank data and
 * broadcasts RefreshStateReward from that load's callback so listeners can redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountryRankRewardItem : ListItem
{
    private Text _textRank;
    private Text _textCount;
    private Text _textRewardsCount;
    private Image _iconRewards;
    private Text _textGetRewards;
    private Button _btnGetRewards;
    private Image _btnImg;
    private Text _textBtnWord;

    private cfg_state_reward _data;

    public override void OnCreate()
    {
        _textRank = transform.Find<Text>("Rank");
        _textCount = transform.Find<Text>("Count");
        _textRewardsCount = transform.Find<Text>("icon/Text");
        _iconRewards = transform.Find<Image>("icon/Image/Icon");
        _textGetRewards = transform.Find<Text>("Text");
        _btnGetRewards = transform.Find<Button>("Button_01");
        _btnImg = transform.Find<Image>("Button_01");
        _textBtnWord = transform.Find<Text>("Button_01/Text");
        _btnGetRewards.onClick.SetListener(() =>
        {
            // The claim call and the reload are issued back to back; the broadcast fires only from
            // the reload's completion callback, not from the claim.
            Uinfo.Instance.CountryRank.GetRankCountReward(_data.type, _data.id);
            Uinfo.Instance.CountryRank.GetStateRankOnLoad(()=>{EventCenter.Instance.RefreshStateReward.Broadcast();});
        });
    }

    public void Refresh(cfg_state_reward data, RewardState state, P_RankItemMe info)
    {
        _data = data;
        _textGetRewards.text = GetText(data.type, data.count);
        _textRank.text = string.Format(Lang.Get("当前排名: {0}"), info.rank);
        _textCount.text = string.Format(Lang.Get("当前次数: {0}次"), info.count);
        // Only item[0] is displayed, so any further entries parsed from data.reward are not shown
        // in this row.
        var item = GlobalUtils.ParseItem(data.reward);
        _textRewardsCount.text = "x" + GLobal.NumFormat(item[0].count);
        _iconRewards.sprite = Cfg.Item.GetItemIcon(item[0].id);
        // A state matching none of the three cases leaves the button sprite, interactable flag and
        // label exactly as a previous Refresh set them.
        switch (state)
        {
            case RewardState.NotReach:
                _btnImg.sprite = SpriteConfig.GetBtnSprite(BtnType.Yellow);
                _btnGetRewards.interactable = false;
                _textBtnWord.text = Lang.Get("未达成");
                break;
            case RewardState.CanGet:
                _btnImg.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
                _btnGetRewards.interactable = true;
                _textBtnWord.text = Lang.Get("领取");
                break;
            case RewardState.Claimed:
                _btnImg.sprite = SpriteConfig.GetBtnSprite(BtnType.Gray);
                _btnGetRewards.interactable = false;
                _textBtnWord.text = Lang.Get("已领取");   
                break;
        }
    }

    /// <summary>
    /// Builds the unlock condition text with count filled in; any type other than 1, 2 or 3 throws,
    /// which makes Refresh throw for that config row.
    /// </summary>
    private string GetText(int type, int count)
    {
        //1=袭击，2=胜利，3=建设
        switch (type)
        {
            case 1:
                return string.Format(Lang.Get("本周袭击成功{0}次时可领取"), count);
            case 2:
                return string.Format(Lang.Get("本周战役胜利{0}次时可领取"), count);
            case 3:
                return string.Format(Lang.Get("本周建设{0}次时可领取"), count);
            default:
                throw new System.Exception("GetText can't find type");
        }
    }
}
