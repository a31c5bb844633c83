/*
 * Shown when activity 2108 ends. It closes on the leave button or by itself after a delay of 30.
 * Every close sends the player back into the world at their castle.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2108ActEnd : Dialog
{
    Button _btnLeave;

    private int _jumpId;
    
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnLeave = transform.Find<Button>("Main/ButtonLeave");
    }
    protected override void OnCreate()
    {
        _btnLeave.onClick.AddListener(Close);
    }

    public void OnShow(int jumpId)
    {
        _jumpId = jumpId;
        PerformWithDelay(30, () =>
        {
            // If the player already left, the delayed call does nothing.
            if (IsShowing)
            {
                Close();
            }
        });
    }

    protected override void OnClose()
    {
        // Runs on every close path, so both the leave button and the timeout return to the castle.
        WorldConfig.WorldController.EnterWorld(false, Singleton<PlayerInfo>.Instance.Info.castle_id, null, false);
    }
}
