/*
 * Switches a text field between its original wording and a server translation, spinning the button
 * while a request is pending. The constructor shows the button only when GlobalUtils.GetIsOversea
 * is true, starts in original mode through Init, and hooks clicks to GoTranslate. TransText starts
 * the spin, and subclasses extend it to send the request with SetResult as the callback. Until the
 * reply arrives, _translating blocks clicks, and _rawText decides what Refresh and SetResult
 * write.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 翻译按钮逻辑
/// </summary>
public class _TranslateBtn
{
    private Button _transBtn;
    private Text _text;
    private bool _translating = false;
    private bool _rawText = false;
    private bool _enableTrans = false;
    private Text _note;

    protected string _langCode;
    
    DG.Tweening.Tween _tween;
    public _TranslateBtn(Button trans, Text text, Text note)
    {
       
        _transBtn = trans;
      

        _text = text;
        _note = note;
        _enableTrans = GlobalUtils.GetIsOversea();
        _transBtn.gameObject.SetActive(_enableTrans);
        _langCode = LangManager.GetCurrentLangCode();
        Init();
        _transBtn.onClick.AddListener(GoTranslate);
    }
    void StartTranslateAnim()
    {
        // Adds -720 degrees about z over 5 seconds; the completion handler then resets the
        // rotation to zero.
        _tween = _transBtn.transform.DOLocalRotate(new Vector3(0, 0, -720), 5, RotateMode.WorldAxisAdd)
            .OnComplete(()=>
            {
                _transBtn.transform.localEulerAngles = Vector3.zero;

            });

    }

    void StopTranslateAnim()
    {
        if (_tween != null && _tween.IsPlaying())
        {
           
            // Complete jumps the tween to its end and runs OnComplete, so stopping the spin also
            // resets the rotation.
            _tween.Complete();

        }
    }
    /// <summary>
    /// 翻译结果返回回调
    /// </summary>
    protected void SetResult(P_TransMsg transMsg)
    {
        if (transMsg == null)
        {
            _translating = false;
            return;
        }
        // A reply is written only while in translated mode.
        if(!_rawText)
        {
            _translating = false;
            _text.text = transMsg.trans;
            if (_note != null)
            {
                if (!string.IsNullOrEmpty(transMsg.source))
                {
                    // The note shows the source language name, or the auto-translate label when no
                    // source is given.
                    _note.text = Cfg.Lang.GetName(transMsg.source);
                }
                else
                {
                    _note.text = string.Format( Lang.Get("自动翻译"));
                }
               
            }
            StopTranslateAnim();
        }

    }
    void GoTranslate()
    {
        // Ignoring clicks while a request is pending keeps only one request in flight.
        if (_translating)
        {
            return;
        }
        if (_rawText)
        {
            _rawText = !_rawText;
            TransText();
        }
        else
        {
            _rawText = !_rawText;
            _text.text = SetOriginText();

            if (_note != null)
            {
                _note.text = Lang.Get("原文");
            }
        }
    }
    void Init()
    {
        _rawText = true;
        _transBtn.gameObject.SetActive(_enableTrans);
        if (_note != null)
        {
            _note.gameObject.SetActive(_enableTrans);
        }
        if(_enableTrans)
        {
            if (_note != null)
            {
                _note.text = Lang.Get("原文");
            }
        }
    }
    protected virtual void TransText()
    {
        _translating = true;
        StartTranslateAnim();

    }
    protected virtual string SetOriginText()
    {
        return Singleton<LeagueInfo>.Instance.Info.desc;
    }
    public void Refresh()
    {
        if (_rawText)
        {
            _text.text = SetOriginText();
        }
        else
        {
            // In translated mode Refresh sends a new request instead of reusing the last reply.
            TransText();
        }
        
    }
    
    
}

public class _TranslateBtnBoard:_TranslateBtn
{
    public _TranslateBtnBoard(Button trans, Text text, Text note) : base(trans, text, note)
    {
    }

    protected override void TransText()
    {
        base.TransText();
        string msg = Uinfo.Instance.Board.Info.info.message;
        // The message is sent with the language code read at construction.
        Uinfo.Instance.Board.TranslateBoardInfo(msg, _langCode, SetResult);
    }

    protected override string SetOriginText()
    {
        if (Uinfo.Instance.Board.Info.no_content)
        {
            // An empty board shows the localized placeholder prompt instead of a message.
            return Lang.Get("区域留言板，供本区域玩家留言。点击文字区域输入内容，最多150字符");
        }
        else
        {
            return Uinfo.Instance.Board.Info.info.message;
        }
    }
}
