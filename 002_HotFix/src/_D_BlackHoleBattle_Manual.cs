/*
 * Popup that explains the black hole battle. OnShow reads the end timestamp and the participating
 * leagues from _BHB_STATUS, then writes a summary plus a fixed rules text. Update redraws the
 * countdown every frame from that stored timestamp.
 */
using UnityEngine;
using UnityEngine.UI;
public class _D_BlackHoleBattle_Manual : Dialog
{
    Button _btnConfirm;
    Text _txtTime, _txtMainDesc;
    int _startTs;
    void Start()
    {

    }
    public override bool NeedBlurBackground()
    {
        return true;
    }
    public override void Update()
    {
        _txtTime.text = string.Format(Lang.Get("开启倒计时 {0}"), WorldUtils.getLastTime_HMS(_startTs));
    }
    protected override void InitRef()
    {
        _txtTime = cuh.Get<Text>("_txtTime");
        _txtMainDesc = cuh.Get<Text>("_txtMainDesc");
        _btnConfirm = cuh.Get<Button>("_btnConfirm");
    }
    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
        _btnConfirm.onClick.AddListener(() =>
        {
            Close();
        });
    }
    public void OnShow()
    {
        // Stored once per show; Update turns it into the remaining H:M:S on each frame.
        _startTs = _BHB_STATUS.Inst.GetEndTs();
        string desc = "";
        // League ids of 0 are skipped and the rest are joined with commas, so ids 0, 12, 7 give
        // "name12,name7". An empty result selects the fallback text below.
        foreach (int li in _BHB_STATUS.Inst.GetLeagueInBattle())
        {
            if (li != 0 && string.IsNullOrEmpty(desc))
            {
                desc = Singleton<ServerLeagueList>.Instance.GetLeagueName(li);
            }
            else if (li != 0)
            {
                desc = desc + "," + Singleton<ServerLeagueList>.Instance.GetLeagueName(li);
            }
        }
        if (!string.IsNullOrEmpty(desc))
        {
            desc = string.Format(Lang.Get("本次黑洞争夺战的3个名额归联盟 {0}所有"), desc);
        }
        else
        {
            desc = Lang.Get("预告结束前30分钟选择当前联盟排行最高的3个参与本次黑洞争夺战");
        }

        _txtMainDesc.text = desc + "\n" + Lang.Get("1.黑洞争夺战开启后，同势力的指挥官们攻占黑洞后，守卫1小时，则该势力获得本次黑洞争夺战胜利；\n2.每次黑洞换守，新的防守方需要在原时间基础上多守卫15分钟，最多不会超过1个小时。黑洞争夺战最多持续2小时；\n3.每位指挥官的最高连续杀敌舰队将在争夺战连杀榜上排名，排名越高积分越多，积分可以在星际宝库兑换战略级装备图纸；\n4.黑洞争夺战结束后，各方首脑会携带战利品而来召开晚宴，指挥官们可前往参与，有机会获得战略级图纸；\n5.各方势力能获得的战略级图纸数量有限；");

        // Fills the countdown right away so it isn't blank until the next frame.
        Update();
    }
}
