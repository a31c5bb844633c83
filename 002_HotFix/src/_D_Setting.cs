/*
 * A settings dialog that shows a server-time clock above a scrolling list of entries, which open
 * other dialogs, external pages or customer service, or log out. InitRef binds every control by
 * its child path. OnCreate then sets which entries are visible from the platform and the server's
 * feature flags, adds click handlers, and subscribes to the per-second time tick and to push
 * events. A red dot on the contact entry is raised by one push opcode and cleared when the entry
 * is tapped. Each change to that dot also updates the main menu's indicator. The dialog is not
 * full screen and does not blur the background.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_Setting : Dialog
{
    private Text _textTime;
    private Button _btnAccount;
    private Button _btnServer;
    private Button _btnLanguage;
    private Button _btnOption;
    private Button _btnPush;
    private Button _btnCdk;
    private Button _btnContact;
    /// <summary>
    /// Red dot on the contact entry. It starts hidden, is shown by OnEventPush and is hidden again
    /// on each contact tap, each time paired with _MainMenu.Instance.ResetRedPointSet using the
    /// same flag.
    /// </summary>
    private Image _contactRedPoint;
    private Button _btnContract;
    private Button _btnPolicy;
    private Button _btnLogout;
    private Button _btnNaverCafe;
    private Button _btnAnitAddiction;
    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void InitRef()
    {
        // Paths are relative to this dialog's transform, so renaming or moving any child under
        // Content stops the matching lookup from finding its control.
        _textTime = transform.FindText("Text/Text", true);
        _btnAccount = transform.FindButton("Scroll View/Viewport/Content/01", true);
        _btnServer = transform.FindButton("Scroll View/Viewport/Content/02", true);
        _btnLanguage = transform.FindButton("Scroll View/Viewport/Content/03", true);
        _btnOption = transform.FindButton("Scroll View/Viewport/Content/04", true);
        _btnPush = transform.FindButton("Scroll View/Viewport/Content/05", true);
        _btnCdk = transform.FindButton("Scroll View/Viewport/Content/07", true);
        _btnContact = transform.FindButton("Scroll View/Viewport/Content/08", true);

        // The dot is a child of the contact entry (08), so it is also invisible whenever that
        // entry is inactive.
        _contactRedPoint = transform.FindImage("Scroll View/Viewport/Content/08/RedPoint", true);
        _btnPolicy = transform.FindButton("Scroll View/Viewport/Content/10",true);
        _btnContract = transform.FindButton("Scroll View/Viewport/Content/11",true);
        _btnLogout = transform.FindButton("Scroll View/Viewport/Content/12", true);
        _btnNaverCafe = transform.FindButton("Scroll View/Viewport/Content/13", true);
        _btnAnitAddiction = transform.FindButton("Scroll View/Viewport/Content/14",true);
    }

    protected override void OnCreate()
    {
        // All three steps use fields bound in InitRef, so they need it to have run first.
        InitUi();
        InitButtons();
        InitEvents();
    }

    private void InitUi()
    {
        // Feature entries show only when their server flag equals exactly 1, so 0 or any other
        // value hides them.
        var isOversea = PlatformWrap.IsOversea();
        _btnAccount.gameObject.SetActive(isOversea);
        _contactRedPoint.gameObject.SetActive(false);
        var serverInfoOpen = MainContext.GetModule<ServerInfoOpen>().Info;
        _btnCdk.gameObject.SetActive(serverInfoOpen.cdkey_open == 1);
        _btnPolicy.gameObject.SetActive(serverInfoOpen.policy_open == 1);
        _btnContract.gameObject.SetActive(serverInfoOpen.contract_open == 1);
        // Anti-addiction needs both a non-oversea platform and the flag, so an oversea build with
        // prevent_addiction 1 still hides it.
        _btnAnitAddiction.gameObject.SetActive(!isOversea && serverInfoOpen.prevent_addiction == 1);
        _btnNaverCafe.gameObject.SetActive(false);

        var platformName = PlatformWrap.GetPlatformName();
        // The contact entry is hidden for the "gmu" platform and when IsNorvefen is true.
        _btnContact.gameObject.SetActive(!GlobalUtils.IsNorvefen() && platformName != "gmu");
    }

    private void InitButtons()
    {
        _btnAccount.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Account>().OnShow();
        });

        _btnServer.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ServerList>().OnShowInGame();
        });

        _btnLanguage.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Language>();
        });

        _btnOption.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Options>();
        });

        _btnPush.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_PushSetting>();
        });

        _btnCdk.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Cdkey>().OnShow();
        });

        _btnContact.onClick.AddListener(() =>
        {
            // The uid is sent as JSON and the reply is an int pay total. Its string form is packed
            // into the customer-service data, so the service opens only after the reply arrives.
            Rpc.SendWithTouchBlocking("getUserPayfeeSum", Json.ToJsonString(User.Uid),
                (int total_fee) =>
                {
                    PlatformSdk.GetInstance().OpenCustomerService(SdkHelper.CreateCustomServiceData(total_fee.ToString()));
                });
            // The dot is cleared at tap time, without waiting for the RPC reply.
            _contactRedPoint.gameObject.SetActive(false);
            _MainMenu.Instance.ResetRedPointSet(false);
        });

        _btnPolicy.onClick.AddListener(() => {
            // The oversea check runs on each click and picks one of two policy pages; the contract
            // button below does the same for terms.
            if (PlatformWrap.IsOversea())
            {
                Application.OpenURL("https://www.global-portal.example/#/Policy");
            }
            else
            {
                Application.OpenURL("http://www.studio-home.example/company/policy.html");
            }
        });

        _btnContract.onClick.AddListener(() => {
            if (PlatformWrap.IsOversea())
            {
                Application.OpenURL("https://www.global-portal.example/#/Terms");
            }
            else
            {
                Application.OpenURL("http://www.studio-home.example/company/terms.html");
            }
        });
        _btnLogout.onClick.AddListener(() =>
        {
            // Logout only acts while in game (the loading ends in InCity); in any other state the tap does nothing.
            if(Game.Instance.CurrentGameState == GameState.InGame || Game.Instance.CurrentGameState == GameState.InCity)
            {
                Game.Instance.ReLogin(true);
            }
        });

        _btnAnitAddiction.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_AntiAddiction>().ShowRule();
        });
    }

    private void InitEvents()
    {
        TimeManager.Instance.TimePassSecond += UpdateTime;
        EventCenter.Instance.Push.AddListener(OnEventPush);
    }

    private void UpdateTime(long stamp)
    {
        DateTime time = TimeManager.ToServerDateTime(stamp);
        // The pattern goes through Lang.Get so a locale can supply its own order. Fields are zero
        // padded, so month 3 and minute 5 render as 03 and 05, and the year takes four digits.
        string timeFmt = Lang.Get("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}");

        _textTime.text = string.Format(timeFmt,
            time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
    }

    private void OnEventPush(int opcode, string data)
    {
        // Only opcode 2039 is handled. The data string is ignored, and other opcodes leave the dot
        // as it is.
        if (opcode == 2039)
        {
            _contactRedPoint.gameObject.SetActive(true);
            _MainMenu.Instance.ResetRedPointSet(true);
        }

    }
}
