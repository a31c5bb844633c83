/*
 * Runs the client session around a singleton Game. Awake finds the /Main object and starts
 * DelayStart, which sets up audio, config, the SDK, messages and networking, then shows the login
 * screen and only then enables Escape handling. Update and CoroutineUpdate drive the shared
 * managers each frame unless _stopUpdate is set. Escape walks a fixed cascade: top alert, prompt
 * alert, top dialog, then an exit or relogin prompt. Logout is refused or deferred in some states;
 * otherwise DoLogout tears the managers down over several frames and reloads the Login scene. The
 * game state lives on __Game__.Instance and is read throughout.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game : GameBase
{
    private const string KeyStr_escape = "escape";

    /// <summary>
    /// Set when the exit or relogin prompt opens and cleared by its button callback. While it is
    /// true, Escape does nothing, so a second prompt is never stacked on the first.
    /// </summary>
    private bool _isExitDialogShowing = false;

    /// <summary>
    /// The Yes callback of ReLogin checks this and returns without logging out while it is true.
    /// </summary>
    public static bool IsLoadingSceneAsyn = false;

    public AudioManager AudioManager { get; private set; }

    /// <summary>
    /// Becomes true only at the end of DelayStart. Until then HandleKeyInput ignores Escape,
    /// because the alerts and dialogs it inspects may not exist yet.
    /// </summary>
    private static bool _isInitGameDone = false;

    /// <summary>
    /// Static. DoLogout sets it so Update and CoroutineUpdate stop calling managers while they are
    /// destroyed, and clears it just before the Login scene loads.
    /// </summary>
    private static bool _stopUpdate = false;

    public GameState CurrentGameState
    {
        get { return __Game__.Instance.CurrentGameState; }
        set { __Game__.Instance.CurrentGameState = value; }
    }

    public static Game Instance { get; private set; }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// With showTip false it logs out at once; the SDK account-change callback uses this form.
    /// Otherwise it asks first, and the dialog closes even when IsLoadingSceneAsyn makes the Yes do
    /// nothing.
    /// </summary>
    public void ReLogin(bool showTip = true)
    {
        if (showTip)
        {
            _isExitDialogShowing = true;
            var a = Alert.YesNo(Lang.Get("是否返回登录界面?"));
            a.SetYesCallback(() =>
            {
                a.Close();

                if (IsLoadingSceneAsyn)
                {
                    return;
                }

                Logout();
            });
            a.SetButtonClickCallback(() =>
            {
                _isExitDialogShowing = false;
            });
        }
        else
        {
            Logout();
        }
    }

    /// <summary>
    /// Key input is handled first, so an Escape that closes a dialog takes effect before the
    /// managers and DialogManager update in the same frame.
    /// </summary>
    public override void Update()
    {
        if (_stopUpdate)
            return;

        HandleKeyInput();

        Uinfo.Instance.Update();
        _GameSceneManager.Instance.Update();

        JDBehaviourManager.Instance.Update();
        ZensaDexObjectTimerManager.Instance.Update();

        DialogManager.Update();
    }

    public override void CoroutineUpdate()
    {
        if (_stopUpdate)
            return;

        EventCenter.Instance.CoroutineUpdate();
        JDCoroutine.Instance.CoroutineUpdate();
    }

    public void OnGUI()
    {
    }

    /// <summary>
    /// Only regaining focus counts, and only in InGame or InCity; then server time is refreshed,
    /// since time may have passed while unfocused.
    /// </summary>
    public override void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            if (CurrentGameState == GameState.InGame
                || CurrentGameState == GameState.InCity)
            {
                if (TimeManager.Instance != null)
                {
                    TimeManager.Instance.Refresh();
                }
            }
        }
    }

    private bool IsEscapeDown()
    {
        return Input.GetKeyDown(KeyStr_escape);
    }

    /// <summary>
    /// When true, Escape over a visible dialog is consumed without closing it. It never falls
    /// through to the exit prompt.
    /// </summary>
    bool _blockEscDialog = false;
    public void SetBlockEsc(bool block)
    {
        _blockEscDialog = block;
    }

    /// <summary>
    /// Escape acts on the first match in this order: topmost Ok alert, topmost YesNo alert, topmost
    /// prompt alert, visible top dialog, an exit prompt already showing, the platform relogin
    /// cover, InCity, and finally the exit prompt.
    /// </summary>
    private void HandleKeyInput()
    {
        if (IsEscapeDown() && _isInitGameDone)
        {
            var c = Alert.root;
            if (c != null && c.childCount > 0)
            {
                // The last child under the alert root is the one shown on top.
                var alertBrothersRoot = c.GetChild(c.childCount - 1);
                var alertOk = alertBrothersRoot.GetComponent<_AlertOk>();
                if (alertOk != null)
                {
                    // Presses the Ok alert by invoking its OnClick method by name.
                    alertOk.Invoke("OnClick", 0);
                    return;
                }

                var alertYesNo = alertBrothersRoot.GetComponent<_AlertYesNo>();
                if (alertYesNo != null)
                {
                    // The click callback runs before Close, so flags such as _isExitDialogShowing
                    // are reset exactly as on a real button press.
                    if (alertYesNo._buttonClickCallback != null)
                    {
                        alertYesNo._buttonClickCallback();
                    }

                    alertYesNo.Close();
                    return;
                }
            }

            var c2 = _AlertWithPrompt.root;
            if (c2 != null && c2.childCount > 0)
            {
                var alertYesNo2 = BehaviourExtensions.GetBehaviour<_AlertYesNoWithPrompt>(c2.GetChild(c2.childCount - 1).gameObject);
                if (alertYesNo2 != null)
                {
                    if (alertYesNo2._buttonClickCallback != null)
                    {
                        alertYesNo2._buttonClickCallback();
                    }

                    alertYesNo2.Close();
                    return;
                }
            }

            var top = DialogManager.GetTopDialog();
            if (top != null && DialogManager.IsDialgRootVisible())
            {
                if (!_blockEscDialog)
                {
                    top.Close();
                }
                // Returns even when closing is blocked, so Escape over a dialog never reaches the
                // exit or relogin prompts.
                return;
            }

            if (_isExitDialogShowing)
            {
                return;
            }

            // With the relogin cover on, Escape never offers ReLogin: it hands over to the SDK
            // exit if one is needed, otherwise shows the exit prompt.
            if (PlatformSdk.GetInstance().IsCoverRelogin())
            {
                if (PlatformSdk.GetInstance().IsNeedSdkExit())
                {
                    PlatformSdk.GetInstance().DoSdkExit();
                    return;
                }

                TryExitGame();
                return;
            }

            // In the city, overseas builds offer to quit; other builds offer to return to login.
            if (CurrentGameState == GameState.InCity)
            {
                if (PlatformWrap.IsOversea())
                {
                    TryExitGame();
                    return;
                }

                ReLogin();
                return;
            }

            TryExitGame();
        }
    }

    /// <summary>
    /// An SDK-provided exit flow takes precedence over the game's own quit prompt.
    /// </summary>
    private void TryExitGame()
    {
        if (PlatformSdk.GetInstance().IsNeedSdkExit())
        {
            PlatformSdk.GetInstance().DoSdkExit();
            return;
        }

        PopExitDialog();
    }

    private void PopExitDialog()
    {
        _isExitDialogShowing = true;
        Alert.YesNo(Lang.Get("是否退出游戏?")).SetYesCallback(Quit).SetButtonClickCallback(() =>
        {
            _isExitDialogShowing = false;
        });
    }

    /// <summary>
    /// Marks a logout that was requested during InGame and not yet carried out.
    /// </summary>
    bool logoutBuffer = false;

    /// <summary>
    /// Replays a deferred logout. If the state is still InGame, Logout sets the flag again and this
    /// still returns true.
    /// </summary>
    public bool CheckLogoutBuffer()
    {
        if (logoutBuffer == true)
        {
            Logout();
            return true;
        }
        return false;
    }

    public void Logout()
    {
        // Calls in these states do nothing; Logouting also stops a second teardown from starting.
        if (CurrentGameState == GameState.Uninitialized
            || CurrentGameState == GameState.EnterGame
            || CurrentGameState == GameState.Logouting)
        {
            return;
        }

        if (CurrentGameState == GameState.InGame) // logout will destry alerts, so at this time, key press will crash,because input error
        {
            logoutBuffer = true;
            return;
        }

        // Cleared here because a logout is now actually running.
        logoutBuffer = false;

        // The state changes before the coroutine starts, so any further Logout call returns at the
        // guard above.
        Instance.CurrentGameState = GameState.Logouting;
        PlatformSdk.GetInstance().OnGameLogout();
        // Runs on __Game__ rather than on _Scheduler, whose coroutines DoLogout stops as its first
        // act.
        __Game__.Instance.StartCoroutine(DoLogout());
    }

    /// <summary>
    /// Tears down in dependency order across several frames: timers and handlers first, then
    /// sockets and RPC, player and scene data, dialogs, messaging, event centers and resources. It
    /// finishes by destroying /Main and loading Login.
    /// </summary>
    IEnumerator DoLogout()
    {
        _stopUpdate = true;
        // Restores normal time speed so the next session does not inherit a paused or scaled
        // clock.
        Time.timeScale = 1;

        _Scheduler.Instance.StopAllCoroutines();

        Alert.Loading("").SetBackgroundEnable(true);

        JDDefaultExceptionHandle.Clear();
        TimeManager.Instance.Destroy();
        yield return null;

        _JDSocketManager.Instance.ClearAllSockets();
        MessageHandler.Clear();
        BaseRpc.Clear();

        Uinfo.Destroy();
        
        _GameSceneManager.Instance.Destroy();

        DOTween.Clear(false);
        User.Destroy();

        DialogManager.Destroy();

        SceneDontDestroyOnLoad.Destroy();
        yield return null;

        MessageManager.Destroy();
        MessageManagerOld.Destroy();
        WarningUI.Destory();
        BroadcastManager.Destory();
        yield return null;

        // Broadcast before EventCenter is destroyed so Logout listeners still receive it.
        EventCenter.Instance.Logout.Broadcast();
        EventCenter.Destroy();

        MainEventCenter.Destroy();
        ZensaDexObjectTimerManager.Destroy();
        JDBehaviourManager.Destroy();
        JDCoroutine.Destroy();
        MainContext.Destroy();

        GameResources.Destroy();

        Cfg.Clear();

        Alert.Destroy();

        if (_LoginBg.Instance)
        {
            _LoginBg.Instance.Destroy();
        }

        // _stopUpdate is static, so it is reset here or Update would stay disabled for the next
        // session.
        _stopUpdate = false;
        UnityEngine.Object.Destroy(transform.gameObject);
        SceneManager.LoadScene("Login");
    }

    Transform transform;

    /// <summary>
    /// The transform field found here is what InitMusic reads AudioManager from and what DoLogout
    /// destroys.
    /// </summary>
    public void Awake()
    {
        transform = GameObject.Find("/Main").transform;

        Instance = this;

        CurrentGameState = GameState.Uninitialized;
        _isInitGameDone = false;

        InitDebug();
        _Scheduler.Instance.StartCoroutine(DelayStart());
    }

    private void ShowLogin()
    {
        JDResources.LoadInstance<GameObject>("pfb_Login").AddBehaviour<_Login>();
    }

    /// <summary>
    /// On a crash the handler logs out when in the city and quits the app otherwise. The server tag
    /// reads name@index, or null@null with no battle server.
    /// </summary>
    void InitDebug()
    {
        Action handleCrash = () =>
        {
            if (CurrentGameState == GameState.InCity)
            {
                Logout();
            }
            else
            {
                Quit();
            }
        };

        Func<string> battleServerNameFunc = () =>
        {
            var o = "null";
            var oo = "null";
            if (User.BattleServer != null)
            {
                o = User.BattleServer.name;
                oo = User.BattleServer.index;
            }
            return string.Format("{0}@{1}", o, oo);
        };

        Func<string> getVersion = VersionManager.GetVersion;
        Func<string> getUid = () => User.Uid.ToString();
        var platform = PlatformSdk.GetInstance();

        JDDefaultExceptionHandle.Init(handleCrash, platform, battleServerNameFunc, getVersion, getUid);
    }

    /// <summary>
    /// Steps are separated by single-frame yields. Login is shown only after networking is set up,
    /// and Escape is enabled last.
    /// </summary>
    IEnumerator DelayStart()
    {
        InitMusic();
        yield return null;

        Cfg.InitAsync();
        _GameSceneManager.Instance.PreLoadLoadingScene();

        InitSdk();
        yield return null;

        MessageManager.Init();
        MessageManagerOld.Init();
        yield return null;

        InitNetwork();

        ShowLogin();

        _isInitGameDone = true;
    }

    /// <summary>
    /// Loads all scenes and switches to Loading only once the Loading scene reports that it is
    /// loaded.
    /// </summary>
    public void OnEntryGame()
    {
        ((GameSceneLoading)_GameSceneManager.Instance.FindScene("Loading")).WaitForLoaded(() =>
        {
            _GameSceneManager.Instance.LoadAllScenes();
            _GameSceneManager.Instance.SwitchScene("Loading");
        });
    }

    /// <summary>
    /// Two socket callbacks are registered. The first clears the touch block and all alerts and
    /// logs out when in the city. The second, in the city only, logs in again with the stored
    /// login_id or raises ReloginFailed when none is stored.
    /// </summary>
    void InitNetwork()
    {
        BaseRpc.Init();
        _JDSocketManager.Instance.RegisiterInterface(() =>
        {
            _TouchBlockLayer.Instance.Clear();
            Alert.DestroyAllAlerts();
            if (CurrentGameState == GameState.InCity)
            {
                Logout();
            }
        }, () =>
        {
            if (CurrentGameState == GameState.InCity)
            {
                if (!string.IsNullOrEmpty(User.login_id))
                {
                    LoginHelper.DoLogin(User.BattleServer.index, ReloginCallback);
                }
                else
                {
                    _JDSocketManager.Instance.DefaultSocket.HandleJDException(
                        new JDException(JDException.TriggerType.ReloginFailed));
                }
            }
        });

        MessageHandler.OnPush = (opcode, data) =>
        {
            EventCenter.Instance.OnPush(opcode, data);
        };

        MessageHandler.OnChat = (jsonStr) =>
        {
            try
            {
                var chat = JsonMapper.ToObject<P_Chat>(jsonStr);

                // mtype 10000 carries voice data as JSON in msg and is parsed, not translated.
                // Other types get msg translated, and the sender name too unless mtype is 0.
                if (chat.mtype != 10000)
                {
                    if (chat.mtype != 0)
                    {
                        chat.uname = Lang.Get(chat.uname);
                    }

                    chat.msg = Lang.TranslateJsonString(chat.msg);
                }


                //语音Data
                if (chat.mtype == 10000)
                {
                    chat.datavoice = JsonMapper.ToObject<P_VoiceData>(chat.msg);
                }

                EventCenter.Instance.Chat.Broadcast(chat);
            }
            catch (System.Exception e)
            {
                // Only the first 300 characters of the raw payload go into the error context.
                var context = string.Format("OnChat-Data={0}", jsonStr.Substring(0, Mathf.Min(jsonStr.Length, 300)));
                e.ShowAlert(context, false);
            }
        };
    }

    /// <summary>
    /// ReLogin
    /// </summary>
    void ReloginCallback(string jsonStr)
    {
        JsonData j = JsonMapper.ToObject(jsonStr);

        if ((int)j[0] != 1)
        {
            _JDSocketManager.Instance.DefaultSocket.HandleJDException(new JDException(JDException.TriggerType.ReloginFailed));
            return;
        }

        if ((int)j[1][1] != User.Uid)
        {
            _JDSocketManager.Instance.DefaultSocket.HandleJDException(new JDException(JDException.TriggerType.ReloginFailed));
            return;
        }

        TimeManager.Instance.Refresh();
        Singleton<PlayerInfo>.Instance.Refresh(null);

        EventCenter.Instance.SocketReconnected.Broadcast();
    }

    void InitSdk()
    {
        MainEventCenter.Instance.ClientRechargeCallback.AddListener((code, msg) =>
        {
        });
        MainEventCenter.Instance.ProductListCallback.AddListener((code, msg) =>
        {
            if (code == 1)
            {
                PayConfig.OnProductList(JsonMapper.ToObject<P_Product_Store[]>(msg));
            }
        });


        EventCenter.Instance.AddPushListener(new[] { (int)PushOpcode.BILL, (int)PushOpcode.SDK_GIFT, (int)PushOpcode.PLAYER_RECHARGE_REWARD }, (opcode, data) =>
        {
            if (opcode == (int)PushOpcode.BILL)
            {
                // A BILL payload is six comma-separated fields, with the product id in field 2.
                // For "a,b,1,300,e,f", id 1 shows gold with amount 300. Any other length or id
                // skips the message but still refreshes the player and the VIP shop.
                var info = data.Split(',');
                if (info.Length == 6)
                {
                    var id = int.Parse(info[2]);
                    if (id == 1 || id == 2)
                    {
                        switch (id)
                        {
                            case 1:
                                MessageManager.ShowRewards(ItemId.Gold.ToString() + "|" + info[3]);
                                break;
                            case 2:
                                var 月卡 = Lang.Get("月卡");
                                MessageManager.Show(Lang.Get("您所购买的商品{0}已到账"), 月卡);
                                Singleton<VipShopInfo>.Instance.RefreshMonthCard();
                                break;
                        }
                    }
                }

                if (Uinfo.Instance != null && Uinfo.Instance.Player != null)
                {
                    Uinfo.Instance.Player.Refresh(() =>
                    {
                        EventCenter.Instance.UpdateGold.Broadcast();
                    });
                }

                Uinfo.Instance.VipShop.Refresh();
            }
            else if (opcode == (int)PushOpcode.SDK_GIFT)
            {
                // Payloads containing "2033" are passed to OnShow as text; any other payload must
                // parse as an int or int.Parse throws.
                if (data.Contains("2033"))
                {
                    DialogManager.Show<_D_OnGiftBag>().OnShow(data);
                }
                else
                {
                    DialogManager.Show<_D_OnGiftBag>().OnShow(int.Parse(data));
                }
            }
            else if (opcode == (int)PushOpcode.PLAYER_RECHARGE_REWARD)
            {
                var res = JsonMapper.ToObject<P_GidtRechargeData>(data);
                Uinfo.Instance.AddItemAndShow(res.reward);
            }
        });

        SDKCallback.OnSdkAccountChange = () =>
        {
            ReLogin(false);
        };
        // Removing before adding keeps exactly one OnSdkLogin subscription even if InitSdk runs
        // again.
        SDKCallback.OnLoginCallback -= OnSdkLogin;
        SDKCallback.OnLoginCallback += OnSdkLogin;
        SDKCallback.OnExitGame = PopExitDialog;
        SDKCallback.OnShareScreenshots = () =>
        {
            string name = "Screenshot.png";
            string path = FileStrategy.WritableDir + "/" + name;
            ScreenCapture.CaptureScreenshot(name);

            // CaptureScreenshot writes the file at the end of the frame, so sharing waits one
            // frame.
            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                PlatformSdk.GetInstance().ShareScreenshots(path);
            });
        };
    }

    /// <summary>
    /// An SDK sign-in is the account to log in with, unless an account action of the game is
    /// waiting for it: then it goes to the temp fields and that action decides.
    /// </summary>
    static void OnSdkLogin(P_LoginData data)
    {
        var onChannelAccountChange = SDKCallback.OnChannelAccountChange;
        if (onChannelAccountChange != null)
        {
            // Cleared before the callback runs, so a waiting account action receives only one
            // sign-in.
            SDKCallback.OnChannelAccountChange = null;
            User.login_id_temp = data.login_id;
            User.login_session_temp = data.login_session;
            User.login_channel_temp = data.login_channel;
            onChannelAccountChange();
            return;
        }
        User.login_id = data.login_id;
        User.login_session = data.login_session;
        User.login_account = data.login_account;
        User.login_channel = data.login_channel;
    }

    /// <summary>
    /// Plays login music at once, gives alerts their open sounds, and switches background and
    /// ambient tracks by target scene. Any other scene name leaves the music unchanged.
    /// </summary>
    void InitMusic()
    {
        AudioManager = transform.gameObject.GetComponent<AudioManager>();
        _GameSetting_Sound.InitDefault();
        AudioManager.PlaySound(AudioType.Background, (int)BackgroundMusicName.BgLogin, 1.0f, 0, 0, 1, true);

        _AlertOk.SetOpenCallback(() =>
        {
            AudioManager.PlaySound(AudioType.Description, (int)DescriptionSoundName.Confirm);
        });

        _AlertYesNo.SetOpenCallback(() =>
        {
            AudioManager.PlaySound(AudioType.Description, (int)DescriptionSoundName.Tips);
        });

        Action<string, string> onSceneSwitch = (from, to) =>
        {
            if (to == "City")
            {
                // The city tracks are not restarted when the clip with id 2 is already playing.
                if (!IsPlayingSoundById(2))
                {
                    AudioManager.Instace.PlaySound(AudioType.Background, (int)BackgroundMusicName.BgCity);
                    AudioManager.Instace.PlaySound(AudioType.Background1, 96);//城市环境音
                }
            }
            else if (to == "Battle")
            {
                AudioManager.Instace.PlaySound(AudioType.Background, (int)BackgroundMusicName.BgBattle);
                AudioManager.Instace.PlaySound(AudioType.Background1, 98);//战斗环境音
            }
            else if (to == "Loading")
            {
                AudioManager.Instace.PlaySound(AudioType.Background, (int)BackgroundMusicName.BgLogin);
            }
            else if (to == "World")
            {
                PlayBg(WorldPosition.Inst.GetNowAreaIndex());
            }
            else if (to == "None")
            {
                AudioManager.Instace.StopSound(AudioType.Background, 0.25f);
            }
        };
        EventCenter.Instance.SceneSwitch.AddListener(onSceneSwitch);

        EventCenter.Instance.EntryGalaxyArea.AddListener((index) =>
        {
            // Area changes during Loading do not change the music; the switch to World applies it
            // later.
            if (_GameSceneManager.Instance.CurrentScene.Name != "Loading")
            {
                PlayBg(index);
            }
        });
    }

    //进入星系区播放背景音乐
    void PlayBg(int areaIndex)
    {
        var lv = WorldConfig.GetAreaLevel(areaIndex);
        if (lv == 0)
        {
            if (!IsPlayingSoundById(2))
            {
                AudioManager.Instace.PlaySound(AudioType.Background, (int)BackgroundMusicName.BgCity);
                AudioManager.Instace.PlaySound(AudioType.Background1, 96);//城市环境音
            }
        }
        else if (lv == 1)
        {
            if (!IsPlayingSoundById(124))
            {
                AudioManager.Instace.PlaySound(AudioType.Background, 124);
                AudioManager.Instace.PauseSound(AudioType.Background1);
            }
        }
        else if (lv == 2)
        {
            if (!IsPlayingSoundById(125))
            {
                AudioManager.Instace.PlaySound(AudioType.Background, 125);
                AudioManager.Instace.PauseSound(AudioType.Background1);
            }
        }

    }

    /// <summary>
    /// Matches on the clip name as text: id 124 matches only a clip named "124", and only while
    /// that source is playing.
    /// </summary>
    bool IsPlayingSoundById(int clipName)
    {
        var audioSource = AudioManager.Instace.gameObject.GetComponent<AudioSource>();
        if (audioSource.clip.name.Equals(clipName.ToString()) && audioSource.isPlaying == true)
            return true;
        else
            return false;
    }
}
