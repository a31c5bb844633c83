/*
 * Shows the server time as hours and minutes in a text, updated each time TimeManager reports a
 * passing second.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ServerTime : JDBehaviour
{
    private Text _textServerTimeWorld;

    public override void Awake()
    {
        BelowDialogVisibility.Create(gameObject, null); //计时器仅在主界面的背景窗口出现
        _textServerTimeWorld = transform.GetComponent<JDText>();

        TimeManager.Instance.TimePassSecond += (longtime) =>
        {
            var serverTime = TimeManager.ServerDateTime; //当前的服务器时间
            // D2 pads to two digits, so 9:05 reads as 09:05.
            var serverHour = string.Format("{0:D2}", serverTime.Hour);
            var serverMin = string.Format("{0:D2}", serverTime.Minute);
            var serverStr = string.Format(Lang.Get("服务器时间 {0}:{1}"), serverHour, serverMin);
            _textServerTimeWorld.text = serverStr;
        };
    }
}
