/*
 * Shows a system chat line as "<name>message" and grows its background and row to fit the text.
 * The text becomes clickable only when the message carries typed data, and a click with a positive
 * planet id moves the world view there.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatSysItem : ListItem
{

    private JDText   _textSysMsg;
    private RectTransform _ImgBg;
    private RectTransform _chatRect;
    private P_Chat msg;
    private bool _enableClick = false;
    public override void OnCreate()
    {
        _textSysMsg = transform.Find<JDText>("Image/Text_msg");
        _ImgBg = transform.Find<RectTransform>("Image");
        _chatRect = transform.GetComponent<RectTransform>();
        AddClickCallback();
    }
    void AddClickCallback()
    {
        _textSysMsg.raycastTarget = true;
        _textSysMsg.AddHyperlinkCallback(_HyperLinkCallback.CoordCallback);
        _textSysMsg.AddHyperlinkCallback(_HyperLinkCallback.ShipShareCallback);
    }
    public void RefreshAsSys(P_Chat data)
    {
        _textSysMsg.text = string.Format("<{0}>{1}", data.uname, data.msg);
        // The background height is the text's preferred height plus 27, and the row takes the same
        // size so the list spaces it correctly.
        _ImgBg.sizeDelta = new Vector2(_ImgBg.sizeDelta.x, _textSysMsg.preferredHeight + 27f);
        _chatRect.sizeDelta = _ImgBg.sizeDelta;
        SetMsgClick(data, _textSysMsg);
    }
    
    void SetMsgClick(P_Chat data, Text t)
    {
        msg = data;
        Button btn = t.gameObject.GetComponent<Button>();
        // The Button, SoundTrigger and listener are added only on the first refresh of a reused
        // row; later refreshes only enable or disable them.
        if (btn == null)
        {
            btn = t.gameObject.AddComponent<Button>();
            var triger = t.gameObject.AddComponent<SoundTrigger>();
            btn.onClick.AddListener(MsgOnClick);
        }
        // Clicks are enabled only when the raw data exists and its parsed type is above zero.
        if (data.data != null && data.dataObj().type > 0)
        {
            _enableClick = true;
            btn.enabled = true;
        }   
        else
        {
            _enableClick = false;
            btn.enabled = false;
        }
    }

    /// <summary>
    /// Both _enableClick and a planet id above zero are needed before EnterWorld is called with
    /// that planet.
    /// </summary>
    void MsgOnClick()
    {
        if (!_enableClick)
            return;

        P_chat_data t = msg.dataObj();
        if (t != null && t.planet_id > 0)
        {
            //移动屏幕
            WorldConfig.WorldController.EnterWorld(false, msg.dataObj().planet_id, null);
        }
    }
}
