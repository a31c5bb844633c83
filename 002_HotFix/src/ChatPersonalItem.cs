/*
 * Fills one player chat row from a P_Chat: sender details, head frame, bubble sprite, message text
 * and, for voice messages, a button that switches between the duration and the transcribed text.
 * OnCreate caches child components and registers the hyperlink handlers once. Refresh then runs
 * for each message, and it must set user info before positioning the text, because SetUserInfo
 * sets the _iconWidth that SetMsgTextPos reads. Three flags (sender, channel, voice) are OR-ed
 * into a MsgType value, which picks the text offset and the icon visibility. Switching a voice
 * message's text asks the talk dialog to lay out its rows again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChatPersonalItem : ListItem
{
    protected Image _imgRank;
    protected Text _textState;
    protected Text _textName;
    protected Text _textLv;
    protected Image _imgTitle;
    protected Text _textTitle;
    protected Image _imgHead;
    protected Image _headFrame;
    protected Button _headBtn;
    protected GameObject _new;
    protected Text _textRegion;
    protected JDText _textMsg;
    protected RectTransform _msgRect;
    protected Image _ImgBgChat;
    /// <summary>
    /// Holds two bubble sprites copied from template images at creation: index 1 is used for
    /// channel 100 and index 0 for every other channel.
    /// </summary>
    protected Sprite[] _chatBg;
    protected RectTransform _imgBgRect;
    protected RectTransform _chatRect;
    protected Button _voice2Text;
    /// <summary>
    /// Extra horizontal room for the icon in front of the text: 44 for channel 100 or voice
    /// messages and 0 otherwise, set in SetUserInfo.
    /// </summary>
    protected float _iconWidth;
    protected bool _enableClick = false;

    public P_Chat msg;
    protected Vector3 _refPos;
    private GameObject _iconBB;
    private RawImage _iconVol;
    /// <summary>
    /// True while a voice message shows its duration rather than its transcribed text; VoiceToText
    /// flips it.
    /// </summary>
    private bool _voice;
    public override void OnCreate()
    {
        _textName = transform.Find<Text>("UserInf/Text_Name");
        _textLv = transform.Find<Text>("Text_Lv");
        _textRegion = transform.Find<Text>("UserInf/Text_Region");
        _textState = transform.Find<Text>("UserInf/Text_State");
        _imgTitle = transform.Find<Image>("UserInf/Img_Title");
        _textTitle = transform.Find<Text>("UserInf/Img_Title/Text_Title");
        _imgRank = transform.Find<Image>("UserInf/Img_Rank");
        _imgHead = transform.Find<Image>("Img_Head");
        _headFrame = transform.Find<Image>("Img_frame");
        _new = transform.Find("Img_new").gameObject;
        _headBtn = _imgHead.GetComponent<Button>();
        _textMsg = transform.Find<JDText>("Chat/Img_bg/Text_msg");
        _msgRect = transform.Find<RectTransform>("Chat/Img_bg/Text_msg");
        _chatBg = new Sprite[2];
        _chatBg[0] = transform.Find<Image>("Chat/Img_bg1").sprite;
        _chatBg[1] = transform.Find<Image>("Chat/Img_bg2").sprite;
        _ImgBgChat = transform.Find<Image>("Chat/Img_bg");
        _imgBgRect = transform.Find<RectTransform>("Chat/Img_bg");
        _voice2Text = transform.Find<Button>("Chat/Btn_voice2text");
        _iconBB = transform.Find("Chat/Img_vol1").gameObject;
        _iconVol = transform.Find<RawImage>("Chat/Img_vol2");
        _chatRect = transform.GetComponent<RectTransform>();
        _voice2Text.onClick.AddListener(VoiceToText);
        AddClickCallback();
    }
    /// <summary>
    /// Each handler is added to the same JDText, so one message can carry several link kinds at
    /// once.
    /// </summary>
    void AddClickCallback()
    {
        _textMsg.raycastTarget = true;
        _textMsg.AddHyperlinkCallback(_HyperLinkCallback.CoordCallback);
        _textMsg.AddHyperlinkCallback(_HyperLinkCallback.ShipShareCallback);
        _textMsg.AddHyperlinkCallback(_HyperLinkCallback.BattleLogShareCallback);
        _textMsg.AddHyperlinkCallback(_HyperLinkCallback.StarDestroyerLogShareCallback);
        _textMsg.AddHyperlinkCallback(_HyperLinkCallback.SpyLogShareCallback);
        _textMsg.AddHyperlinkCallback(_HyperLinkCallback.FleetShareCallback);
        _textMsg.AddHyperlinkCallback(_HyperLinkCallback.Act2110ShareCallback);

    }
    /// <summary>
    /// Swaps the shown text between the transcript and the duration. Because the text length
    /// changes, it redoes the bubble size and button position and then triggers a dialog layout.
    /// </summary>
    protected void VoiceToText()
    {
        if (_voice)
        {
            _voice = false;
            _textMsg.text = msg.datavoice.strText;
            SetBgSize();
            SetVoice2TextBtn();
            TriggerLayout();
        }
        else
        {
            _voice = true;
            _textMsg.text = msg.datavoice.iDuration + "”";
            SetBgSize();
            SetVoice2TextBtn();
            TriggerLayout();
        }

    }
    /// <summary>
    /// Stores the message first, because the helpers below read msg instead of the argument.
    /// SetUserInfo must run before SetMsgTextPos, since it decides _iconWidth.
    /// </summary>
    public void Refresh(P_Chat data)
    {
        msg = data;
        if (data.IsVoiceMsg())
        {
            _voice = true;
            _textMsg.text = data.datavoice.iDuration + "”";
        }
        else
        {
            _textMsg.text = data.msg;
        }
        SetUserInfo(data);
        SetBgSize();
        SetMsgTextPos();
        SetIconState();
        SetVoice2TextBtn();
    }

    /// <summary>
    /// Puts the voice-to-text button 30 units past the bubble's right edge for other senders and 30
    /// units before its left edge for the local user. Vertically it sits half the bubble height
    /// below the bubble's local y.
    /// </summary>
    void SetVoice2TextBtn()
    {
        if (msg.IsVoiceMsg())
        {
            _voice2Text.gameObject.SetActive(true);
            //判断左右
            if (msg.uid != User.Uid)
                _voice2Text.transform.localPosition = new Vector3(_imgBgRect.localPosition.x + _imgBgRect.sizeDelta.x + 30, _imgBgRect.localPosition.y - _imgBgRect.sizeDelta.y / 2, 0);
            else
                _voice2Text.transform.localPosition = new Vector3(_imgBgRect.localPosition.x - _imgBgRect.sizeDelta.x - 30, _imgBgRect.localPosition.y - _imgBgRect.sizeDelta.y / 2, 0);
        }
        else
        {
            _voice2Text.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Hook for subclasses that size the bubble to the text; in this class it does nothing.
    /// </summary>
    virtual protected void SetBgSize()
    {

    }
    /// <summary>
    /// Finds the open _D_Talk dialog and asks it to rebuild its layout, so neighbouring rows follow
    /// this row's new size.
    /// </summary>
    protected void TriggerLayout()
    {
        var talk = DialogManager.GetInstanceOfDialog<_D_Talk>();
        talk.RefreshLayout();
    }
    void SetUserInfo(P_Chat data)
    {
        _textName.text = data.uname;
        _textLv.text = string.Format(Lang.Get("Lv.{0}"), data.ulevel);
        _imgTitle.gameObject.SetActive(data.title > 0);
        if (data.title > 0)
        {
            _imgTitle.sprite = Cfg.Title.GetIcon2(data.title);
            _textTitle.text = Cfg.Title.GetTitleName(data.title);
            _textTitle.GetComponent<Outline>().effectColor = Cfg.Title.GetOutlineColor(data.title);
        }
        _imgRank.sprite = Cfg.Office.GetOfficeIcon(data.uoffice_lv);
        _textRegion.text = Cfg.CastleName.GetAreaName(data.world_pos);
        _imgHead.sprite = Cfg.Role.GetHeadIcon(data.uphoto);
        // Channel 100 gets the second bubble sprite; every other channel gets the first.
        if (data.channel == 100)
            _ImgBgChat.sprite = _chatBg[1];
        else
            _ImgBgChat.sprite = _chatBg[0];

        // Channel 1 hides the league line; other channels show the league name tinted by the
        // sender's state colour.
        if (data.channel == 1)
        {
            _textState.gameObject.SetActive(false);
        }
        else
        {
            _textState.gameObject.SetActive(true);
            _textState.text = string.Format("<Color={0}>{1}</Color>", _ColorConfig.GetLeagueColor(data.ustate), data.league_name);
        }

        // The 44-unit value widens the text offset in SetMsgTextPos. For example, a channel 100
        // text message ends up offset 24 + 44 = 68.
        if (data.channel == 100 || data.IsVoiceMsg())
        {
            _iconWidth = 44.0f;
        }
        else
        {
            _iconWidth = 0.0f;
        }
        _imgBgRect.gameObject.SetActive(true);

        SetHeadFrame(data);
    }
    /// <summary>
    /// 设置头像挂件
    /// </summary>
    /// <param name="data"></param>
    public void SetHeadFrame(P_Chat data)
    {
        _headFrame.sprite = SpriteConfig.LoadFrame(data.head_frame);
        // The _new badge is shown only for head frame id 13014.
        _new.SetActive(data.head_frame == 13014);
    }


    /// <summary>
    /// Base horizontal gap between the bubble anchor and the text, before _iconWidth is added.
    /// </summary>
    float _magin = 24.0f;
    void SetMsgTextPos()
    {
        var width = _magin + _iconWidth;
        // Other senders add 4, channel 100 adds 2 and voice adds 1. Messages from the local user
        // get a negative x and other senders a positive x, always 13 units down. Any value outside
        // the listed cases throws.
        switch ((MsgType)(MeOrOther() | LocalOrWorld() | VoiceOrText()))
        {
            case MsgType.MeLocalText:
            case MsgType.MeLocalVoice:
            case MsgType.MeWorldText:
            case MsgType.MeWorldVoice:
                _msgRect.anchoredPosition = new Vector2(-width, -13);
                break;
            case MsgType.OtherLocalText:
            case MsgType.OtherLocalVoice:
            case MsgType.OtherWorldText:
            case MsgType.OtherWorldVoice:
                _msgRect.anchoredPosition = new Vector2(width, -13);
                break;
            default:
                throw new Exception("can't recongize MsgType" + ((MsgType)(MeOrOther() | LocalOrWorld() | VoiceOrText())).ToString());

        }
    }
    /// <summary>
    /// The _iconBB image is shown only for text messages in channel 100 and hidden for voice and
    /// other-channel text.
    /// </summary>
    void SetIconState()
    {
        switch ((MsgType)(MeOrOther() | LocalOrWorld() | VoiceOrText()))
        {
            case MsgType.MeLocalVoice:
            case MsgType.MeWorldVoice:
            case MsgType.OtherLocalVoice:
            case MsgType.OtherWorldVoice:
                _iconBB.SetActive(false);
                break;
            case MsgType.MeWorldText:
            case MsgType.OtherWorldText:
                _iconBB.SetActive(true);
                break;
            case MsgType.MeLocalText:
            case MsgType.OtherLocalText:
                _iconBB.SetActive(false);
                break;
            default:
                throw new Exception("can't recongize MsgType" + ((MsgType)(MeOrOther() | LocalOrWorld() | VoiceOrText())).ToString());
        }
    }
    /// <summary>
    /// Bit 1 of the MsgType value.
    /// </summary>
    byte VoiceOrText()
    {
        if (msg.IsVoiceMsg())
            return 1;
        else
            return 0;
    }
    /// <summary>
    /// Bit 2 of the MsgType value, set only for channel 100.
    /// </summary>
    byte LocalOrWorld()
    {
        if (msg.channel == 100)
            return 2;
        else
            return 0;
    }
    /// <summary>
    /// Bit 4 of the MsgType value. For example, a voice message from someone else in channel 100
    /// gives 4 | 2 | 1 = 7.
    /// </summary>
    byte MeOrOther()
    {
        if (msg.uid != User.Uid)
            return 4;
        else
            return 0;
    }
}
