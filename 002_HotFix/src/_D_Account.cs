/*
 * Account dialog that shows the player's uid, name and head icon, reports whether the login is
 * bound to a channel, and runs the bind, unbind, switch-binding and switch-account flows. Every
 * flow except unbind first opens _D_SelectChannel, stores its own handler in the single
 * SDKCallback.OnChannelAccountChange slot and asks PlatformSdk to log in on the chosen channel;
 * that handler then reads the pending User.login_*_temp values. The binding flows send those
 * values to the server and promote them to the active login fields only when the result code is 1,
 * while switching account promotes them directly and logs out. Every handler that reads the temp
 * fields clears them afterwards, and each successful binding change refreshes the view through
 * OnAccountStateChange.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class _D_Account : Dialog
{
    private Image _userIcon;

    private Text _textName;

    private Text _textUid;

    private Text _textBindingState;

    private Button _btnBinding;

    private Button _btnUnbinding;

    private Button _btnSwitchBinding;

    private Button _btnChangeAccount;

    #region 初始化(init)
    protected override void InitRef()
    {
        _userIcon = transform.FindImage("Main/Main/UserIcon");
        _textName = transform.FindText("Main/Main/Name");
        _textUid = transform.FindText("Main/Main/Uid");
        _textBindingState = transform.FindText("Main/Main/Text_BindingState");
        _btnBinding = transform.FindButton("Main/Main/Binding");
        _btnUnbinding = transform.FindButton("Main/Main/Binded");
        _btnSwitchBinding = transform.FindButton("Main/Main/SwitchBinding");
        _btnChangeAccount = transform.FindButton("Main/Button/ChangeAcc");
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    #endregion
    /// <summary>
    /// Listeners are attached once here, so repeated OnShow calls do not stack them.
    /// </summary>
    protected override void OnCreate()
    {
        InitButton();
    }

    private void InitButton()
    {
        _btnBinding.onClick.AddListener(() =>
        {
            // The channel the player picks is passed on to BindingAccount.
            DialogManager.Show<_D_SelectChannel>().OnShow(BindingAccount);
        }

        );
        _btnUnbinding.onClick.AddListener(() =>
        {
            // Unbinding starts only from the confirm callback, and the alert is closed before the
            // request is made.
            _AlertYesNo alert = Alert.YesNo(Lang.Get("解绑帐号可能导致游戏进度丢失,是否确认?"), null);
            alert.SetYesButonText(Lang.Get("解绑"));
            alert.SetYesCallback(() =>
            {
                alert.Close();
                UnbindingAccount();
            });
        }

        );
        _btnSwitchBinding.onClick.AddListener(() =>
        {
            // Nothing happens while the account is unbound; RefreshUI shows this button only for a
            // bound account.
            if (string.IsNullOrEmpty(User.login_channel))
                return;

            if (string.IsNullOrEmpty(User.login_channel))
            {
                DialogManager.Show<_D_SelectChannel>().OnShow(SwitchBindingInGame);
            }
            else
            {
                DialogManager.Show<_D_SelectChannel>().OnShow(SwitchBindingInGame);
            }
        }

        );
        _btnChangeAccount.onClick.AddListener(() =>
        {
            // An unbound account must confirm the progress-loss warning before channel selection
            // opens, while a bound account goes straight to channel selection.
            if (string.IsNullOrEmpty(User.login_channel))
            {
                _AlertYesNo alert = Alert.YesNo(Lang.Get("当前帐号尚未绑定,切换帐号将导致游戏进度丢失,是否确认?"), null);
                alert.SetYesCallback(() =>
                  {
                      alert.Close();
                      DialogManager.Show<_D_SelectChannel>().OnShow(SwitchAccountInGame);
                  });
            }
            else
            {
                DialogManager.Show<_D_SelectChannel>().OnShow(SwitchAccountInGame);
            }
        });
    }

    public void OnShow()
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        _textUid.text = string.Format("UID:{0}", User.Uid);
        _userIcon.sprite = Cfg.Role.GetHeadIcon(Singleton<PlayerInfo>.Instance.Info.uphoto);
        _textName.text = Uinfo.Instance.Player.Info.uname;

        // A null or empty channel means no binding: only the Binding button shows and the state
        // text is light cyan (0.6, 1, 1). Otherwise the channel is named in green (0, 1, 0.4) and
        // only Switch Binding shows. The Binded button is hidden in both cases.
        if (string.IsNullOrEmpty(User.login_channel))
        {
            _textBindingState.text = Lang.Get("未绑定帐号");
            _textBindingState.color = new Color(0.6f, 1f, 1f);
            _btnBinding.gameObject.SetActive(true);
            _btnSwitchBinding.gameObject.SetActive(false);
            _btnUnbinding.gameObject.SetActive(false);
        }
        else
        {
            _textBindingState.text = string.Format(Lang.Get("已绑定{0}帐号"), User.login_channel);
            _textBindingState.color = new Color(0f, 1f, 0.4f);
            _btnBinding.gameObject.SetActive(false);
            _btnSwitchBinding.gameObject.SetActive(true);
            _btnUnbinding.gameObject.SetActive(false);
        }
    }

    public void OnAccountStateChange()
    {
        RefreshUI();
    }


    private void BindingAccount(string channel)
    {
        // The handler is stored before the SDK call so it is in place when the SDK reports the new
        // login. The slot holds only one handler, so the most recently started flow handles the
        // next report.
        SDKCallback.OnChannelAccountChange = OnChannelBindingLoginCallBack;
        PlatformSdk.GetInstance().SwitchChannelAccountInGame(channel);
    }

    private void OnChannelBindingLoginCallBack()
    {
        // Sends the pending credentials in the fixed order id, session, channel.
        Rpc.SendWithTouchBlocking("bindingAccount", Json.ToJsonString(new string[]
        {
            User.login_id_temp,
            User.login_session_temp,
            User.login_channel_temp
        }), delegate (JsonData data)
        {
            // data[0] is the result code. On 1, data[1][1] supplies the account name and the temp
            // values become the active login; any other code carries an error text in data[1].
            if ((int)data[0] == 1)
            {
                User.login_id = User.login_id_temp;
                User.login_account = data[1][1].ToString();
                User.login_session = User.login_session_temp;
                User.login_channel = User.login_channel_temp;
                User.login_id_temp = null;
                User.login_session_temp = null;
                User.login_channel_temp = null;
                MessageManager.Show(Lang.Get("帐号绑定成功"));
                OnAccountStateChange();
            }
            else
            {
                // The channel is copied before the temp fields are cleared, because the retry
                // needs it after they are null.
                string retryChannel = User.login_channel_temp;
                User.login_id_temp = null;
                User.login_session_temp = null;
                User.login_channel_temp = null;
                Alert.Ok(Lang.TranslateJsonString(data[1].ToString(), false), null).SetCallback(delegate
                {
                    // Closing the error alert restarts the bind on the channel the player picked.
                    BindingAccount(retryChannel);
                });
            }
        });
    }

    private void UnbindingAccount()
    {
        // No request is sent when no channel is bound.
        if (!string.IsNullOrEmpty(User.login_channel))
        {
            OnChannelUnbindingLoginCallBack();
        }
    }

    private void OnChannelUnbindingLoginCallBack()
    {
        Rpc.SendWithTouchBlocking("unBindingAccount", Json.ToJsonString(new string[]
        {
            User.login_id,
            User.login_session,
            User.login_channel
        }), delegate (JsonData data)
        {
            if ((int)data[0] == 1)
            {
                // The channel logout runs before login_channel is nulled, since it is passed that
                // channel name.
                PlatformSdk.GetInstance().LogoutChannelAccount(User.login_channel);
                User.login_id = null;
                User.login_account = null;
                User.login_session = null;
                User.login_channel = null;
                MessageManager.Show(Lang.Get("帐号解除绑定"));
                OnAccountStateChange();
            }
            else
            {
                Alert.Ok(Lang.TranslateJsonString(data[1].ToString(), false), null);
            }
        });
    }

    private void SwitchAccountInGame(string channel)
    {
        SDKCallback.OnChannelAccountChange = OnSwitchAccountLoginCallback;
        PlatformSdk.GetInstance().SwitchChannelAccountInGame(channel);
    }

    private void OnSwitchAccountLoginCallback()
    {
        // The new login replaces the current one without a server call, and AutoEntryGame is set
        // before Logout, which therefore runs with the new credentials already in place.
        User.login_id = User.login_id_temp;
        User.login_session = User.login_session_temp;
        User.login_channel = User.login_channel_temp;
        User.login_id_temp = null;
        User.login_session_temp = null;
        User.login_channel_temp = null;
        User.AutoEntryGame = true;
        Game.Instance.Logout();
    }

    private void SwitchBindingInGame(string channel)
    {
        SDKCallback.OnChannelAccountChange = OnSwitchBindingLoginCallback;
        PlatformSdk.GetInstance().SwitchChannelAccountInGame(channel);
    }

    private void OnSwitchBindingLoginCallback()
    {
        // The same channel and the same id mean the SDK returned the account that is already
        // bound, so the temp values are discarded and no request is sent.
        if (User.login_channel_temp == User.login_channel && User.login_id_temp == User.login_id)
        {
            User.login_id_temp = null;
            User.login_session_temp = null;
            User.login_channel_temp = null;
            Alert.Ok(Lang.Get("帐号信息没有变化"));
        }
        else
        {
            Rpc.SendWithTouchBlocking("switchBindingAccount", Json.ToJsonString(new string[]
            {
                User.login_id_temp,
                User.login_session_temp,
                User.login_channel_temp
            }), delegate (JsonData data)
            {
                if ((int)data[0] == 1)
                {
                    User.login_id = User.login_id_temp;
                    User.login_account = data[1][1].ToString();
                    User.login_session = User.login_session_temp;
                    User.login_channel = User.login_channel_temp;
                    MessageManager.Show(Lang.Get("切换绑定帐号成功"));
                    OnAccountStateChange();
                }
                else
                {
                    Alert.Ok(Lang.TranslateJsonString(data[1].ToString(), false));
                }
                // The temp values are cleared for both outcomes, after the success branch has
                // copied them.
                User.login_id_temp = null;
                User.login_session_temp = null;
                User.login_channel_temp = null;
            });
        }
    }
}
