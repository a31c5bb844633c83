/*
 * Empty non-fullscreen dialog with a blurred background and no setup of its own.
 */
using UnityEngine;

public class _D_BlackHoleBattle_HowToPlay : Dialog
{
	protected override void InitRef () {
		
	}
	
	public override bool IsFullScreen ()
	{
		return false;
	}
	
	public override bool NeedBlurBackground () {
		return true;
	}
	
	protected override void OnCreate ()
	{
		
	}
}
