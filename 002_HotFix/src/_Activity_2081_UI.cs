/*
 * Shows activity 2081 from ActInfo_2081. Four buttons open the mission, exchange, support arm and
 * action point dialogs. The panel redraws on the activity update event and on
 * Act2081ActActionPointUpdate. _actInfo is set only in UpdateUI, which OnShow runs before the
 * countdown.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2081, the Gemini bosses: the action points, and the buttons to the missions, the exchange,
/// the support arms and the action point shop.
/// </summary>
public class _Activity_2081_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _tiliText;
    private Button _btnMission;
    private Button _btnExchange;
    private Button _btnSupportArm;
    private Button _btnGetTili;

    private const int _aid = 2081;
    private ActInfo_2081 _actInfo;

    public override void OnCreate()
    {
        base.OnCreate();
        InitData();
        InitListener();
    }

    private void InitData()
    {
        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _tiliText = transform.Find<JDText>("TextTili");
        _btnMission = transform.Find<Button>("ButtonMission");
        _btnExchange = transform.Find<Button>("ButtonExchange");
        _btnSupportArm = transform.Find<Button>("ButtonSupportArm");
        _btnGetTili = transform.Find<Button>("TextTili/ButtonAdd");
    }

    private void InitListener()
    {
        _btnMission.onClick.SetListener(() => { DialogManager.Show<_D_Top_2081Mission>().OnShow(); });
        _btnExchange.onClick.SetListener(() => { DialogManager.Show<_D_Top_2081Exchange>().OnShow(); });
        _btnSupportArm.onClick.SetListener(() => { DialogManager.Show<_D_Top_Upgrade2081SupportArm>().OnShow(); });
        _btnGetTili.onClick.SetListener(() => { DialogManager.Show<_D_Top_Act2081GetTili>().OnShow(); });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
        // Buying or spending action points changes them without a new activity list.
        EventRemover.AddEvent(EventCenter.Instance.Act2081ActActionPointUpdate, () => UpdateUI(_aid));
    }

    public override void OnShow()
    {
        // The order matters: UpdateTime passes _actInfo on, and only UpdateUI assigns it.
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid)
    {
        // Updates for other activities arrive on the same event and are skipped.
        if (aid != _aid)
        {
            return;
        }
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2081;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        // Without Info the action point text keeps its last value, while the title and description
        // are still updated.
        if (_actInfo.Info != null)
        {
            // The count goes into {0} of the translated label.
            _tiliText.text = Lang.Get("行动力：{0}", _actInfo.Info.act_tili);
        }
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
