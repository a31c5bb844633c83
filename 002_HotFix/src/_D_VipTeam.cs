/*
 * Marks the VIP team guide as finished in PlayerPrefs when the dialog is created, and on show
 * displays the localized vipteam_content from the server info.
 */
using UnityEngine;
using UnityEngine.UI;


public class _D_VipTeam : Dialog {

    private Text _des;

    protected override void InitRef()
    {
        _des = transform.Find<Text>("content/Text");
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate () {
		PlayerPrefs.SetInt("vipTeamGuideFinish", 1);
    }
   

    public void OnShow()
    {
        P_ServerInfoOpen info = MainContext.GetModule<ServerInfoOpen>().Info;
        _des.text = Lang.Get(info.vipteam_content);
    }

}
