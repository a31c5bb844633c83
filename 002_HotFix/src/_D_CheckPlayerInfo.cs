/*
 * Shows a read-only profile of another player opened from a chat entry (P_Chat). OnShow fills the
 * name and level from the message at once, then asks the server for getTargetPlayerInfo and fills
 * power, area, portrait, frame, alliance and fleets when the reply arrives. OnShowBaseInfo and
 * OnShowOfficial call OnShow first and then change the title or the buttons. The reply is kept in
 * _playerInfo and _playerMsg, which the send-message, remove-officer and block handlers wired in
 * OnCreate read later, so those handlers rely on OnShow having run. Fleet ships are split into
 * three reusable lists, sorted, and handed to one _TargetShipGroup row per fleet.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class _D_CheckPlayerInfo : Dialog
{
    private Button _btnSendMsg;
    private Image _imgPlayer;
    private Text _txtTitle;
    private Text _txtName;
    private Text _txtLevel;
    private Text _txtPower;
    private Text _txtState;
    private Text _txtArea;
    /// <summary>
    /// Set only when the getTargetPlayerInfo reply arrives; the send-message button stays hidden
    /// until then, so its handler can read uinfo.
    /// </summary>
    private P_TargetPlayer _playerInfo;
    /// <summary>
    /// The message passed to OnShow; its uphoto is overwritten with the server value when the reply
    /// arrives.
    /// </summary>
    private P_Chat _playerMsg;
    private Text _txtBaseShipName;
    private Button _blockMsg;
    private Button _btnRemoveChief;
    private Text _blockText;
    private ListView _shipList;
    /// <summary>
    /// Ships of the first, second and third fleet as filled by SortShipTeam; the lists are reused
    /// for every reply and cleared each time.
    /// </summary>
    private List<P_TargetShipInfo> _shipList1;
    private List<P_TargetShipInfo> _shipList2;
    private List<P_TargetShipInfo> _shipList3;
    private Button _closeBtn;

    protected Image _headFrame;
    protected Image _headFrameBg;
    protected GameObject _new;

    private Button _joinBtn;
    private _StateFlag _icon;
    /// <summary>
    /// League id from the last reply; the value 1 is handled as the case with no alliance name, no
    /// icon and no join button.
    /// </summary>
    private int _leagueId;
    private string _stateName;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _closeBtn = Find<Button>("CloseButton");
        var goTrans = Find("GameObject");
        _btnSendMsg = goTrans.Find<Button>("Layout/_btnSendMsg");
        _blockMsg = goTrans.Find<Button>("Layout/_btnBlockMsg");
        _btnRemoveChief = goTrans.Find<Button>("Layout/_btnRemoveChief");
        _blockText = goTrans.Find<Text>("Layout/_btnBlockMsg/Text");
        _imgPlayer = goTrans.Find<Image>("Head/Img_head");
        _headFrameBg = goTrans.Find<Image>("Head/Img_bg");
        _headFrame = goTrans.Find<Image>("Head/Img_frame");
        _new = goTrans.Find("Head/Img_new").gameObject;
        _txtTitle = transform.FindText("GameObject/bg/Title");
        _txtName = goTrans.FindText("Text/_txtName");
        _txtLevel = goTrans.FindText("Text/_txtLevel");
        _txtPower = goTrans.FindText("Text/_txtPower");
        _txtState = goTrans.FindText("Text/_txtState");
        _txtArea = goTrans.FindText("Text/_txtArea");
        _txtBaseShipName = goTrans.FindText("bg/BaseShipName");

        // Each row of the scroll list is a _TargetShipGroup: one per open fleet, plus an optional
        // locked row.
        _shipList = ListView.Create<_TargetShipGroup>(transform.Find("GameObject/Scroll View"));
        _shipList1 = new List<P_TargetShipInfo>(6);
        _shipList2 = new List<P_TargetShipInfo>(6);
        _shipList3 = new List<P_TargetShipInfo>(6);

        _icon = new _StateFlag(transform.Find("GameObject/UnionIcon"));
        _joinBtn = transform.Find<Button>("GameObject/_btnJoin");
    }

    protected override void OnCreate()
    {
        _btnSendMsg.onClick.AddListener(() =>
        {
            // The level limit comes from TalkLimit entry 5; players below it get an alert instead
            // of the mail dialog.
            int level = Cfg.TalkLimit.GetData(5).user_lv;
            if (Singleton<PlayerInfo>.Instance.Info.ulevel < level)
            {
                Alert.Ok(string.Format(Lang.Get("需要指挥官{0}级才能发送消息"), level));
                return;
            }
            DialogManager.Show<_D_Tips_SendMail>().OnShow(_playerMsg.uid, _playerInfo.uinfo.uname, _playerMsg.ustate);
        });

        _btnRemoveChief.onClick.AddListener(() =>
        {
            // The same rank check that OnShowOfficial uses to show this button is repeated at
            // click time; on failure a message is shown and no confirmation opens.
            if (!Cfg.ChiefRights.IsChiefEnough(Singleton<LeagueInfo>.Instance.GetAppointAuthority(), _playerMsg.uchief))
            {
                MessageManager.Show(Lang.Get("当前权限不能罢免该官职"));
                return;
            }

            var tipDialog = Alert.YesNo(Lang.Get("是否罢免 <Color=#B9FEFFFF>{0}</Color>", _playerMsg.uname), "League");
            tipDialog.SetYesButonText(Lang.Get("罢免"));
            // The confirm callback closes the prompt first, and closes this dialog only after
            // RemoveChief calls back.
            tipDialog.SetYesCallback(() =>
            {
                tipDialog.Close();
                Singleton<LeagueInfo>.Instance.RemoveChief(_playerMsg.uid, () => Close());
            });
        });

        _blockMsg.onClick.AddListener(BlockMsg);
        _closeBtn.onClick.AddListener(Close);

        UguiExtension.SetListener(_joinBtn.onClick, () =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI_Sound, 9);
            // After the join request calls back, SetLeagueState re-evaluates the join button from
            // the viewer's and the target's league ids.
            Singleton<LeagueInfo>.Instance.JoinLeague(_leagueId, detail =>
            {
                MessageManager.Show(Lang.Get("您已经提交过申请了，请耐心等待"));
                SetLeagueState(_leagueId);
            });
        });
    }

    /// <summary>
    /// Hides the portrait and the button that depend on the server reply and blanks the text
    /// fields, so values from a previously viewed player do not linger while the request is
    /// pending.
    /// </summary>
    private void CleanInfo()
    {
        _btnSendMsg.gameObject.SetActive(false);
        _imgPlayer.gameObject.SetActive(false);
        _txtArea.text = "";
        _txtName.text = "";
        _txtLevel.text = "";
        _txtPower.text = "";
        _txtState.text = "";
    }

    //查看玩家
    public void OnShow(P_Chat msg)
    {
        CleanInfo();
        _playerMsg = msg;
        _btnSendMsg.gameObject.SetActive(false);
        _imgPlayer.gameObject.SetActive(false);
        RefreshBlock();

        _txtTitle.text = Lang.Get("指挥官信息");
        // Provisional office line built from the chat message's ustate with an empty office; it is
        // replaced when the reply arrives.
        string leagueName = Singleton<ServerLeagueList>.Instance.GetLeagueName(msg.ustate);
        _txtState.text = string.Format(Lang.Get("{0}官职：{1}"), leagueName, "");
        _txtName.text = msg.uname;
        _txtLevel.text = string.Format("Lv：{0}", msg.ulevel);
        _txtBaseShipName.text = string.Format(Lang.Get("{0}战舰编队"), GameText.GetBaseName(msg.basetype));
        _btnRemoveChief.gameObject.SetActive(false);
        _blockMsg.gameObject.SetActive(true);
        // The request arguments are a JSON array of uid and base type. The callback runs later and
        // overwrites only the fields it sets, so title and button changes made by OnShowBaseInfo
        // or OnShowOfficial remain.
        Rpc.Send<P_TargetPlayer>("getTargetPlayerInfo", Json.ToJsonString(new object[] { msg.uid, msg.basetype }), (data) =>
        {
            _leagueId = data.uinfo.league_id;
            _stateName = Singleton<ServerLeagueList>.Instance.GetLeagueName(_leagueId);
            JDDebug.Dump(data);
            _playerInfo = data;
            _playerMsg.uphoto = data.uinfo.uphoto;
            RefreshShipList(data);
            
            _txtPower.text = string.Format(Lang.Get("战力: {0}"), GlobalUtils.NumFormatPower(data.uinfo.upower));
            _txtArea.text = string.Format(Lang.Get("所在星区：{0}"), Cfg.CastleName.GetAreaName(data.uinfo.world_pos));
            _imgPlayer.sprite = Cfg.Role.GetHeadIcon(data.uinfo.uphoto, 0);
            _txtName.text = Lang.Get(data.uinfo.uname);
            _txtLevel.text = string.Format("Lv：{0}", msg.ulevel);
            // For league id 1 the office shows a dash and both the alliance icon and the join
            // button are hidden. Otherwise the office line joins the league name with
            // Constans.ChiefName indexed by uchief.
            if (_leagueId == 1)
            {
                _txtState.text = Lang.Get("官职") + "： - ";
                _joinBtn.gameObject.SetActive(false);
                _icon.SetActive(false);
            }
            else
            {
                _joinBtn.gameObject.SetActive(Singleton<PlayerInfo>.Instance.Info.league_id != _leagueId);
                _txtState.text = string.Format(Lang.Get("官职") + "：{0}{1}", _stateName, Constans.ChiefName[data.uinfo.uchief]);
                _icon.SetActive(true);
                _icon.SetUnion(Singleton<ServerLeagueList>.Instance.GetLeagueIcon(_leagueId));
            }

            _imgPlayer.gameObject.SetActive(true);
            _btnSendMsg.gameObject.SetActive(true);

            SetHeadFrame(data.uinfo.photo_frame);

            // Runs last and overrides the join visibility set above. The net result, matching
            // SetLeagueState, is that the join button shows only when the viewer's league id is 1
            // and the target's is not.
            if (Singleton<PlayerInfo>.Instance.Info.league_id != 1)
            {
                _joinBtn.gameObject.SetActive(false);
            }
        });
    }

    //查看基地信息
    public void OnShowBaseInfo(P_Chat msg)
    {
        OnShow(msg);
        _txtTitle.text = Lang.Get("基地信息");
    }

    public void OnShowOfficial(P_Chat msg)
    {
        OnShow(msg);
        _blockMsg.gameObject.SetActive(false);
        // The remove-officer button appears only when the viewer's appoint authority passes
        // ChiefRights.IsChiefEnough against the target's office and the target is not the viewer.
        _btnRemoveChief.gameObject.SetActive(
            Cfg.ChiefRights.IsChiefEnough(Singleton<LeagueInfo>.Instance.GetAppointAuthority(), msg.uchief) && msg.uid != User.Uid);
    }

    /// <summary>
    /// Applies the same join-button rule as the OnShow reply: hidden if the viewer's league id is
    /// not 1 or the target's is 1, otherwise shown when the two ids differ.
    /// </summary>
    private void SetLeagueState(int leagueId)
    {
        if (Singleton<PlayerInfo>.Instance.Info.league_id != 1)
        {
            _joinBtn.gameObject.SetActive(false);
            return;
        }

        if (_leagueId == 1)
        {
            _joinBtn.gameObject.SetActive(false);
            return;
        }

        _joinBtn.gameObject.SetActive(Singleton<PlayerInfo>.Instance.Info.league_id != _leagueId);
    }

    public void SetHeadFrame(int photoFrame)
    {
        _headFrame.sprite = SpriteConfig.LoadFrame(photoFrame);
        _headFrameBg.sprite = SpriteConfig.LoadFrameBg(photoFrame);
        // The _new marker appears only for frame 13014.
        _new.SetActive(photoFrame == 13014);
    }
    /// <summary>
    /// Scrolls to the top and rebuilds the rows, one per fleet up to team_count, taking team_names
    /// in the order SortShipTeam leaves them. If fewer than three fleets are open, a locked
    /// placeholder follows for the next one. Example: team_count 2 gives rows for fleets 1 and 2
    /// and then RefreshUI(3).
    /// </summary>
    private void RefreshShipList(P_TargetPlayer info)
    {
        _shipList.ScrollRect.verticalNormalizedPosition = 1;  
        _shipList.Clear();
        SortShipTeam(info);
        for (int i = 0; i < info.team_count; i++)
        {
            _shipList.AddItem<_TargetShipGroup>()
                .RefreshShipInfo(shipInfos(i + 1), info.team_names[i], info.uinfo.uid);
        }

        if (info.team_count < 3)
            _shipList.AddItem<_TargetShipGroup>().RefreshUI(info.team_count + 1);

    }

    /// <summary>
    /// Maps a 1-based fleet number to its list; numbers outside 1 to 3 give null.
    /// </summary>
    private List<P_TargetShipInfo> shipInfos(int index)
    {
        switch (index)
        {
            case 1:
                return _shipList1;
            case 2:
                return _shipList2;
            case 3:
                return _shipList3;
            default: return null;
        }
    }

    /// <summary>
    /// Sorts team_names by team_seq in place on the reply object. Each ship then goes to the list
    /// matching the position of its team_id in that order. Only positions 0 to 2 are kept, and
    /// ships whose team_id matches no team are dropped.
    /// </summary>
    private void SortShipTeam(P_TargetPlayer info)
    {
        _shipList1.Clear();
        _shipList2.Clear();
        _shipList3.Clear();

        info.team_names.Sort((a, b) => a.team_seq - b.team_seq);

        for (int i = 0; i < info.ship_list.Length; i++)
        {
            var one = info.ship_list[i];
            for (int j = 0; j < info.team_names.Count; j++)
            {
                if (one.team_id == info.team_names[j].team_id)
                {
                    switch (j)
                    {
                        case 0:
                            _shipList1.Add(one);
                            break;
                        case 1:
                            _shipList2.Add(one);
                            break;
                        case 2:
                            _shipList3.Add(one);
                            break;
                    }
                }
            }
        }

        _shipList1.Sort(Compare);
        _shipList2.Sort(Compare);
        _shipList3.Sort(Compare);
    }

    /// <summary>
    /// Comparison for List.Sort on battle_weight read from ship config. Example: weights 3, 2, 1
    /// sort as 1, 3, 2.
    /// </summary>
    private int Compare(P_TargetShipInfo a, P_TargetShipInfo b)
    {
        //数值越小权重越高1 2 3 4 5
        var x = Cfg.Ship.GetPlayerShipData(a.ship_id).battle_weight;
        var y = Cfg.Ship.GetPlayerShipData(b.ship_id).battle_weight;
        // Weight 2 always sorts last; otherwise lower weight comes first. Equal weights compare
        // as equal.
        if (x == y) return 0;
        if (x == 2) return 1;
        if (y == 2) return -1;
        return x - y;
    }

    #region 拉黑
    /// <summary>
    /// The label toggles between unblock and block/report depending on the black list. It runs on
    /// show and as the callback after each block change.
    /// </summary>
    private void RefreshBlock()
    {
        if (Singleton<BlackListInfo>.Instance.IsBlocked(_playerMsg.uid))
        {
            _blockText.text = Lang.Get("取消拉黑");
        }
        else
        {
            _blockText.text = Lang.Get("拉黑/举报");
        }
    }

    /// <summary>
    /// Unblocks if a block entry exists for the uid, otherwise blocks using the whole chat message;
    /// either way RefreshBlock relabels the button once the call completes.
    /// </summary>
    private void BlockMsg()
    {
        var block = Singleton<BlackListInfo>.Instance.GetBlockInfoByUid(_playerMsg.uid);
        if (block != null)
        {
            Singleton<BlackListInfo>.Instance.UnblockChatUid(block, RefreshBlock);
        }
        else
        {
            Singleton<BlackListInfo>.Instance.BlockChatUid(_playerMsg, RefreshBlock);
        }
    }
    #endregion
}
