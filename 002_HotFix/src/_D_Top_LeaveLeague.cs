/*
 * Confirms leaving the current league: the button calls LeaveLeague and, once it reports back,
 * closes and shows a notice. The dialog also closes on the CloseAllLeagueDialog event, but only
 * while shown and once the player is no longer in a league.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_LeaveLeague : Dialog
{
    private Button _btnLeave;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    protected override void InitRef()
    {
        _btnLeave = transform.Find<Button>("content/BtnLeave");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnLeave.onClick.AddListener(() =>
        {
            Singleton<LeagueInfo>.Instance.LeaveLeague(() =>
            {
                Close();
                MessageManager.Show(Lang.Get("已离开联盟"));
            });
        });

        AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () =>
        {
            if(!IsShowing) return;
            
            if (!Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                Close();
            }
        });
    }
}
