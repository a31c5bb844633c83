/*
 * Shows one point-task row: the task name, the config's point text, and a progress line. The
 * progress line is the value GetDayMissionPoint returns for the task id, shown in green, over the
 * daily limit. That value falls back to 0 when there is no activity instance.
 */
using UnityEngine.UI;

class _Act2108PointTaskItem :ListItem
{
    private JDText _textName;
    private JDText _textPoint;
    
    private JDText _textPointLimit;
    public override void OnCreate()
    {
        _textName = transform.Find<JDText>("TextName");
        _textPoint = transform.Find<JDText>("TextPoint");
        _textPointLimit = transform.Find<JDText>("TextLimit");
    }

    public void Refresh(cfg_act_2108_point_task data)
    {
        _textName.text = data.name;
        var point = ActInfo_2108.Instance != null ?ActInfo_2108.Instance.GetDayMissionPoint(data.tid): 0;
        _textPoint.text = data.point;
        _textPointLimit.text = string.Format("<Color=#00ff00>{0}</Color>/{1}", point, data.day_limit_count);
    }
}
