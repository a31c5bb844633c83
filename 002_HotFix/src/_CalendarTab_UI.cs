/*
 * Builds one text block listing the running and then the coming activities that ShowInCalendar
 * lets through, one line each with the name and the time span.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 活动日历页 (aid 0, ActivityManager.GetClassName): the running activities and the coming ones, each
/// with its title and time.
/// </summary>
public class _CalendarTab_UI : ActivityUI
{
    private JDText _textList;

    public override void OnCreate()
    {
        base.OnCreate();
        _textList = transform.Find<JDText>("Text");
    }

    public override void OnShow()
    {
        var calendarText = new StringBuilder();
        AppendActs(calendarText, Singleton<ActivityManager>.Instance.GetActivityList());
        AppendActs(calendarText, Singleton<ActivityManager>.Instance.GetFutureActivityList());
        // AppendLine leaves a newline after the last entry, which TrimEnd drops; with no entries
        // the text ends up empty.
        _textList.text = calendarText.ToString().TrimEnd();
    }

    private void AppendActs(StringBuilder calendarText, List<ActivityInfo> acts)
    {
        foreach (var act in acts)
        {
            if (!act.ShowInCalendar()) continue;
            calendarText.AppendLine(act._name + " " + GlobalUtils.ActTimeFormat(act._data.startts, act._data.endts));
        }
    }
}
