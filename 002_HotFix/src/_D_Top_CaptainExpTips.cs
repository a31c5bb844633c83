/*
 * Shows a small non-fullscreen dialog without background blur that sets up no references or
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_CaptainExpTips : Dialog
{
    protected override void InitRef()
    {
     
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
  
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }
}
