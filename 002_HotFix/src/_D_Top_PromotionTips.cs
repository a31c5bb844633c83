/*
 * Shows a small, unblurred tip dialog about league promotion, filled by one of two methods.
 * OnShowTempLeagueTip sets fixed text for a temporary league. OnShowGradeUpMissionTip builds its
 * text from the config entry for the league's current level. The dialog closes itself on the
 * close-all-league-dialogs event, but only if it is showing and the player is no longer in a
 * league.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_PromotionTips : Dialog
{
    JDText _textTitle;
    JDText _textContent;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    protected override void InitRef()
    {
        _textTitle = transform.Find<JDText>("Main/TextName");
        _textContent = transform.Find<JDText>("Main/TextDesc");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () =>
        {
            if (!IsShowing)
                return;
            if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                Close();
        });
    }

    public void OnShowTempLeagueTip()
    {
        _textTitle.text = Lang.Get("联盟晋升任务");
        _textContent.text = Lang.Get(
            "1.联盟初建均为临时联盟，等级固定0级\n2.完成晋升任务即可晋升正式联盟，同时解锁更多功能\n3.晋升任务要求：消耗一枚<Color=#00ff33ff>舰盟令</Color>\n4.舰盟令获取：攻占任意一颗<Color=#00ff33ff>归属于海盗的1级星球</Color>或通过<Color=#00ff33ff>活动</Color>获取");
    }

    public void OnShowGradeUpMissionTip()
    {
        _textTitle.text = Lang.Get("联盟晋升任务");
        string nextData = Cfg.State.GetStateLvData(Singleton<LeagueInfo>.Instance.Info.lv).next_need_item;
        // next_need_item is split on '|' and its first part is parsed as the item id, so a value
        // such as "500|1" looks up item 500. An empty value drops the third line from the text
        // entirely.
        string nextTask = string.IsNullOrEmpty(nextData) ? "" : Lang.Get("3.本次晋升所需{0} 获取方式：{1}",
            Cfg.Item.GetItemData(int.Parse(nextData.Split('|')[0])).name,
            Cfg.Item.GetItemData(int.Parse(nextData.Split('|')[0])).use_desc);
        _textContent.text = Lang.Get("1.联盟达到指定等级后需要完成晋升任务并获得足够的联盟经验才可继续升级\n2.当前等级的联盟经验达到上限后，继续捐赠将不再增加，但可正常获得功勋\n{0}", nextTask);
    }
}
