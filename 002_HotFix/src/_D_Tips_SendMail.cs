/*
 * Dialog for writing a mail to another player, opened either from a world unit or with a uid and
 * league id. The send button first checks the commander level required by TalkLimit entry 5, then
 * charges a cost. Mail to the player's own league costs item 2 ×1000 after a confirmation. Mail to
 * another league costs item 10 ×2, with a confirmation controlled by prompt setting 28. SendMail
 * rejects meaningless text, sends the rest through sendMailToUser, stores the returned data and
 * closes.
 */
using UnityEngine.UI;

public class _D_Tips_SendMail : Dialog
{
    private Button _btnSendMail; //发送消息
    private Text _textRecver; //接收者
    private InputField _inputField;
    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    //初始化一个对话框，如果您的弹出窗口需要是Q弹出窗口，则返回false
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnSendMail = transform.Find<Button>("Button/Btn_send");
        _textRecver = transform.Find<Text>("Text_receive");
        _inputField = transform.Find<InputField>("InputField");
        //获得输入字段并获取字符
        _inputField.onValidateInput += (_, __, ___) => char.GetUnicodeCategory(___) == System.Globalization.UnicodeCategory.Surrogate ? '\0' : ___;
    }
    //如果字符串中有大于'A'的字符，则返回true
    private bool CheckStr(string info)
    {
        // Example: "A.." returns false because no character is above 'A', while "hi" returns true.
        // An empty string returns false, so it is rejected.
        int len = info.Length;
        for (int i = 0; i < len; ++i)
            if (info[i] > 'A') return true;

            return false;
    }
    private void SendMail()
    {
        string str = _inputField.text;

        // The dialog closes only inside the success callback, so it stays open until the server
        // answers.
        if (CheckStr(str))
            Rpc.SendWithTouchBlocking<string>("sendMailToUser", Json.ToJsonString(_targetUID, str, _thisMailUID, _targetLeague),
                (data) =>
                {
                    Uinfo.Instance.AddItem(data);

                    MessageManager.Show(Lang.Get("邮件已发送"));
                    Close();
               }, null);
        else
        {
            Alert.Ok(Lang.Get("请不要发送无意义的信息"), null);
        }
    }
    /// <summary>
    /// The cost fields are set by the click handler before any confirmation is shown.
    /// </summary>
    private int cost_item;
    private int cost_num;
    private int _targetLeague;
    private int _targetUID;
    private int _thisMailUID;

    //设置按钮功能
    private void SetButtonFunction()
    {
        _btnSendMail.onClick.AddListener(() =>
        {
            // The level required is the user_lv of TalkLimit entry 5.
            int lv_limit = Cfg.TalkLimit.GetData(5).user_lv;
            if (Uinfo.Instance.Player.Info.ulevel < lv_limit)
            {
                Alert.Ok(string.Format(Lang.Get("需要指挥官{0}级才能发送消息") , lv_limit), null);
                return;
            }
            //发送
            if (Uinfo.Instance.Player.Info.league_id == _targetLeague)
            {
                //同名军团
                cost_item = 2;
                cost_num = 1000;
                _AlertYesNo _ReportShow = Alert.YesNo(string.Format(Lang.Get("本次发送需要消耗{0}×{1}，确定发送么？"),
                    Cfg.Item.GetItemName(cost_item), cost_num), null);
                _ReportShow.SetYesCallback
                    (
                    (() => {
                        // The item count is checked when the player confirms, not when the
                        // confirmation opens.
                        if (Uinfo.Instance.Bag.GetItemCount(cost_item) >= cost_num)
                        {
                            SendMail();
                        }
                        else
                        {
                            Alert.Ok(string.Format(Lang.Get("所需{0}不足，发送失败"),
                                Cfg.Item.GetItemName(cost_item)), null);
                        }
                        // The confirmation closes whether or not the mail was sent.
                        _ReportShow.Close();
                    }
                    ));
            }
            else
            {
                //不同军团
                cost_item = 10;
                cost_num = 2;
                // When prompt setting 28 is off, the confirmation is skipped and the mail is sent
                // only if IsCountEnough passes for item 10.
                if (!Uinfo.Instance.Prompt.GetValue(28))
                {
                    if (ItemHelper.IsCountEnough(10, cost_num))
                    {
                        SendMail();
                    }
                }
                else
                {
                    /*执行话费询问对话框*/
                    int opcode = 28;
                    bool setPrompt = Uinfo.Instance.Prompt.GetValue(opcode);
                    _AlertYesNoWithPrompt _ReportShow =
                        _AlertWithPrompt.YesNo(string.Format(Lang.Get("本次发送需要消耗{0}×{1}，确定发送么？"), Cfg.Item.GetItemName(cost_item),
                            cost_num), cost_num, setPrompt);
                    _ReportShow.SetYesCallbackWithPrompt(
                        (() =>
                        {
                            // The dialog's checkbox state is written back to prompt 28 before
                            // sending, so the player's choice applies to later sends.
                            Uinfo.Instance.Prompt.SetPrompt(opcode, _ReportShow.setPrompt);
                            if (ItemHelper.IsCountEnough(10, cost_num))
                            {
                                SendMail();
                            }
                            _ReportShow.Close();
                        })
                        );
                }
            }
        });
    }


    protected override void OnCreate()
    {
        SetButtonFunction();
    }
    /// <summary>
    /// Opening from a world unit sets the mail id to 0 and takes the league name from the unit
    /// itself.
    /// </summary>
    public void OnShow(P_WorldUnitInfo _pInfo, int mid = 0)
    {
        string _targetLeagueName = _pInfo.League.name;//玩家联盟名称
        _targetLeague = _pInfo.league_id;//玩家联盟id
        _inputField.text = "";
        _targetUID = _pInfo.cqr_uid;//玩家uid
        _thisMailUID = 0;
        // {0} is the league name, {1} the planet name and {2} the league colour.
        _textRecver.text = string.Format("<Color={2}>{0}</Color> {1}", _targetLeagueName, _pInfo.planet_name, _ColorConfig._defaultLeagueColor);
    }
    //重载，在军情界面以uid，联盟名称，联盟id的方式传值
    public void OnShow(int _uid, string _targetName, int league_id, int mid = 0)
    {
        _inputField.text = "";
        _targetUID = _uid;
        _thisMailUID = mid;
        _targetLeague = league_id;
        // This overload looks up the league name from ServerLeagueList and colours it white.
        string _targetLeagueName = Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(_targetLeague).name;
        _textRecver.text = string.Format("<Color={2}>{0}</Color> {1}", _targetLeagueName, _targetName, "#ffffff");
    }
}
