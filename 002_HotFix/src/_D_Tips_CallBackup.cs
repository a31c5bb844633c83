/*
 * Dialog that posts a support request for a planet battle to the chat channel. OnShow records the
 * war info. It then picks defence or attack wording and the matching remaining send count,
 * depending on whether the defending league is the player's. The send button trims the input to
 * _infoMaxLen characters, sends it with the war's gtid and a support state, and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Tips_CallBackup : Dialog
{
    private int _infoMaxLen;
    private Button _btnSendMail;
    private InputField _inputField;
    private Text _txt_Count;
    private Text _txt_Front;
    private int _left_count;
    private P_PlanetWarInfo _actionInfo;

    protected override void InitRef()
    {
        // The cap is applied only when sending, through MaxLen, and not while typing.
        _infoMaxLen = 10;//字符长度现在是10
        _btnSendMail = cuh.Get<Button>("_btnSendMail");
        _inputField = cuh.Get<InputField>("_inputField");
        _txt_Count = cuh.Get<Text>("_txt_Count");
        _txt_Front = cuh.Get<Text>("_txt_Front");
        //获得输入字段并获取字符
        _inputField.onValidateInput += (_, __, ___) => char.GetUnicodeCategory(___) == System.Globalization.UnicodeCategory.Surrogate ? '\0' : ___;
    }
    //初始化一个对话框，如果您的弹出窗口需要是Q弹出窗口，则返回false
    public override bool IsFullScreen()
    {
        return false;
    }
    //如果字符串中有大于'A'的字符，则返回true
    private bool CheckStr(string info)
    {
        int len = info.Length;
        for (int i = 0; i < len; ++i)
            if (info[i] > 'A') return true;

        return false;
    }
    public override void Close()
    {
        base.Close();
    }
    //处理最大长度
    private string MaxLen(string str)
    {
        // Example: a 14-character input keeps its first 10 characters; anything of 10 or fewer is
        // returned unchanged.
        if (str.Length > _infoMaxLen)
        {
            return str.Substring(0, _infoMaxLen);
        }
        return str;
    }
    //发送邮件
    private void SendMail()
    {
        string str = MaxLen(_inputField.text);

        // The support state is 2 when the defending league is the player's and 1 otherwise. This
        // matches the defence or attack wording chosen in OnShow.
        int supportState = 1;
        if (Singleton<PlayerInfo>.Instance.IsMyLeague(_actionInfo.def_league, false))
        {
            supportState = 2;
        }

        Rpc.SendWithTouchBlocking<P_None>("sendPlayGroupInfoToChat",
            Json.ToJsonString(_actionInfo.gtid, str, supportState),
            (data) =>
            {
            }, null);
        // The dialog closes right after the request is issued; the response callback does nothing.
        Close();
    }
    //设置按钮功能
    private void SetButtonFunction()
    {
        _btnSendMail.onClick.AddListener(SendMail);
    }
    protected override void OnCreate()
    {
        SetButtonFunction();
    }
    public void OnShow(P_PlanetWarInfo _pInfo)
    {
        _inputField.text = "";
        _actionInfo = _pInfo;
        // The same league check decides both the counter shown and which message template is used.
        if (Singleton<PlayerInfo>.Instance.IsMyLeague(_pInfo.def_league, false))
        {
            _left_count = _pInfo.def_send_help;
            _txt_Front.text = string.Format(
                Lang.Get("{0}对我的{2}<color=#ffdd20ff>{1}</color>发起了进攻，请求防御支援！"),
                _actionInfo.tname, WorldPositionCul.PlanetId_to_WorldPos_String(_actionInfo.aim_pos), GameText.GetPlanetName(_actionInfo.land_type));
        }
        else
        {
            _left_count = _pInfo.atk_send_help;
            _txt_Front.text = string.Format(Lang.Get("我对{0}<color=#ffdd20ff>{1}</color>发起了进攻，请求火力支援！"),
                _actionInfo.planet_name, WorldPositionCul.PlanetId_to_WorldPos_String(_actionInfo.aim_pos));
        }

        // The count comes from the war info as it was at show time and is not changed locally
        // after a send.
        _txt_Count.text = string.Format(
            Lang.Get("发送一条求援信息到聊天频道，本次战斗还可发送{0}次"), _left_count);
    }
}
