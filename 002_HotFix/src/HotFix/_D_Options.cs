/*
 * Settings dialog. InitRef finds the sound panel and two pairs of toggle buttons. OnCreate wires
 * them and then calls InitValue, so the visible button of each pair matches the stored preference.
 * OnClose saves the volume through the sound panel. The static GameSetting class holds the
 * PlayerPrefs keys and defaults: volume keys are global, while the auto-add-soldier and
 * battle-point message keys are prefixed with User.Uid and so stored per user.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

namespace HotFix
{
	public class _D_Options : Dialog
	{
		private _GameSetting_Sound _setting;
		private Button _btnOpenAutoAddSoldier;
		private Button _btnCloseAutoAddSoldier;
		private Button _btnOpenBattlePointChangeMsg;
		private Button _btnCloseBattlePointChangeMsg;
		private Button _closeBtn;

		public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }

		protected override void InitRef()
		{
			_setting = new _GameSetting_Sound(this.transform.Find("Main"));

			_closeBtn = this.transform.Find<Button>("CloseButton");
			
			_btnOpenAutoAddSoldier = transform.Find<Button>("Main/03/Button_Open");
			_btnCloseAutoAddSoldier = transform.Find<Button>("Main/03/Button_Close");

			_btnOpenBattlePointChangeMsg = transform.Find<Button>("Main/03/BattlePointChange/Button_Open");
			_btnCloseBattlePointChangeMsg = transform.Find<Button>("Main/03/BattlePointChange/Button_Close");
		}

		public override bool IsFullScreen()
		{
			return false;
		}

		protected override void OnCreate()
		{
			_closeBtn.onClick.AddListener(Close);

			// Each pair acts as one toggle. The Open button is the one visible while the option is
			// on, so clicking it stores 0 and swaps to the Close button; the Close button does the
			// reverse.
			_btnOpenAutoAddSoldier.onClick.AddListener(() =>
			{
				_btnOpenAutoAddSoldier.gameObject.SetActive(false);
				_btnCloseAutoAddSoldier.gameObject.SetActive(true);
				GameSetting.SetAutoAddSoldierState(0);
				MessageManager.Show(Lang.Get("战前自动补兵已关闭"));
			});

			_btnCloseAutoAddSoldier.onClick.AddListener(() =>
			{
				_btnOpenAutoAddSoldier.gameObject.SetActive(true);
				_btnCloseAutoAddSoldier.gameObject.SetActive(false);
				GameSetting.SetAutoAddSoldierState(1);
				MessageManager.Show(Lang.Get("战前自动补兵已开启"));
			});
			
			_btnOpenBattlePointChangeMsg.onClick.AddListener(() =>
			{
				GameSetting.SetShowBattlePointChangeMsg(false);
				_btnOpenBattlePointChangeMsg.gameObject.SetActive(false);
				_btnCloseBattlePointChangeMsg.gameObject.SetActive(true);
			});
			
			_btnCloseBattlePointChangeMsg.onClick.AddListener(() =>
			{
				GameSetting.SetShowBattlePointChangeMsg(true);
				_btnOpenBattlePointChangeMsg.gameObject.SetActive(true);
				_btnCloseBattlePointChangeMsg.gameObject.SetActive(false);
			});

			InitValue();
		}

		private void InitValue()
		{
			var result = GameSetting.GetAutoAddSoldierOpen();
			_btnOpenAutoAddSoldier.gameObject.SetActive(result);
			_btnCloseAutoAddSoldier.gameObject.SetActive(!result);

			var showBattlePointChangeMsg = GameSetting.GetShowBattlePointChangeMsg();
			_btnOpenBattlePointChangeMsg.gameObject.SetActive(showBattlePointChangeMsg);
			_btnCloseBattlePointChangeMsg.gameObject.SetActive(!showBattlePointChangeMsg);
		}

		protected override void OnClose()
		{
			_setting.SaveVoice();
		}
	}

	public static class GameSetting
	{
		public const string Key_Sound = "_gs_sound";
		public const string _gs_sound = Key_Sound;
		public const string Key_BGM = "_gs_bgm";
		public const string Key_AutoAddSoldier = "_autoAddSoldier";
		public const string Key_ShowBattlePointChangeMsg = "_showBattlePointChangeMsg";
		public const float SoundValue = 0.7f;
		public const float BgmValue = 1f;
		public const int AutoAddSoldier = 1;

		//自定义方法：获取音量值
		public static float GetVoice(string voiceType)
		{
			// Unknown keys fall back to the BGM default of 1 without reading PlayerPrefs.
			switch (voiceType)
			{
				case Key_Sound:
					return PlayerPrefs.GetFloat(Key_Sound, SoundValue);
				case Key_BGM:
					return PlayerPrefs.GetFloat(Key_BGM, BgmValue);
				default:
					return BgmValue;
			}
		}

		public static bool GetAutoAddSoldierOpen()
		{
			// A user with no stored value gets AutoAddSoldier (1), so the option starts on.
			return PlayerPrefs.GetInt(User.Uid + Key_AutoAddSoldier, AutoAddSoldier) == 1;
		}

		//自定义方法：设置音量值（并写入本地记录）
		public static void SetVoice(string voiceType, float voiceValue)
		{
			// Writes under the given key without a user prefix, clamped to 0..1, so 1.3 is stored
			// as 1 and -0.2 as 0.
			PlayerPrefs.SetFloat(voiceType, Mathf.Clamp01(voiceValue));
		}
		
		public static bool GetShowBattlePointChangeMsg()
		{
			// Reuses the AutoAddSoldier constant (1) as default, so the message setting also
			// starts on until the user turns it off.
			return PlayerPrefs.GetInt(User.Uid + Key_ShowBattlePointChangeMsg, AutoAddSoldier) == 1;
		}
		
		public static void SetAutoAddSoldierState(int open)
		{
			PlayerPrefs.SetInt(User.Uid + Key_AutoAddSoldier, open);
		}
		
		public static void SetShowBattlePointChangeMsg(bool show)
		{
			PlayerPrefs.SetInt(User.Uid + Key_ShowBattlePointChangeMsg, show ? 1 : 0);
		}
	}
}
