/*
 * Chat bubble for other players' messages, with a translation toggle. Refresh binds the message
 * and resets it to raw text. It then picks the note colour and width margin by channel, shows the
 * translate button only for mtype 0 when translation is enabled, and may translate automatically.
 * SetTranslate switches between the raw text and the stored translation, or requests a translation
 * when none is stored yet. TranslateId starts the button's spin and TransFinishId stops it and
 * reruns SetTranslate, so the new translation gets displayed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChatOtherItem : ChatPersonalItem
{
    /// <summary>
    /// Index 1 colours the note for channel 100, and index 0 is used for every other channel.
    /// </summary>
    private static readonly Color[] _colors = new[] { new Color(0.26f, 0.73f, 1f), new Color(220 / 256f, 146 / 256f, 103 / 256f) };

    private Text _noteText;
    private Button _btnTrans;
    private bool _rawText;
    private bool _btnTransClicked;
    private int _diff;
    private string _langCode;
    private bool _enableTrans;
    private P_Chat _chatInfo;
    private Tween _tween;

    private void CheckPlayerInfo()
    {
        DialogManager.Show<_D_CheckPlayerInfo>().OnShow(msg);
    }

    public override void OnCreate()
    {
        base.OnCreate();
        _noteText = transform.Find<Text>("Chat/Img_bg/Text_country");
        _btnTrans = transform.Find<Button>("Chat/Btn_translate");
        _headBtn.onClick.AddListener(CheckPlayerInfo);
    }

    public int GetChatItemMsgId()
    {
        if (_chatInfo != null)
        {
            // Returns -1 while no message is bound.
            return _chatInfo.msgid;
        }

        return -1;
    }

    public void Refresh(P_Chat data, string langCode, bool enableTrans)
    {
        _chatInfo = data;
        _rawText = true;
        _btnTransClicked = false;
        _enableTrans = enableTrans;
        _langCode = langCode;
        if (data.channel == 100)
        {
            // Channel 100 gets no width margin. Other channels make the bubble's maximum width 10
            // narrower.
            _diff = 0;
            _noteText.color = _colors[1];
        }
        else
        {
            _diff = 10;
            _noteText.color = _colors[0];
        }
        // A message always opens showing the raw text, even when a translation is already stored.
        _rawText = true;
        SetNoteText();
        // SetNoteText can run before the base Refresh because, with _rawText true, it never reads
        // msg.
        Refresh(data);
        if (_enableTrans && msg.mtype == 0)
        {
            _btnTrans.gameObject.SetActive(true);
        }
        else
        {
            _btnTrans.gameObject.SetActive(false);
        }

        _btnTrans.onClick.SetListener(SetTranslate);

        bool mainIsOpen = DialogManager.GetInstanceOfDialog<_D_Talk>().IsVisible();
        // Auto-translation needs four conditions: translation enabled, both languages set to
        // auto-translate in config, the talk dialog visible, and a message type that needs
        // translation.
        if (_enableTrans && Cfg.Lang.BothAutoTrans(data.lang, _langCode) && mainIsOpen && _chatInfo.MsgTypeNeedTranslate())
        {
            SetTranslate();
        }
    }

    void SetMsgContent(string str)
    {
        SetNoteText();
        _textMsg.text = str;
        SetBgSize();
        TriggerLayout();
    }

    void SetNoteText()
    {
        // The note stays empty until the button has been used, then shows a fixed label once the
        // user toggles back to raw. In translated mode it shows the message language's name, or an
        // auto-translate label when the language is empty.
        if (_rawText)
        {
            if (_btnTransClicked)
            {
                _noteText.text = Lang.Get("原文");
            }
            else
            {
                _noteText.text = string.Empty;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(msg.lang))
            {
                _noteText.text = Cfg.Lang.GetName(msg.lang);
            }
            else
            {
                _noteText.text = string.Format(Lang.Get("自动翻译"));
            }
        }
        // The note is 5 wider than its text and has a fixed height of 27.
        _noteText.rectTransform.sizeDelta = new Vector2(_noteText.preferredWidth + 5, 27);
    }

    protected override void SetBgSize()
    {
        Vector2 size = _imgBgRect.sizeDelta;
        // Width is the wider of the note and the message, capped at the text rect minus _diff. A
        // non-empty note adds 20 to the height to make room for the label.
        float preWidth = Mathf.Min(Mathf.Max(_noteText.preferredWidth, _textMsg.preferredWidth), _textMsg.rectTransform.rect.width - _diff);
        float preHeight = _textMsg.preferredHeight;

        size.x = preWidth + 52f + _iconWidth;
        if (string.IsNullOrEmpty(_noteText.text))
        {
            size.y = preHeight + 27f;
        }
        else
        {
            size.y = preHeight + 27f + 20;
        }
        _imgBgRect.sizeDelta = size;
        // The translate button sits 30 past the bubble's right edge and half the bubble's height
        // below its position.
        _btnTrans.transform.localPosition = new Vector3(_imgBgRect.localPosition.x + size.x + 30, _imgBgRect.localPosition.y - size.y / 2, 0);
        _chatRect.sizeDelta = new Vector2(_chatRect.sizeDelta.x, size.y + 33f);
        _textMsg.alignment = TextAnchor.MiddleLeft;
    }

    /// <summary>
    /// Three cases apply. If the translation is showing, it switches back to raw and stops the
    /// spin. If raw with a stored translation, it shows the translation. If raw with none stored,
    /// it requests one and leaves the display unchanged.
    /// </summary>
    public void SetTranslate()
    {
        _btnTransClicked = true;
        if (!_rawText)
        {
            _rawText = true;
            SetMsgContent(msg.msg);

            StopTranslateAnim();

            return;
        }
        else
        {
            if (msg.translated)
            {
                _rawText = false;
                SetMsgContent(msg.trans_msg);
                return;
            }
        }

        Uinfo.Instance.Chat.TranslateOneMsg(msg, _langCode);

    }

    private void StartTranslateAnim()
    {
        // The button turns two full turns clockwise (-720° on z) over 5 seconds, and its rotation
        // is reset to zero when the turn completes.
        _tween = _btnTrans.transform.DOLocalRotate(new Vector3(0, 0, -1 * 360 * 2), 5, RotateMode.FastBeyond360).OnComplete(() =>
        {
            _btnTrans.transform.localEulerAngles = Vector3.zero;
        });
    }

    private void StopTranslateAnim()
    {
        if (_tween != null)
        {
            if (_tween.IsPlaying())
            {
                // Complete(true) jumps to the end and runs OnComplete, so a stopped spin also
                // resets the button's rotation.
                _tween.Complete(true);
            }
        }
    }

    public void TranslateId()
    {
        StartTranslateAnim();
        _btnTransClicked = true;
    }

    public void TransFinishId()
    {
        StopTranslateAnim();
        SetTranslate();
    }
}
