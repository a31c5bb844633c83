/*
 * Login-channel picker dialog: each channel button closes the dialog and passes its channel name
 * to the callback given in OnShow. Which channel buttons appear is settled once in OnCreate from
 * the OS reported by PlatformSdk and, on iOS, the major OS version. A delete-account button, shown
 * only when OnShow enables it and the user has a login id and session, opens a yes/no alert whose
 * confirm is held back while Update counts down a little over eight seconds on its label.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class _D_SelectChannel : Dialog
{
    private Button _btnFacebook;
    private Button _btnTwitter;
    private Button _btnGmail;
    private Button _btnGameCenter;
    private Button _btnApple;
    private Button _closeBtn;
    private Button _deleteBtn;

    private System.Action<string> _onSelectCallback;

    protected override void InitRef()
    {
        _btnFacebook = transform.FindButton("Main/Main/facebook");
        _btnTwitter = transform.FindButton("Main/Main/twitter");
        _btnGmail = transform.FindButton("Main/Main/google");
        _btnGameCenter = transform.FindButton("Main/Main/gamecenter");
        _btnApple = transform.FindButton("Main/Main/apple");
        _closeBtn = transform.Find<Button>("CloseButton");
        _deleteBtn = transform.Find<Button>("Main/DeleteBtn");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnFacebook.onClick.AddListener(() => { OnSelectChannel("facebook"); });
        _btnTwitter.onClick.AddListener(() => { OnSelectChannel("twitter"); });
        _btnGmail.onClick.AddListener(() => { OnSelectChannel("google"); });
        _btnGameCenter.onClick.AddListener(() => { OnSelectChannel("gamecenter"); });
        _btnApple.onClick.AddListener(() => { OnSelectChannel("apple"); });
        //推特暂时没有，先屏蔽
        _btnTwitter.gameObject.SetActive(false);

        var os = PlatformSdk.GetInstance().GetPlatformOSType();
        // Game Center is shown only when the SDK reports "ios".
        _btnGameCenter.gameObject.SetActive(os == "ios");
        if(os == "ios")
        {
            var ver = SystemInfo.operatingSystem;
            var v = ParseOSVersion(ver);
            // Sign in with Apple needs a major version of 13 or higher; a version string that
            // fails to parse yields 0 and keeps the button hidden.
            _btnApple.gameObject.SetActive(v >= 13);
        }
        else
        {
            _btnApple.gameObject.SetActive(false);
        }
        
        _closeBtn.onClick.AddListener(Close);
        _deleteBtn.onClick.AddListener(TryDeleteAccount);
    }

    private _AlertYesNo _alert;
    /// <summary>
    /// Seconds left before delete can be confirmed; Update resets it to 8.2 on every frame with no
    /// alert, so each new alert starts a full countdown.
    /// </summary>
    private float _countDown = 8.2f;

    public override void Update()
    {
        if (_alert == null)
        {
            _countDown = 8.2f;
            return;
        }
        if (_countDown > 0f)
        {
            // The label shows whole seconds, truncated: 8.2 shows 8 and 0.5 shows 0, after which
            // the plain label is set.
            _alert.SetYesButonText(Lang.Get("确认") + string.Format("({0})", (int)_countDown));
            _countDown -= Time.deltaTime;
            return;
        }
        _alert.SetYesButonText(Lang.Get("确认"));
    }

    private void TryDeleteAccount()
    {
        _alert = Alert.YesNo(Lang.Get("删除账号将会清除游戏内所有角色数据，是否确认？"));
        _alert.SetYesCallback(() => {
            // Confirming before the countdown reaches zero does nothing.
            if (_countDown > 0) return;
            // Once the account is destroyed the alert closes, the server list refresh is broadcast
            // and this dialog closes too.
            ServerList.DestroyAccount(() => {
                _alert.Close();
                _alert = null;
                MainEventCenter.Instance.RefreshServerList.Broadcast();
                this.Close();
            });
        });
        _alert.SetNoCallback(() => {
            // Dropping the alert reference lets Update reset the countdown for the next attempt.
            _alert = null;
        });
    }
    
    private int ParseOSVersion(string osv)
    {
        // Keeps only digits and dots, then cuts at the first dot: "iOS 16.4.1" becomes "16.4.1",
        // then "16", parsed as 16; text with no digits before the first dot fails to parse and 0
        // is returned.
        osv = Regex.Replace(osv, @"[^\d.]", "");
        int _index = osv.IndexOf('.');
        if (_index >= 0)
        {
            osv = osv.Substring(0, _index);
        }
        int version = 0;
        try
        {
            version = int.Parse(osv);
        }
        catch (System.Exception) { }

        return version;
    }

    public void OnShow(System.Action<string> onSelectCallback, bool enableDelete = false)
    {
        this._onSelectCallback = onSelectCallback;
        // Delete is offered only when the caller enables it and both login id and session are
        // non-empty.
        bool isLogin = (!string.IsNullOrEmpty(User.login_id) && !string.IsNullOrEmpty(User.login_session));
        _deleteBtn.gameObject.SetActive(enableDelete && isLogin);
    }

    private void OnSelectChannel(string channel)
    {
        // The dialog closes before the callback runs, and the callback is cleared after use, so
        // one OnShow reports at most one channel.
        Close();
        if (this._onSelectCallback != null)
        {
            this._onSelectCallback(channel);
            this._onSelectCallback = null;
        }
    }
}
