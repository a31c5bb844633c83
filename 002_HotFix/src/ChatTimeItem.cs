/*
 * Renders one timestamp row in the chat as server-time "MM-DD HH:mm".
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChatTimeItem : ListItem
{

    private Text _textTime;
    public override void OnCreate()
    {
        _textTime = transform.Find<Text>("Text_time");
    }

    public void Refresh(P_Chat data)
    {
        DateTime t = TimeManager.ToServerDateTime(data.ts);
        // For example, 7 March 9:05 gives "03-07 09:05".
        _textTime.text = string.Format("{0:D2}-{1:D2} {2:D2}:{3:D2}", t.Month, t.Day, t.Hour, t.Minute);
    }
}
