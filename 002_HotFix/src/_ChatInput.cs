/*
 * Drives the chat strip on the main UI. Its button opens the _D_Talk dialog, and four text lines
 * show the latest broadcast, world, alliance and system messages. A channel label and a single
 * visible line follow the dialog's selected channel. The constructor finds the widgets and calls
 * Awake, which subscribes to chat and channel-switch events, shows and then closes the dialog to
 * keep a reference to it, and requests chat history.
 */
using UnityEngine.UI;
using UnityEngine;

public class _ChatInput
{
    private const int ChannelSystem = 0;
    private const int ChannelConsortia = 1;
    private const int ChannelWorld = 3;
    private const int ChannelBroadcast = 100;

    /// <summary>
    /// Static, so GetLastChat returns the latest world-channel line across instances. It starts out
    /// empty.
    /// </summary>
    static string msg = "";
    private Button _btn1;
    [Tooltip("聊天内容")]
    private Text[] _textList;
    private Text _channelText;

    public static string GetLastChat()
    {
        return msg;
    }

    public _ChatInput(Transform t)
    {
        _btn1 = t.FindButton("Image");
        _channelText = t.Find<JDText>("Image/Text");
        // The order is fixed: index 0 broadcast, 1 world, 2 MaskState and 3 system. ChannelSwitch
        // and the chat listener both rely on it.
        _textList = new Text[]{
            t.FindText("MaskBroadcast/Text"),
            t.FindText("MaskWorld/Text"),
            t.FindText("MaskState/Text"),
            t.FindText("MaskSys/Text")
        };

        Awake();
    }
    _D_Talk _d;
    void Awake()
    {
        _btn1.onClick.AddListener(() =>
            {
                DialogManager.Show<_D_Talk>().OnShow();
            });

        EventCenter.Instance.Chat.AddListener(data =>
        {
            // FisherHelper messages never reach the chat strip.
            if (data.mtype == (int)ChatType.FisherHelper)
                return;
            if (data.channel == ChannelWorld)
            {
                _textList[1].text = string.Format("<Color=#{2}>[{0}]</Color>: {1}", data.uname, data.msg, "6DFFA4FF");
                msg = _textList[1].text;
                // Only world-channel messages update GetLastChat and raise NewChatMsg.
                EventCenter.Instance.NewChatMsg.Broadcast(msg);
            }
            if (data.channel == ChannelConsortia)
            {
                _textList[2].text = string.Format("<Color=#{2}>[{0}]</Color>: {1}", data.uname, data.msg, "6DFFA4FF");
            }
            if (data.channel == ChannelBroadcast)
            {
                _textList[0].text = string.Format("<Color=#{2}>[{0}]</Color>: {1}", data.uname, data.msg, "6DFFA4FF");
            }
            // These checks are independent ifs, so a channel-1 message of type CrossSys, WildSys
            // or BossSys updates both index 2 and the system line.
            if (data.channel == ChannelSystem || (data.channel == ChannelConsortia && (data.mtype == (int)ChatType.CrossSys || data.mtype == (int)ChatType.WildSys || data.mtype == (int) ChatType.BossSys)))
            {
                _textList[3].text = string.Format("<Color=#{2}>[{0}]</Color>: {1}", data.uname, data.msg, "6DFFA4FF");
            }
        });


        
        EventCenter.Instance.ChannelSwitch.AddListener(type =>
        {
            ChannelSwitch();
        });
        // Showing and then closing the dialog keeps a live instance in _d, whose _channelType
        // ChannelSwitch reads.
        _d = DialogManager.Show<_D_Talk>();
        _d.CloseWithAudio(false, false);
        // The chat listener is already registered when the history request goes out.
        MainContext.GetModule<ChatSystem>().GetChatHistory();

        for (int i = 0; i < _textList.Length; i++)
        {
            _textList[i].text = "";
        }
        ChannelSwitch();
    }

    void ChannelSwitch()
    {
        var channelType = _d._channelType;
        switch (channelType)
        {
            case ChatUiChannelType.World:
                _channelText.text = Lang.Get("世界");
                break;
            case ChatUiChannelType.State:
                _channelText.text = Lang.Get("联盟");
                break;
            case ChatUiChannelType.Breadcast:
                _channelText.text = Lang.Get("广播");
                break;
            case ChatUiChannelType.Sys:
                _channelText.text = Lang.Get("系统");
                break;
        }
        for (int i = 0; i < _textList.Length; i++)
        {
            // The line whose index plus one equals the channel enum's value is shown. A value of
            // 2, for example, shows index 1. Values outside 1 to 4 hide all four lines.
            if (i + 1 == (int)_d._channelType)
            {
                _textList[i].gameObject.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                _textList[i].gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
