/*
 * Loading scene that runs from its first show until the switch into the City scene. OnCreate finds
 * the loading UI, the bottom menu and the menu camera and hides them, and OnFirstShow starts
 * DelayStart on the scheduler. New accounts first load all scenes, then watch the intro video
 * through CGPlayer, then go through the new-account UI before the user info load. Other accounts
 * go straight to DoLoadingUinfo, which waits for config, initialises Uinfo with OnProgress as its
 * progress callback, makes sure all scenes are loaded and then calls OnFinishLoading. Update
 * drives the video player, the progress bar and the rotating tips.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneLoading : GameScene
{
	[Tooltip("进度条文字")]
	[CanBeNull]
	private Text _loadingText;

	[Tooltip("进度条")]
	[CanBeNull]
	private Slider _progressBar;

	[Tooltip("底部主菜单")]
	[CanBeNull]
	private GameObject _mainMenuBottom;

	private GameObject _loadingUi;

	[CanBeNull]
	public Camera _menuCamera;

	public static GameSceneLoading Instance;

	/// <summary>
	/// Holds user info progress, clamped to at most 100 by OnProgress, and supplies 20 percent of
	/// the progress bar.
	/// </summary>
	private int _loadingProgressPart_1;

	private CGPlayer _cgplayer;

	private long _lastTipTs;

	private Action loadedListener;

	private readonly string[] _loadingTips = new string[]
	{
		Lang.Get("击败叛军可搜寻珍稀战舰"),
		Lang.Get("每日福利不要忘记领取哦"),
		Lang.Get("提升军衔可增加全体战舰火力"),
		Lang.Get("进行联盟建设以提升联盟等级"),
		Lang.Get("完成联盟任务赚取资源奖励"),
		Lang.Get("输入坐标可快速定位基地"),
		Lang.Get("当选联盟官员享有多重特权"),
		Lang.Get("扫荡副本快速提升指挥官等级"),
		Lang.Get("商城常逛，惊喜常有"),
		Lang.Get("星球领主可获得免费图纸"),
		Lang.Get("一闪一闪亮晶晶，满天都是咱的星")
	};

	private IEnumerator DelayStart()
	{
		yield return null;
		// This ends timer 10, and DoLoadingUinfo later restarts the same timer to measure scene
		// loading.
		_LoadingProfiler.SetTimeEntryLoading(JDDebug.TimeEnd(10, ""));
		Resources.UnloadUnusedAssets();
		this.OnProgress(2);
		yield return null;
		Game.Instance.CurrentGameState = GameState.LoadedFirstScene;
		if (User.IsNewAccount)
		{
			this.DoLoadingOP();
		}
		else
		{
			this.DoLoadingUinfo();
		}
		yield break;
	}

	private void DoLoadingOP()
	{
		_GameSceneManager.Instance.LoadAllScenes(new Action(this.OnOpLoaded));
	}

	/// <summary>
	/// Runs as the CGPlayer finish callback: it destroys the player object, starts music 3 and
	/// shows the new-account prefab, which is destroyed once account creation finishes.
	/// </summary>
	private void OnFinishOP()
	{
		if (this._cgplayer != null)
		{
			JDBehaviour.Destroy(this._cgplayer.gameObject);
			this._cgplayer = null;
		}
		AudioManager.Instace.PlaySound(AudioType.Music, 3, 1f, 0f, 0f, 1f, true);
		GameObject newAccountObject = JDResources.LoadInstance<GameObject>("pfb_NewAccountOversea");
		try
		{
			// Any exception while building the new account UI is shown as an alert, and the user
			// info load still starts in that case.
			new _NewAccountOversea(newAccountObject.transform).OnNewAccountCreateFinish += delegate
			{
				this.SetLoadingUIVisible(true);
				_LoginBg.Instance.SetVisible(true);
				this.DoLoadingUinfo();
				UnityEngine.Object.Destroy(newAccountObject);
			};
		}
		catch (Exception ex)
		{
			ExceptionExtension_Script.ShowAlert(ex, null, false, true);
			this.SetLoadingUIVisible(true);
			_LoginBg.Instance.SetVisible(true);
			this.DoLoadingUinfo();
			UnityEngine.Object.Destroy(newAccountObject);
		}
	}

	private void OnOpLoaded()
	{
		AudioManager.Instace.StopSound(AudioType.Music, 0.25f);
		AudioManager.Instace.StopSound(AudioType.DialogMusic, 0.25f);
		Alert.DestroyAllAlerts();
		this.SetLoadingUIVisible(false);
		_LoginBg.Instance.SetVisible(false);
		GameObject cgPlayerObject = JDResources.LoadInstance<GameObject>("pfb_cgplayer");
		// Because the object is kept across scene loads, only the explicit Destroy in OnFinishOP
		// removes it.
		UnityEngine.Object.DontDestroyOnLoad(cgPlayerObject);
		this._cgplayer = cgPlayerObject.AddBehaviour<CGPlayer>();
		this._cgplayer.SetOnFinish(new Action(this.OnFinishOP));
	}

	private IEnumerator WaitForCfgLoadingFinish(Action onFinish)
	{
		// Polls once per frame until Cfg reports it is initialised, then waits one more frame
		// after CheckException before calling back.
		while (!Cfg.HasInited)
		{
			yield return null;
		}
		Cfg.CheckException();
		yield return null;
		if (onFinish != null)
		{
			onFinish();
		}
		yield break;
	}

	private void DoLoadingUinfo()
	{
		this.OnProgress(3);
		_Scheduler.Instance.StartCoroutine(this.WaitForCfgLoadingFinish(delegate
		{
			Uinfo.Instance.Init(new Action<int>(this.OnProgress), delegate
			{
				JDDebug.TimeStart(10);
				// Even when all scenes are already loaded, the finish waits one frame, so
				// OnFinishLoading runs from a scheduled callback in both branches.
				if (_GameSceneManager.Instance.HasAllSceneLoaded())
				{
					_Scheduler.Instance.PerformInNextFrame(delegate
					{
						this.OnFinishLoading();
						_LoadingProfiler.SetTimeLoadScene(JDDebug.TimeEnd(10, ""));
					});
				}
				else
				{
					_GameSceneManager.Instance.LoadAllScenes(delegate
					{
						this.OnFinishLoading();
						_LoadingProfiler.SetTimeLoadScene(JDDebug.TimeEnd(10, ""));
					});
				}
			});
		}));
	}

	public override void Update()
	{
		if (this._cgplayer != null)
		{
			this._cgplayer.Update();
		}
		// Example: user info at 50 and scene progress at 75 give (50 * 0.2 + (int)(75 * 0.8)) *
		// 0.01 = (10 + 60) * 0.01 = 0.7.
		this._progressBar.normalizedValue = (this._loadingProgressPart_1 * 0.2f + this.GetSceneLoadingProgress()) * 0.01f;
		long serverTimestamp = TimeManager.ServerTimestamp;
		// A new tip is picked once the server timestamp has moved on by more than 10 since the
		// last pick.
		if (serverTimestamp - this._lastTipTs > 10L)
		{
			this._lastTipTs = serverTimestamp;
			this.UpdateLoadingTip();
		}
	}

	private void UpdateLoadingTip()
	{
		// Seeding with the current UTC second, 0 to 59, resets Unity's shared random state, and
		// every pick made within the same second gets the same tip.
		UnityEngine.Random.InitState(DateTime.UtcNow.Second);
		int tipIndex = UnityEngine.Random.Range(0, this._loadingTips.Length);
		this._loadingText.text = this._loadingTips[tipIndex];
	}

	private int GetSceneLoadingProgress()
	{
		return (int)(_GameSceneManager.Instance.GetLoadingProgress() * 0.8f);
	}

	private void OnFinishLoading()
	{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		this.SetLoadingUIVisible(false);
		Game.Instance.CurrentGameState = GameState.LoadedUinfo;
		// When CheckLogoutBuffer returns true, loading stops here with the loading UI hidden and
		// no switch to City.
		if (Game.Instance.CheckLogoutBuffer())
		{
			return;
		}
		Cfg.IconOpen.InitAllOnLoadingFinish();
		BroadcastManager.Init();
		this._mainMenuBottom.SetActive(true);
		this._mainMenuBottom.AddBehaviour<_MainMenu>();
		AudioManager.Instace.PlaySound(AudioType.Music, 2, 1f, 0f, 0f, 1f, true);
		// A failure in these notifications is shown as an alert, and the switch to City still
		// happens afterwards.
		try
		{
			MainContext.OnLoadingFinish();
			MissionUtils.CreateFlowChainForLogin();
			EventCenter.Instance.LoadingFinish.Broadcast();
			MainEventCenter.Instance.LoadingFinish.Broadcast();
		}
		catch (Exception ex)
		{
			ExceptionExtension_Script.ShowAlert(ex, null, false, true);
		}
		_GameSceneManager.Instance.SwitchScene("City");
		Game.Instance.CurrentGameState = GameState.InCity;
		PlatformSdk.GetInstance().SubmitUinfo(SdkHelper.CreatePlayerInfo());
		PlatformSdk.GetInstance().PlatformLogEvent("_tdFinishLoading", User.Uid.ToString());
		// The product list is requested only on overseas builds that price in US dollars.
		if (PlatformWrap.IsOversea() && PayConfig.PayCurrency == PayCurrency.USD)
		{
			PlatformSdk.GetInstance().GetProductList();
		}
		if (_LoginBg.Instance)
		{
			_LoginBg.Instance.Destroy();
		}
		Resources.UnloadUnusedAssets();
	}

	public override void SetVisible(bool isVisible)
	{
	}

	private void OnProgress(int progress)
	{
		this._loadingProgressPart_1 = Math.Min(progress, 100);
	}

	public override void OnStart()
	{
	}

	public override void OnFirstShow()
	{
		Alert.DestroyAllAlerts();
		_Scheduler.Instance.StartCoroutine(this.DelayStart());
		this._menuCamera.enabled = true;
		this.SetLoadingUIVisible(true);
	}

	private void SetLoadingUIVisible(bool visible)
	{
		this._loadingUi.SetActive(visible);
	}

	/// <summary>
	/// If HasLoaded is true, the listener runs at once. Otherwise a loading alert shows and the
	/// listener is combined with any earlier ones, for OnCreate to run a frame later.
	/// </summary>
	public void WaitForLoaded(Action listener)
	{
		if (this.HasLoaded())
		{
			listener();
			return;
		}
		Alert.Loading("", null);
		this.loadedListener = (Action)Delegate.Combine(this.loadedListener, listener);
	}

	public override void OnCreate()
	{
		if (this.loadedListener != null)
		{
			_Scheduler.Instance.PerformInNextFrame(delegate
			{
				this.loadedListener();
				Alert.DestroyAllAlerts();
			});
		}
		GameSceneLoading.Instance = this;
		this._loadingUi = base.Find("LoadingUI", true);
		this._loadingText = UguiExtension.FindText(this._loadingUi.transform, "Text", true);
		this._progressBar = UguiExtension.Find<Slider>(this._loadingUi.transform, "Slider", true);
		this.SetLoadingUIVisible(false);
		this._mainMenuBottom = base.Find("pfb_MainMenuBottom", true);
		this._mainMenuBottom.SetActive(false);
		this._menuCamera = base.Find<Camera>("MenuCamera");
		this._menuCamera.enabled = false;
	}

	public override string Name
	{
		get
		{
			return "Loading";
		}
	}
}
