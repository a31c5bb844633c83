/*
 * Sets up a hidden test panel for choosing servers and running update checks. Start fills the
 * platform dropdown, wires each button and then closes the panel, so the listeners are added once
 * and the panel waits to be shown. The test server, package update and hot update actions run only
 * when the typed text matches one of the two stored constants, or when the connect dialog allows
 * hall test login.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _SwitchServerList : MonoBehaviour
{
    [Tooltip("选择主服")]
    [SerializeField]
    private Dropdown _ddPlatform;

    [SerializeField]
    [Tooltip("输入密码")]
    private InputField _input;

    [SerializeField]
    [Tooltip("切换到测试服列表")]
    private Button _btnTest;

    [SerializeField]
    [Tooltip("切换到线上服列表")]
    private Button _btnNormal;

    [Tooltip("包更测试")]
    [SerializeField]
    private Button _btnPackageUpdate;

    [Tooltip("热更测试")]
    [SerializeField]
    private Button _btnHotUpdate;

    [Tooltip("开启/关闭FPS显示")]
    [SerializeField]
    private Button _btnShowFps;

    [SerializeField]
    [Tooltip("取消")]
    private Button _btnNo;

    private readonly List<string> Platforms = new List<string>() { "PWS", "ACS" };
    private const string Passwords = "PASSWORD_PLACEHOLDER";
    private const string Passwords2 = "PASSWORD_PLACEHOLDER_2";

    // 检查有没有输入密码
    private bool CheckPasswrods()
    {
        // Exact comparison, so case and surrounding spaces matter.
        return (_input.text == Passwords || _input.text == Passwords2);
    }

    void Start()
    {
        _ddPlatform.ClearOptions();
        _ddPlatform.AddOptions(Platforms);

        _input.text = "";

        _btnTest.onClick.AddListener(delegate ()
        {
            if (CheckPasswrods() || _DialogConnectSetting.Instance.EnableHallTestLogin)
            {
                _DialogConnectSetting.Instance.HanldUpdate();
            }
        });

        _btnNormal.onClick.AddListener(delegate ()
        {
            Network.UseTestServer = false;

            switch (_ddPlatform.value)
            {
                // Dropdown index 0 selects platform id 1 and index 1 selects id 2, following the
                // order of the two Platforms entries.
                case 0:
                    _DialogConnectSetting.Instance.PlatfomId = 1;
                    break;
                case 1:
                    _DialogConnectSetting.Instance.PlatfomId = 2;
                    break;
                default:
                    PlatformConfig.privoden_acs = "sea";
                    break;
            }

            _DialogConnectSetting.Instance.Show();
        });

        _btnPackageUpdate.onClick.AddListener(delegate ()
        {
            if (CheckPasswrods() || _DialogConnectSetting.Instance.EnableHallTestLogin)
            {
                App.UpdatePackage(App.GetServerVersion());
            }
        });

        _btnHotUpdate.onClick.AddListener(delegate ()
        {
            if (CheckPasswrods() || _DialogConnectSetting.Instance.EnableHallTestLogin)
            {
                _DialogHotUpdate.Instance.CheckVersionOnClickButton();
            }
        });

        _btnShowFps.onClick.AddListener(delegate ()
        {
            // Needs a MainCamera-tagged object carrying _FpsCounter; disabling the component stops
            // its FPS updates.
            _FpsCounter fpsCounter = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<_FpsCounter>();
            fpsCounter.enabled = !fpsCounter.enabled;
        });

        _btnNo.onClick.AddListener(delegate ()
        {
            this.Close();
        });

        Close();
    }

    private void Close()
    {
        this.gameObject.SetActive(false);

        // The typed text is cleared on every close, so it has to be entered again the next time.
        _input.text = "";
    }
}
