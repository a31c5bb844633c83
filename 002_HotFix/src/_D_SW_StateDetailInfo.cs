/*
 * Shows a pop-up describing one state: its name, flag, commander and declaration. OnShow fills
 * these from a ServerStateInfo and decides whether the viewer may edit the declaration. The edit
 * button closes this dialog before it opens the notice-change dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_SW_StateDetailInfo : Dialog
{
    private ServerStateInfo _stateDetail;
    private Text _stateName;
    private Text _stateAnnouncement;
    private _StateFlag _stateFlag;
    private JDText _stateInfo;
    private JDText _stateMergeInfo;
    private Button _btnClose2;
    private Button _btnChangeAnnouncement;
    private Button _btnDetail;

    private const int CountryNum = 2;

    protected override void InitRef()
    {
        _stateName = cuh.Get<Text>("_stateName");
        _stateInfo = cuh.Get<JDText>("_stateInfo02");
        _stateMergeInfo = cuh.Get<JDText>("_stateInfo01");
        _stateAnnouncement = cuh.Get<Text>("_stateAnnouncement");
        _btnClose2 = cuh.Get<Button>("BtnClose2");
        _btnChangeAnnouncement = cuh.Get<Button>("BtnChangeAnnouncement");
        var flagRoot = cuh.Get<RectTransform>("Flag");
        // All flag children start hidden, and _StateFlag then works with the icon passed to
        // SetUnion.
        flagRoot.HideAllChildren();
        _stateFlag = new _StateFlag(flagRoot);
        _btnDetail = cuh.Get<Button>("Btn_Detail");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnClose2.onClick.AddListener(Close);
        _btnChangeAnnouncement.onClick.AddListener(() =>
        {
            Close();
            DialogManager.Show<_D_ChangeNotice>().OnShow(() =>
            {
            });
        });

        // The detail button is hidden once at creation, and nothing in this dialog shows it again.
        _btnDetail.gameObject.SetActive(false);
    }

    bool GetMergeShowTextShort(string[] nameList, out string ret)
    {
        return StringCutter.DefaultMergeToOne.CutMergeForNum(nameList, "、", CountryNum, out ret);
    }

    public void OnShow(ServerStateInfo stateInfo, int battleSid)
    {
        _stateDetail = stateInfo;
        _stateFlag.SetUnion(_stateDetail.icon);

        _stateName.text = _stateDetail.name;
        _stateInfo.text = string.Format("{0}：<Color=#00ffccff>{1}</Color>", GameText.GetChiefName(1), _stateDetail.commander_name);

        // The merge-info line is cleared on every show.
        _stateMergeInfo.text = string.Empty;

        _stateAnnouncement.text = stateInfo.state_declaration;
        JDDebug.Dump(stateInfo, "----_D_SW_StateDetailInfo.StateInfo--");
        // Editing is offered only when the given battle sid equals the current season's group
        // battle sid, the state is the player's own league and the player's uchief is 1. In that
        // case the close button moves 140 units left beside the edit button; otherwise it returns
        // to the centre.
        if (battleSid == Singleton<ServerStateList>.Instance.SeasonInfo.group_battle_sid
            && stateInfo.state == Singleton<LeagueInfo>.Instance.Info.id
            && Singleton<PlayerInfo>.Instance.Info.uchief == 1)
        {
            _btnClose2.transform.localPosition = new Vector3(-140, 0, 0);
            _btnChangeAnnouncement.gameObject.SetActive(true);
        }
        else
        {
            _btnClose2.transform.localPosition = Vector3.zero;
            _btnChangeAnnouncement.gameObject.SetActive(false);
        }

    }
}
