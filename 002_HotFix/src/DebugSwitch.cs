/*
 * Debug panel for switching server lists, testing package and hot updates, toggling the FPS
 * display and repairing resources. Awake finds every control by its child path and calls Start.
 * Start preselects the dropdown entry that matches the current platform name and wires each
 * button. Most actions first compare the input text with a password constant and close the panel
 * on success. The FPS, cancel and repair buttons skip that check.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DebugSwitch : JDBehaviour
{
	/// <summary>
	/// The dropdown's value is used directly as an index into this list, so the dropdown must offer
	/// no more options than this list has, in the same order.
	/// </summary>
	private readonly List<string> Platforms = new List<string>
	{
		"local",
		"googleplay",
		"luobo",
		"googleplaynew"
	};

	[Tooltip("选择主服")]
	[NotNull]
	[SerializeField]
	private Dropdown _ddPlatform;

	[Tooltip("输入密码")]
	[NotNull]
	[SerializeField]
	private InputField _input = null;

	[Tooltip("切换到测试服列表")]
	[NotNull]
	[SerializeField]
	private Button _btnTest;

	[Tooltip("切换到线上服列表")]
	[NotNull]
	[SerializeField]
	private Button _btnNormal;

	[Tooltip("包更测试")]
	[NotNull]
	[SerializeField]
	private Button _btnPackageUpdate;

	[Tooltip("热更测试")]
	[NotNull]
	[SerializeField]
	private Button _btnHotUpdate;

	[Tooltip("开启/关闭FPS显示")]
	[NotNull]
	[SerializeField]
	private Button _btnShowFps;

	[Tooltip("取消")]
	[NotNull]
	[SerializeField]
	private Button _btnNo;

	[Tooltip("修复资源")]
	[NotNull]
	[SerializeField]
	private Button _btnFix;

	private const string Passwords = "DEBUG_PASSWORD_PLACEHOLDER";

	private const string Passwords2 = "DEBUG_PASSWORD2_PLACEHOLDER";

	public override void Awake()
	{
		this._ddPlatform = UguiExtension.Find<Dropdown>(this.transform, "Dropdown", true);
		this._input = UguiExtension.Find<InputField>(this.transform, "InputField", true);
		this._btnTest = UguiExtension.Find<Button>(this.transform, "ButtonTest", true);
		this._btnNormal = UguiExtension.Find<Button>(this.transform, "ButtonNomal", true);
		this._btnPackageUpdate = UguiExtension.Find<Button>(this.transform, "ButtonPackageUpdate", true);
		this._btnHotUpdate = UguiExtension.Find<Button>(this.transform, "ButtonHotUpdate", true);
		this._btnShowFps = UguiExtension.Find<Button>(this.transform, "ButtonFpsShown", true);
		this._btnNo = UguiExtension.Find<Button>(this.transform, "ButtonNo", true);
		this._btnFix = UguiExtension.Find<Button>(this.transform, "ButtonFix", true);
		this.Start();
	}

	/// <summary>
	/// This is an exact, case-sensitive match against Passwords, and a mismatch shows its own
	/// message, so callers simply do nothing on false.
	/// </summary>
	private bool CheckPasswrods()
	{
		if (this._input.text == Passwords)
		{
			return true;
		}
		MessageManagerOld.Show("密码错误！", new object[0]);
		return false;
	}

	private void Start()
	{
		// When several entries match, the last one wins; when none matches, index 0 stays
		// selected. A platform name of luobo selects index 2.
		int platformIndex = 0;
		for (int i = 0; i < this.Platforms.Count; i++)
		{
			if (this.Platforms[i] == PlatformWrap.GetPlatformName())
			{
				platformIndex = i;
			}
		}
		this._ddPlatform.value = platformIndex;
		this._btnTest.onClick.AddListener(delegate
		{
			if (this.CheckPasswrods())
			{
				Config.ForceGetRealServerList = false;
				MessageManagerOld.Show("切换到测试服列表", new object[0]);
				PlatformLocal.TestPlatformName = this.Platforms[this._ddPlatform.value];
				PlatformSdk.Switch(PlatformType.Local);
				MainEventCenter.Instance.RefreshServerList.Broadcast();
				this.Close();
			}
		});
		this._btnNormal.onClick.AddListener(delegate
		{
			// The required password depends on the current SDK type. Local needs Passwords2 and
			// only forces the real server list. Other types need Passwords and switch again to the
			// same platform type. Both paths refresh the server list and destroy the panel.
			string text = this._input.text;
			if (PlatformSdk.PlatformType == PlatformType.Local)
			{
				if (text != Passwords2)
				{
					MessageManagerOld.Show("内部测试包不允许切换到线上服!", new object[0]);
					return;
				}
				MessageManagerOld.Show("切换到线上服列表", new object[0]);
				Config.ForceGetRealServerList = true;
				MainEventCenter.Instance.RefreshServerList.Broadcast();
				JDBehaviour.Destroy(this.gameObject);
				return;
			}
			else
			{
				if (text == Passwords)
				{
					MessageManagerOld.Show("切换到线上服列表", new object[0]);
					PlatformSdk.Switch(PlatformSdk.PlatformType);
					MainEventCenter.Instance.RefreshServerList.Broadcast();
					JDBehaviour.Destroy(this.gameObject);
					return;
				}
				MessageManagerOld.Show("密码错误", new object[0]);
				return;
			}
		});
		this._btnPackageUpdate.onClick.AddListener(delegate
		{
			if (this.CheckPasswrods())
			{
				Config.TestPackagetUpdate = true;
				VersionManager.CheckUpdate();
				this.Close();
			}
		});
		this._btnHotUpdate.onClick.AddListener(delegate
		{
			if (this.CheckPasswrods())
			{
				Config.TestHotUpdate = true;
				// The version is reset before the update check, which the package-update test
				// above does not do.
				VersionManager.ResetVersion();
				VersionManager.CheckUpdate();
				this.Close();
			}
		});
		this._btnShowFps.onClick.AddListener(delegate
		{
			MainEventCenter.Instance.SwitchFpsShown.Broadcast();
			this.Close();
		});
		this._btnNo.onClick.AddListener(new UnityAction(this.Close));
		this._btnFix.onClick.AddListener(delegate
		{
			// No password is asked here. The origin version is zeroed before the alert is shown,
			// and the alert's only button quits the application.
			VersionManager.SetZeroOriginVersion();
			_AlertOk alert = Alert.Ok(Lang.Get("游戏资源异常,请重新启动游戏,尝试自动修复!"), null);
			alert.SetButtonText(Lang.Get("退出"));
			alert.SetCallback(new Action(Application.Quit));
		});
	}

	private void Close()
	{
		JDBehaviour.Destroy(base.gameObject);
	}
}
