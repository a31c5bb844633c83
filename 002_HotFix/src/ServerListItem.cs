/*
 * Renders one server entry in a server list. Refresh maps a BattleServerInfo onto the name text,
 * the bar and head-background sprites, the new-server tag and the player line, and it stores the
 * info and callback that the button click later uses. OnCreate must run first, because Refresh and
 * ShowDefault use the components it looks up. The static colour and IsNewServer helpers all key
 * off the same state value, where 5 marks a new server.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ServerListItem : ListItem
{
    private Button _btnSwitchServer;

    private Image _imgBar;
    private Image _imgHead;
    private Image _imgHeadBg;
    private Image _imgTag;
    private Text _textTag;
    private Text _textServerName;
    private Text _textUser;

    private Action<BattleServerInfo> _callback;
    private BattleServerInfo _battleServerInfo;

    public override void OnCreate()
    {
        _btnSwitchServer = transform.FindButton("SwitchServer");
        // The bar is the button's own Image, so swapping its sprite recolours the clickable area
        // itself.
        _imgBar = _btnSwitchServer.GetComponent<Image>();
        _imgHead = transform.FindImage("Image_Head");
        _imgHeadBg = transform.Find<Image>("Image_HeadBG");
        _imgTag = transform.FindImage("newIcon");
        _textServerName = transform.FindText("TextServerName");
        _textUser = transform.FindText("Text");

        // The handler reads the fields at click time, so it uses the info and callback from the
        // latest Refresh that got a non-null info. Before any such call, clicking does nothing.
        _btnSwitchServer.onClick.AddListener(() =>
        {
            // 玩家在选服界面点击服务器按钮
            if (_callback != null)
            {
                _callback(_battleServerInfo);
            }
        });
    }

    public void Refresh(ObjectGroup objGroup, BattleServerInfo info, Action<BattleServerInfo> callback)
    {
        // A null info shows the placeholder and returns early, which leaves _callback and
        // _battleServerInfo from any earlier call unchanged.
        if (info == null)
        {
            ShowDefault();
            return;
        }

        bool isNewServer = IsNewServer(info.state);

        // 服务器名字
        _textServerName.text = info.name;
        _textServerName.color = GetServerNameTextColor(info.state);

        // 背景条
        if (isNewServer)
        {
            _imgBar.sprite = objGroup.Ref<Sprite>("img_bar_green");
        }
        else
        {
            _imgBar.sprite = objGroup.Ref<Sprite>("img_bar_blue");
        }

        _imgTag.gameObject.SetActive(IsNewServer(info.state));

        // 角色信息
        if (info.uid > 0)
        {
            // A uid above 0 shows the head icon. With ulevel 0 the user line is blank, and the
            // user text colour is only set in this branch.
            _imgHead.gameObject.SetActive(true);
            _imgHead.sprite = Cfg.Role.GetHeadIcon(info.uphoto);
            if (info.ulevel > 0)
            {
                // Example: ulevel 12 with uname "Hero" gives "Lv.12 Hero", provided the localized
                // pattern keeps both placeholders.
                _textUser.text = string.Format(Lang.Get("Lv.{0} {1}"), info.ulevel, info.uname);
            }
            else
            {
                _textUser.text = string.Empty;
            }
            _textUser.color = GetUserNameTextColor(info.state);
        }
        else
        {
            _imgHead.gameObject.SetActive(false);
            _textUser.text = string.Empty;
        }

        if (isNewServer)
        {
            // The head background follows the same new-server choice as the bar, even when the
            // head image itself is hidden.
            _imgHeadBg.sprite = objGroup.Ref<Sprite>("img_headbg_green");
        }
        else
        {
            _imgHeadBg.sprite = objGroup.Ref<Sprite>("img_headbg_blue");
        }

        _callback = callback;
        _battleServerInfo = info;
    }

    private void ShowDefault()
    {
        _textServerName.text = Lang.Get("请选择服务器");
        _textServerName.color = new Color(1, 1, 0.4f);
        _imgHead.gameObject.SetActive(false);
        _imgTag.gameObject.SetActive(false);
        _textUser.text = string.Empty;
    }

    /// <summary>
    /// States 1 to 3 share one blue tint and state 5 gets a green tint. Every other state, such as
    /// 0 or 4, falls back to grey (0.6, 0.6, 0.6).
    /// </summary>
    public static Color GetServerNameTextColor(int state)
    {
        switch (state)
        {
            case 1:
            case 2:
            case 3:
                return new Color(0.4f, 0.8f, 1f);
            case 5: // 新服
                return new Color(0.4f, 1f, 0.8f);
        }
        return new Color(0.6f, 0.6f, 0.6f);
    }

    /// <summary>
    /// Uses the same state buckets as GetServerNameTextColor but with darker tints, so the user
    /// line matches the server name.
    /// </summary>
    public static Color GetUserNameTextColor(int state)
    {
        switch (state)
        {
            case 1:
            case 2:
            case 3:
                return new Color(0.427f, 0.625f, 0.769f);
            case 5: // 新服
                return new Color(0.427f, 0.769f, 0.588f);
        }
        return new Color(0.6f, 0.6f, 0.6f);
    }

    public static bool IsNewServer(int state)
    {
        if (state == 5)
        {
            // 新服
            return true;
        }
        return false;
    }
}
