/*
 * Shows activity 2085 from ActInfo_2085. The button opens the chip dialog, and each redraw fetches
 * the info again and writes the title, the description and today's chip count from UniqueInfo.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2085, the interstellar ruins: the chips base battles can still give today, and the button to
/// the chip shop.
/// </summary>
public class _Activity_2085_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _chipText;
    private Button _btnGetChip;

    private const int _aid = 2085;
    private ActInfo_2085 _actInfo;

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
        _chipText = transform.Find<JDText>("TextChip");
        _btnGetChip = transform.Find<Button>("ButtonGetChip");
    }

    private void InitListener()
    {
        _btnGetChip.onClick.SetListener(() => { DialogManager.Show<_D_Top_Act2085GetChip>().OnShow(); });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    public override void OnShow()
    {
        // UpdateUI runs first since it is the only place _actInfo is assigned, and UpdateTime
        // passes it on.
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid)
    {
        // The update event fires for every activity, and only 2085's id leads to a redraw here.
        if (aid != _aid)
        {
            return;
        }
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2085;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        // The first number is DayChipGet and the second is MaxDayChipGet. Example: 3 and 10 read
        // as 3/10.
        _chipText.text = Lang.Get("今日通过基地战还可以获取:{0}/{1}个", _actInfo.UniqueInfo.DayChipGet, _actInfo.UniqueInfo.MaxDayChipGet);
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
