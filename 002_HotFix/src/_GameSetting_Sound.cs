/*
 * Applies and saves the sound-effect and music volumes that GameSetting stores under "_gs_sound"
 * and "_gs_bgm". The static methods push the stored values into AudioManager, and an instance
 * binds two value controls to those keys and writes their values back in SaveVoice.
 */
using UnityEngine;

public class _GameSetting_Sound 
{
	private _SetMusicValue _sound;
	private _SetMusicValue _bgm;
	private _SetFunctionEnable _amb;

	private Transform transform;

	public static void InitDefault(){
		AudioManager.Instace.SoundVolume = GameSetting.GetVoice ("_gs_sound");
		AudioManager.Instace.BgmVolume = GameSetting.GetVoice ("_gs_bgm");
		// The ambient volume reuses the stored music value, because there is no separate key for
		// it.
		AudioManager.Instace.AmbientVolume = GameSetting.GetVoice ("_gs_bgm");
	}

	/// <summary>
	/// 临时屏蔽背景音乐
	/// </summary>
	public static void BlockBgTemporary()
	{
		// Only the live music volume is zeroed, and the stored setting is left as it was, so
		// RecoverBg can read it back.
		AudioManager.Instace.BgmVolume = 0;
	}

	/// <summary>
	/// 从临时屏蔽背景音乐中恢复
	/// </summary>
	public static void RecoverBg()
	{
		AudioManager.Instace.BgmVolume = GameSetting.GetVoice ("_gs_bgm");
	}

	public _GameSetting_Sound(Transform trs)
	{
		transform = trs;

		_sound	= new _SetMusicValue (transform.Find ("01"), "_gs_sound");
		_bgm	= new _SetMusicValue (transform.Find ("02"), "_gs_bgm");

		InitSet ();
	}

	private void InitSet(){
		_sound.InitValue (); 
		_bgm.InitValue ();
	}

	public void SaveVoice(){
		GameSetting.SetVoice ("_gs_sound", _sound.Value);
		GameSetting.SetVoice ("_gs_bgm", _bgm.Value);
	}


}
