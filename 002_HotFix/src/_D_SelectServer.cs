/*
 * Drives the login screen: it picks an account login path on start, loads the server list, chooses
 * the current server, then connects and logs in before handing off to the game. Awake wires the UI
 * and events and then calls Start, which schedules LoginAccountOnStart for the next frame. SDK
 * login results arrive through SDKLoginListener, and refresh events arrive through
 * MainEventCenter; both end in RefreshServerList, which fills _serverListInfo for ShowServerList,
 * PopNotice and CheckAutoEntryGame. Entering the game runs OnClickEntryGame, ConnectServer,
 * OnConnected, DoLogin and LoginCallback, then OnLoginSuccess or OnLoginFailed, with
 * _currentServerInfo as the shared selection. P_LoginUpdateData and LoginErrorCode describe the
 * version and error replies that OnLoginFailed handles.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class _Login : JDBehaviour
{
    [Tooltip("游戏版本")]
    private Text _textVersion;

    /// <summary>
    /// The panel showing the chosen server is wrapped in a plain object that is created and bound
    /// in Awake.
    /// </summary>
    private SelectedServerItem _currentServerListItem;
    [Tooltip("切换服务器按钮")]
    private Button _btnSwitchServer;
    [Tooltip("切换账号按钮")]
    private Button _btnSwitchAccount;
    [Tooltip("切换服务器按钮(右上角)")]
    private Button _btnSwitchServer2;
    [Tooltip("游戏公告按钮")]
    private Button _btnNotice;
    [Tooltip("开始游戏按钮")]
    private Button _btnStartGame;
    [Tooltip("开始游戏按钮/覆盖全屏")]
    private Button _btnStartGame2;
    private Text _textEntryGame;
    [Tooltip("调试用按钮，切换服务器列表")]
    private Button _btnDebug;
    [Tooltip("健康公告")]
    private Text _textGovTip;

    private GameObject _loginInland;
    private GameObject _loginOversea;

    /// <summary>
    /// The selection shared by the list dialog, ShowServerList and the login steps. Null means no
    /// server is chosen, and OnClickEntryGame then refuses to enter.
    /// </summary>
    private BattleServerInfo _currentServerInfo = null;

    private _AlertLoading _loading;
    /// <summary>
    /// Counts taps on the version text. At 5 it opens the debug server switcher and resets.
    /// </summary>
    private int _clickBtnDebugCount = 0;

    private P_ServerList1 _serverListInfo;

    private const string KEY_LOGIN_CHANNEL = "Key_LoginChannel";

    public override void Awake()
    {
        _textVersion = transform.Find<Text>("Canvas/TextVersion");

        var currentServerObj = transform.Find<GameObject>("Canvas/Main_01/Login/CurrentChoosedServer");
        _currentServerListItem = new SelectedServerItem();
        _currentServerListItem.OnCreate(currentServerObj);
        _btnSwitchServer = transform.Find<Button>("Canvas/Main_01/Login/CurrentChoosedServer");

        _btnSwitchAccount = transform.Find<Button>("Canvas/Layout/Btn_Account");

        _btnNotice = transform.Find<Button>("Canvas/Layout/Btn_Notice");
        _btnSwitchServer2 = transform.Find<Button>("Canvas/Layout/Btn_Server");
        _btnStartGame = transform.Find<Button>("Canvas/Main_01/Login/ButtonStartGame");
        _btnStartGame2 = transform.FindButton("Canvas/Main_02/Button");
        _textEntryGame = transform.Find<Text>("Canvas/Main_02/Button/Text");

        _btnDebug = transform.Find<Button>("Canvas/TextVersion");
        _textGovTip = transform.Find<Text>("Canvas/Main_01/Text");

        _loginInland = transform.Find<GameObject>("Canvas/Main_01");
        _loginOversea = transform.Find<GameObject>("Canvas/Main_02");

        // Both login panels stay hidden until ShowServerList calls ShowEntryPanel after the first
        // list arrives.
        _loginInland.SetActive(false);
        _loginOversea.SetActive(false);

        InitButtons();
        InitEvents();

        bool isOversea = PlatformWrap.IsOversea();
        _textGovTip.gameObject.SetActive(!isOversea);
        _btnSwitchServer2.gameObject.SetActive(isOversea);
        // Start is called directly here, so the first-frame login logic is scheduled only after
        // the buttons and events are wired.
        Start();
    }

    private void InitEvents()
    {
        MainEventCenter.Instance.RefreshServerList.AddListener(RefreshServerList);
        // 确保每个_Login都只有一个SDK回调， OnDestroy时取消
        SDKCallback.OnLoginCallback -= SDKLoginListener;
        SDKCallback.OnLoginCallback += SDKLoginListener;
    }

    private void SDKLoginListener(P_LoginData data)
    {
        // 提交SDK登录信息到服务器，然后刷新帐户绑定状态
        ServerList.CommitAccountInfo(RefreshServerList);
    }

    private void InitButtons()
    {
        // 公告
        _btnNotice.onClick.AddListener(() =>
        {
            // Tapping before the first server list arrives does nothing, and this button only
            // shows the first news item.
            if (_serverListInfo == null)
                return;

            News[] news = _serverListInfo.news;
            if (news == null || news.Length == 0)
            {
                Alert.Ok(Lang.Get("当前没有公告。"));
                return;
            }

            DialogManager.Show<_D_Notice>().OnShow(news[0]);
        });

        // 开始游戏按钮
        _btnStartGame.onClick.AddListener(OnClickEntryGame);
        _btnStartGame2.onClick.AddListener(OnClickEntryGame); // 海外
        // 切换账号
        _btnSwitchAccount.onClick.AddListener(() =>
        {
            if (PlatformWrap.IsOversea())
            {
                // Overseas players pick a login channel first. The second argument is true only
                // when the loaded list reports is_review == 1.
                DialogManager.Show<_D_SelectChannel>().OnShow(SwitchAccount, _serverListInfo != null && _serverListInfo.is_review == 1);
            }
            else
            {
                SwitchAccount();
            }
        });

        // 弹出服务器列表按钮
        _btnSwitchServer.onClick.AddListener(() =>//弹出选服
        {
            DialogManager.Show<_D_ServerList>().OnShow(_currentServerInfo, OnClickServerListItem);
        });

        _btnSwitchServer2.onClick.AddListener(() =>//弹出选服
        {
            DialogManager.Show<_D_ServerList>().OnShow(_currentServerInfo, OnClickServerListItem);
        });

        _btnDebug.onClick.AddListener(() =>
        {
            _clickBtnDebugCount++;
            // Five taps open the debug prefab, and the counter then restarts from zero, so a tenth
            // tap opens another one.
            if (_clickBtnDebugCount == 5)
            {
                _clickBtnDebugCount = 0;

                // 调试服务器列表用的
                var go = JDResources.Load<GameObject>("pfb_SwitchServerList");
                go = Instantiate(go);
                go.AddBehaviour<DebugSwitch>();
            }
        });

        // 开始游戏海外版的提示性文字扫光显示
        if (PlatformWrap.IsOversea())
        {
            // Fades the text to 0.7 alpha over 1 s and back to full over 1 s. SetLoops(-1) repeats
            // this 2 s cycle endlessly.
            DOTween.Sequence().Append(_textEntryGame.DOFade(0.7f, 1.0f)).Append(_textEntryGame.DOFade(1.0f, 1.0f)).SetLoops(-1);
        }
    }

    private void Start()
    {
        // 预加载弹框背景图
        DialogManager.PreCreateBlurBg();
        _textVersion.text = VersionManager.GetVersion();
        string channel = PlatformWrap.GetPlatformName();
        // Only these platform names get the full or the short notice text; any other name leaves
        // the label as it is.
        if (channel == "gmyyb")
        {
            _textGovTip.text = "抵制不良游戏，拒绝盗版游戏。注意自我保护，谨防受骗上当。\n适度游戏益脑，沉迷游戏伤身。合理安排时间，享受健康生活。\n游戏著作权人：示例游戏工作室  运营发行公司：样例发行商\n出版单位：示例出版单位  软著登记号：2016SR126957 \n文网游备字〔2016〕M-CSG  6409  号  批准文号：新广出审[2016]2324号\n出版文号：ISBN  978-7-7979-0971-6";
        }
        else if (channel == "gmu" || channel == "gmwdzj" || channel == "appstore_xkfb")
        {
            _textGovTip.text = "抵制不良游戏，拒绝盗版游戏。注意自我保护，谨防受骗上当。\n适度游戏益脑，沉迷游戏伤身。合理安排时间，享受健康生活。";
        }
        // Login is deferred to the next frame, after Awake has finished.
        _Scheduler.Instance.PerformInNextFrame(LoginAccountOnStart);
    }

    private void LoginAccountOnStart()
    {
        // 进入游戏时，自动登录
        if (PlatformWrap.IsOversea())
        {
            // 海外版需要自动登录
            string cachedLoginChannel = PlayerPrefs.GetString(KEY_LOGIN_CHANNEL,"null");//急速登录
            if (cachedLoginChannel == "null")
            {
                // AutoLogin is switched on when the suggested channel is non-empty and no id or
                // session is held. Login then follows only if AutoLogin is set and the channel
                // passes IsValidLoginChannel; otherwise the server list loads without logging in.
                ServerList.GetRecommendChannel((ServerList.P_LoginChannel data) =>
                {
                    User.login_channel = data.login_channel;
                    if (!string.IsNullOrEmpty(User.login_channel))
                    {
                        if (string.IsNullOrEmpty(User.login_id) || string.IsNullOrEmpty(User.login_session))
                        {
                            User.AutoLogin = true;
                        }
                    }
                    // User.login_channel可以作为唯一的是否登录过的标志了
                    if (User.AutoLogin && IsValidLoginChannel(User.login_channel))
                    {
                        LoginAccount(User.login_channel);
                    }
                    else
                    {
                        RefreshServerList();
                    }
                });
            }
            else
            {
                if (!string.IsNullOrEmpty(cachedLoginChannel) && IsValidLoginChannel(cachedLoginChannel))
                {
                    User.login_channel = cachedLoginChannel;
                    LoginAccount(User.login_channel);
                }
                else
                {
                    RefreshServerList();
                }
            }
        }
        else
        {
            // 国服默认自动登录
            if (string.IsNullOrEmpty(User.login_id) || string.IsNullOrEmpty(User.login_session))
            {
                // Inland, a missing id or session forces AutoLogin, and LoginAccount(null) uses
                // the SDK default login. Once SDKCallback raises its login callback,
                // SDKLoginListener refreshes the list.
                User.AutoLogin = true;
            }
            if (User.AutoLogin)
            {
                LoginAccount(null);
            }
            else
            {
                RefreshServerList();
            }
        }
    }

    private bool IsValidLoginChannel(string channel)
    {
        if (string.IsNullOrEmpty(channel))
        {
            return false;
        }
        // Example: "facebook" passes on any SDK, while any name outside this set passes only when
        // the SDK instance is PlatformLocal.
        if (channel == "google" || channel == "facebook" || channel == "twitter" || channel == "gamecenter" || channel == "apple")
        {
            return true;
        }
        return PlatformSdk.GetInstance() is PlatformLocal;
    }

    // 客户端-显示执行完了，开始进入服务器
    private void OnClickEntryGame()
    {
        // Cleared first, so that CheckAutoEntryGame, which calls this method, does not enter again
        // on a later list refresh.
        User.AutoEntryGame = false;
        if (PlatformWrap.IsOversea())
        {
            // Overseas, a known channel with no id or session re-runs that channel's account
            // switch. An empty channel skips this check and goes on to server entry.
            if (!string.IsNullOrEmpty(User.login_channel) && (string.IsNullOrEmpty(User.login_id) || string.IsNullOrEmpty(User.login_session)))
            {
                if (IsValidLoginChannel(User.login_channel))
                {
                    SwitchAccount(User.login_channel);
                }
                else
                {
                    DialogManager.Show<_D_SelectChannel>().OnShow(SwitchAccount, false);
                }
                return;
            }
        }
        else
        {
            // 国服判断没有登录过帐户或登录过期
            if (string.IsNullOrEmpty(User.login_id) || string.IsNullOrEmpty(User.login_session))
            {
                SwitchAccount();
                return;
            }
        }

        if (_currentServerInfo == null)
        {
            Alert.Ok(Lang.Get("请选择服务器"));
            return;
        }

        User.AutoLogin = false;
        User.ReloginServer = null;
        // Stored as the index string; ShowServerList parses it back with int.TryParse when the
        // server sends no login_sid.
        PlayerPrefs.SetString("lastServer", _currentServerInfo.index);
        StartGame();
    }

    private void RefreshServerList()
    {
        ServerList.SetDirty();
        ServerList.Get(serverListData =>
        {
            // 回调返回时界面可能已被释放
            if (gameObject == null)
            {
                // Unity's overloaded == reports a destroyed object as null, so nothing below runs
                // on a destroyed screen.
                return;
            }
            // Stored before the three calls below, which all read _serverListInfo.
            this._serverListInfo = serverListData;
            ShowServerList();
            PopNotice();
            CheckAutoEntryGame();
        });
    }

    private void CheckAutoEntryGame()
    {
        // 如果是重登会尝试自动进入游戏
        if (User.AutoEntryGame)
        {
            // A server given for relogin replaces the current choice, and open dialogs are closed
            // before entry is attempted.
            if (User.ReloginServer != null)
            {
                UpdateCurrentServer(User.ReloginServer);
            }
            DialogManager.CloseAllDialog();
            OnClickEntryGame();
        }
    }

    private void PopNotice()
    {
        News[] news = _serverListInfo.news;
        if (news == null || news.Length < 1)
        {
            return;
        }

        News item = news[0];
        // Only the first item can pop up, and only when is_force is 1 and _D_Notice.DontShowToday
        // returns false.
        if (item.is_force == 1 && !_D_Notice.DontShowToday())
        {
            DialogManager.Show<_D_Notice>().OnShow(item);
        }
    }

    private void ShowServerList()
    {
        bool useNewServerList = true;
        // Step 1: keep the current choice if its index is still in the new list; otherwise drop
        // it.
        if (_currentServerInfo != null)
        {
            BattleServerInfo[] battle_serverlist = _serverListInfo.battle_serverlist;
            bool found = false;
            for (int i = 0, n = battle_serverlist.Length; i < n; i++)
            {
                if (battle_serverlist[i].index == _currentServerInfo.index)
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                useNewServerList = false;
            }
            else
            {
                _currentServerInfo = null;
            }
        }

        // 当前使用的区服
        if (useNewServerList)
        {
            // Step 2: use the server's login_sid. When that is 0, use the saved lastServer; a
            // missing or unparsable value becomes 0, which matches only an entry indexed "0".
            int lastServerId = _serverListInfo.login_sid;
            if (lastServerId == 0)
            {
                if (!int.TryParse(PlayerPrefs.GetString("lastServer"), out lastServerId))
                {
                    lastServerId = 0;
                }
            }

            BattleServerInfo[] battle_serverlist = _serverListInfo.battle_serverlist;
            // Indexes are compared as strings, so a saved 12 matches "12" but not "012".
            string indexStr = lastServerId.ToString();
            bool found = false;
            for (int i = 0, n = battle_serverlist.Length; i < n; i++)
            {
                BattleServerInfo battleServerInfo = battle_serverlist[i];
                if (battleServerInfo.index == indexStr)
                {
                    found = true;
                    _currentServerInfo = battleServerInfo;
                    break;
                }
            }
            if (found)
            {
                useNewServerList = false;
            }
            else
            {
                _currentServerInfo = null;
            }
        }
        if (useNewServerList)
        {
            // Step 3: fall back to the last entry. With an empty list, _currentServerInfo stays
            // null and entry will ask for a server.
            if (_serverListInfo.battle_serverlist.Length > 0)
            {
                // 没记录过区服，默认选择服务器列表最后一个
                _currentServerInfo = _serverListInfo.battle_serverlist[_serverListInfo.battle_serverlist.Length - 1];
            }
        }

        // Runs even when the selection is null, so User.BattleServer and the panel item receive
        // the null as well.
        UpdateCurrentServer(_currentServerInfo);//选服

        // 显示进入区域
        ShowEntryPanel();
    }

    private void ShowEntryPanel()
    {
        bool isOversea = PlatformWrap.IsOversea();
        _loginInland.SetActive(!isOversea);
        _loginOversea.SetActive(isOversea);
    }

    private void StartGame()
    {
        ConnectServer();
    }

    private void ConnectServer()
    {
        // The address is read as host:port, so "name:9000" gives ip "name" and port 9000. A value
        // without ':' makes strArray[1] throw, and a non-numeric port makes int.Parse throw.
        string[] strArray = _currentServerInfo.address.Split(':');
        string ip = strArray[0];
        string port = strArray[1];

        _loading = Alert.Loading(Lang.Get("正在连接服务器..."));

        _JDSocketManager.Instance.ConnectSocket(ip, int.Parse(port), OnConnected, OnConnectFailed);
    }

    private void OnConnectFailed(string errmsg)
    {
        DestroyLoading();
        Alert.Ok(Lang.Get("连接服务器失败:") + errmsg);
    }

    private void DestroyLoading()
    {
        // Unity's bool conversion is false for a null or destroyed object, so only a live alert is
        // closed.
        if (_loading)
        {
            _loading.Close();
        }
    }

    private void OnConnected()
    {
        DestroyLoading();
        DoLogin();
    }

    private void DoLogin()
    {
        _loading = Alert.Loading(Lang.Get("正在登录..."));
        LoginHelper.DoLogin(_currentServerInfo.index, LoginCallback);
    }

    private void LoginCallback(string jsonStr)
    {
        // The reply is a JSON array with the return code at index 0. Code 1 means success, with
        // payloads at 1 and 2; any other code carries an error string at 1.
        JsonData root = JsonMapper.ToObject(jsonStr);
        int retcode = (int)root[0];

        if (retcode != 1)
        {
            OnLoginFailed(retcode, (string)root[1]);
            return;
        }
        OnLoginSuccess(root[1], root[2]);
    }

    private class P_ServerError
    {
        /// <summary>
        /// Declared as long because the param is a microsecond timestamp, which exceeds the int
        /// range.
        /// </summary>
        public long param;
    }
    private void OnLoginFailed(int errorCode, string errorInfo)
    {
        DestroyLoading();
        // Sockets are cleared on every failure, so the next entry attempt connects again through
        // ConnectServer.
        _JDSocketManager.Instance.ClearAllSockets();
        if (errorCode == LoginErrorCode.ERR_SERVER_STOPPED)
        {
            P_ServerError data = JsonMapper.ToObject<P_ServerError>(errorInfo);
            DialogManager.Show<_D_ServerNotice>().OnShow(data.param);
        }
        else if (errorCode == LoginErrorCode.ERR_VERSION)
        {
            P_LoginUpdateData data = JsonMapper.ToObject<P_LoginUpdateData>(errorInfo);
            var updateType = data.type;
            switch (updateType)
            {
                case UpdateType.Undefined:
                    // 不用更新
                    break;
                case UpdateType.Package:
                    // Without an about text the package update starts at once; otherwise the
                    // player confirms it through a Yes/No dialog first.
                    if (string.IsNullOrEmpty(data.about))
                    {
                        PlatformSdk.GetInstance().DoPackageUpdate(data.url, (int)data.mode, data.force);
                    }
                    else
                    {
                        _AlertYesNo alert = Alert.YesNo(data.about);
                        alert.SetYesButonText(Lang.Get("去下载"));
                        alert.SetYesCallback(() =>
                        {
                            alert.Close();
                            PlatformSdk.GetInstance().DoPackageUpdate(data.url, (int)data.mode, data.force);
                        });
                    }
                    break;
                case UpdateType.HotUpdate:
                    // The reply fields are copied into P_UpdateData. Both success and failure end
                    // in a dialog whose button quits the application.
                    P_UpdateData updateData = new P_UpdateData
                    {
                        type = data.type,
                        newver = data.newver,
                        url = data.url,
                        url_hotfix = data.url_hotfix,
                        force = data.force,
                        mode = data.mode,
                        data = data.data
                    };
                    var block = Alert.Loading("");
                    HotUpdateManager.Instance.HotUpdate(updateData, (error, isforce) =>
                    {
                        block.Close();
                        if (string.IsNullOrEmpty(error))
                        {
                            _AlertOk alertOk = Alert.Ok(Lang.Get("游戏更新成功,需要重新启动游戏以使更新生效!"));
                            alertOk.SetButtonText(Lang.Get("退出游戏"));
                            alertOk.SetCallback(Application.Quit);
                        }
                        else
                        {
                            Alert.Ok(string.Format(Lang.Get("很抱歉，游戏更新失败，请重试或联系客服.\n[{0}]"), error)).SetButtonText(
                                Lang.Get("退出游戏")).SetCallback(Application.Quit);
                        }
                    });
                    break;
                default:
                    // An unknown update type throws instead of falling through to the generic
                    // error handling below.
                    throw new Exception("Undefined update type: " + updateType);
            }
            return;
        }

        // 其他可能的服务器错误码
        User.login_id = null;
        User.login_session = null;

        Alert.Ok(Lang.TranslateJsonString(errorInfo, false)).SetCallback(() =>
        {
            // Overseas with no known channel, confirming the alert does nothing further.
            if (PlatformWrap.IsOversea())
            {
                if (!string.IsNullOrEmpty(User.login_channel))
                {
                    SwitchAccount(User.login_channel);
                }
            }
            else
            {
                SwitchAccount();
            }
        });
    }

    private void EntryGameScene()
    {
        // This alert is not kept in _loading. Unity defers Destroy to the end of the frame, so
        // OnEntryGame still runs while this object exists.
        Alert.Loading(Lang.Get("正在进入游戏..."));
        ServerList.SetDirty();
        Destroy(gameObject);
        Game.Instance.OnEntryGame();
    }

    private void OnLoginSuccess(JsonData data, JsonData data2)
    {
        try
        {
            DestroyLoading();
            // 相关日志记录
            __Game__.Instance.CurrentGameState = GameState.InGame;
            // Indices follow the server reply: data[1] is the uid, data[2] the uid key, data[3]
            // the new-account flag as text, data[6] the role timestamp and data2[1] the account
            // name. A missing index or a bad cast lands in the catch below.
            User.Uid = (int)data[1];
            User.Uidkey = (string)data[2];
            User.role_create_ts = data[6].ToString(); // 创建角色时间戳，SDK计费需要主动传次数据
            User.IsNewAccount = bool.Parse(data[3].ToString());
            User.login_account = (string)data2[1];

            if (User.IsNewAccount)
            {
                PlatformSdk.GetInstance().PlatformLogEvent("onNewAccount", User.Uid.ToString());
            }
            PlatformSdk.GetInstance().PlatformLogEvent("setServer", User.Uid.ToString() + "|" + (string) _currentServerInfo.index);
            BuglySDK.SetUid(User.Uid.ToString()); 
            UpdateDeviceInfo();
            // LoginAccountOnStart reads this stored value as the cached channel on the next
            // launch.
            PlayerPrefs.SetString(KEY_LOGIN_CHANNEL, User.login_channel); // 记录登录渠道

            EntryGameScene();
        }
        catch (Exception ex)
        {
            Alert.Ok(Lang.Get("登录失败：") + ex.Message);
        }
    }

    private int GetPlatformOSCode()
    {
        // Matching is exact and case-sensitive: "ios" gives 0, "android" gives 1, and anything
        // else, including "iOS", gives 3.
        string platformType = PlatformSdk.GetInstance().GetPlatformOSType();
        if (platformType.Equals("ios"))
        {
            return 0;
        }
        else if (platformType.Equals("android"))
        {
            return 1;
        }
        return 3;
    }

    // 发送机器设备信息到服务器
    private void UpdateDeviceInfo()
    {
        int os = GetPlatformOSCode();
        string idfy = PlatformSdk.GetInstance().GetDeviceIdfa();
        string imei = PlatformSdk.GetInstance().GetDeviceIdIMEI();
        string packageName = PlatformSdk.GetInstance().GetPackageName();
        string pushId = PlatformSdk.GetInstance().GetDevicePushId();
        string mac = "";
        string deviceId = PlatformSdk.GetInstance().GetDeviceId();

        // Arguments are positional in the JSON, and mac is always sent empty.
        Rpc.Send("updateDeviceInfo", Json.ToJsonString(os, packageName, pushId, idfy, deviceId, imei, mac), null, true, false, 0);
    }

    private void UpdateCurrentServer(BattleServerInfo battleServerInfo)
    {
        // Keeps the field, User.BattleServer and the panel item in step for each selection shown
        // to the player.
        _currentServerInfo = battleServerInfo;
        User.BattleServer = battleServerInfo; // 缓存当前的服务器
        _currentServerListItem.Refresh(battleServerInfo);
    }

    // 点击服务器列表项，更新当前登录服务器
    public void OnClickServerListItem(BattleServerInfo battleServerInfo)
    {
        // Passed to _D_ServerList as its selection callback by both switch-server buttons.
        UpdateCurrentServer(battleServerInfo);
    }

    // 登录账号
    private void LoginAccount(string channel)
    {
        // An empty channel means the SDK default login; otherwise the named channel is used.
        if (string.IsNullOrEmpty(channel))
        {
            PlatformSdk.GetInstance().DoLogin();
        }
        else
        {
            PlatformSdk.GetInstance().DoLoginWithChannel(channel);
        }
    }

    // 切换账号
    private void SwitchAccount(string channel = null)
    {
        // Same rule as LoginAccount: null or empty uses the SDK default switch.
        if (string.IsNullOrEmpty(channel))
        {
            PlatformSdk.GetInstance().SwitchAccount();
        }
        else
        {
            PlatformSdk.GetInstance().SwitchAccountWithChannel(channel);
        }
    }

    public override void OnDestroy()
    {
        // Undoes both subscriptions made in InitEvents, so a destroyed screen gets no more refresh
        // or login callbacks.
        MainEventCenter.Instance.RefreshServerList.RemoveListener(RefreshServerList);
        SDKCallback.OnLoginCallback -= SDKLoginListener;
    }
}

// 服务器返回的强制更新数据
public class P_LoginUpdateData
{
    public UpdateType type; // 0不更新，1热更新，2安装包
    public string newver; // 新版本号
    public string about;
    public string url; // 下载地址
    public string url_hotfix; // 热更新下载地址
    /// <summary>
    /// Stays 1 when the reply has no force key, because the mapper sets only the fields present in
    /// the JSON.
    /// </summary>
    public int force = 1; // 是否强制 0非强制 1强制
    public PackageUpdateMode mode;
    public string data; // 热更新的更新指令json
}

public class LoginErrorCode
{
    /// <summary>
    /// 游戏关闭功能, param 为开启时间的micro timestamp
    /// </summary>
	public const int ERR_SERVER_STOPPED = -3; // maintenance
    public const int ERR_VERSION = -7; // match the errcode in server code
}
