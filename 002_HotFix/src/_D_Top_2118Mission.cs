/*
 * Lists the activity 2118 missions from ActInfo_2118 in a popup, one row per entry in
 * mission_list, each showing progress against the configured need count. The list is rebuilt by
 * OnShow and by any 2118 remind while the activity is still running. A row's go button closes the
 * dialog and starts the mission's custom flow.
 */
using UnityEngine.UI;

public class _D_Top_2118Mission: Dialog
{
    private Button _btnClose;
    private ListView _listView;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2118MissionItem>(transform.Find("Main/Scroll View"));
        _btnClose = transform.Find<Button>("bg");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        AddEvent(EventCenter.Instance.RemindActivity, (aid, remind) =>
        {
            // The duration check stops a remind that arrives after the activity has ended from
            // rebuilding the list.
            if (aid == 2118 && Singleton<ActivityManager>.Instance.IsActDuration(2118))
            {
                OnShow();
            }
        });
    }
    
    public void OnShow()
    {
        var actInfo = ActInfo_2118.Instance;
        if(actInfo == null) return;
        _listView.Clear();
        foreach (var info in actInfo.ActInfo.mission_list)
        {
            _listView.AddItem<_Act2118MissionItem>().Refresh(info);
        }
    }
}

class _Act2118MissionItem : ListItem
{
    private Text _textDesc;
    private Button _btnGo;
    private Button _btnGet;
    private Button _btnGot;

    private cfg_act_2118_task _data;
    public override void OnCreate()
    {
        _textDesc = transform.Find<Text>("Text_desc");
        _btnGo = transform.Find<Button>("ButtonGo");
        _btnGet = transform.Find<Button>("ButtonGet");
        _btnGot = transform.Find<Button>("ButtonGot");
        _btnGo.onClick.AddListener(() =>
        {
            // The dialog is closed first; the flow then runs with the click value from the mission
            // config.
            DialogManager.CloseDialog<_D_Top_2118Mission>();
            MissionUtils.DoCustomFlow(_data.click);
        });
    }
    
    public void Refresh(P_2118Mission info)
    {
        _data = Cfg.Activity2118.GetMissionData(info.tid);
        // Progress is red while do_number is below need_count and green once it is reached, e.g.
        // 3/5 red, 5/5 green.
        _textDesc.text = Lang.Get("{0}(<Color={3}>{1}</Color>/{2})", _data.name, info.do_number, _data.need_count,
            _data.need_count > info.do_number ? "#ff3333" : "#00ff33");
        // Go shows while the mission is incomplete and Got once it is complete; Get is always
        // hidden here.
        _btnGo.gameObject.SetActive(info.do_number < _data.need_count);
        _btnGet.gameObject.SetActive(false);
        _btnGot.gameObject.SetActive(info.do_number >= _data.need_count);
    }
}
