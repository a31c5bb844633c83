/*
 * Rules dialog for the black hole contest: the left button closes it, OnCreate fills the main text
 * with the localized rules, and it takes neither full screen nor a blurred background.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_BlackHoleBattle_Manual : Dialog
{
    protected override void InitRef()
    {
        Button _btnClose = cuh.Get<Button>("ButtonLeft");
        _btnClose.onClick.AddListener(()=>{
            this.Close();
        });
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
        cuh.Get<Text>("_mainDesc").text = Lang.Get(
"1.胜负判定：\n" +
"(1)占领黑洞并坚守1小时则获胜。\n" +
"(2)争夺战结束时，正在占领黑洞的势力获胜。\n" +
"2.争夺战时间：基准时间为1小时，每次黑洞易主，增加15分钟，防守时间最多1小时，总时长最多3小时。\n" +
"3.加入争夺战：点击本势力集结点加入。\n" +
"4.争夺战操作：\n" +
"(1)点击舰队头像后，相应的星球会弹出战斗操作。\n" +
"(2)有6种战斗操作：前往、进攻、回防、偷袭、突击、救援。");
    }
}
