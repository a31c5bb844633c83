/*
 * Steps a novice guide through dialogue entries by id, showing captain art, a title and
 * typewriter-tweened text. OnShow sets the id list and starts at index 0. Each tap on the mask
 * either finishes the running text, advances to the next id, or closes the dialog after the last
 * one. OnClose runs the caller's callback and releases the captain resources.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_NoviceBoot : Dialog
{
    private Text _textTitle;
    private Text _textContent;
    private Button _btnMask;
    private Transform _imgCaptain;
    
    private Action _onClose;

    private List<int> _ids;
    private int _index;
    private bool _isTexting;
    private readonly CaptainSpineRes _captainRes =
        new CaptainSpineRes(CaptainSpineCacheType.RefCount);

    protected override void InitRef()
    {
        _textTitle = cuh.Get<Text>("Text_Title");
        _textContent = cuh.Get<Text>("Text_Content");
        _btnMask = cuh.Get<Button>("Btn_Mask");
        _imgCaptain = cuh.Get<Transform>("Img_Captain");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnMask.onClick.SetListener(() =>
        {
            // With no id list, a tap simply closes the dialog.
            if (_ids != null)
            {
                if (_isTexting)
                {
                    // Completing the tween through DOKill(true) runs OnComplete, which writes the
                    // full text and clears _isTexting, so the next tap advances.
                    KillTextTween();
                    return;
                }
                _index++;
                if (_index < _ids.Count)
                {
                    UpdateUI();
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        });
    }

    public void OnShow(List<int> ids, Action onClose = null)
    {
        _index = 0;
        _ids = ids;
        _onClose = onClose;
        UpdateUI();
    }

    protected override void OnClose()
    {
        _index = 0;
        if (_onClose != null)
            _onClose();
        
        _captainRes.DoUnload();        
    }

    private void UpdateUI()
    {
        cfg_dialogue data = Cfg.Conversation.GetConversationData(_ids[_index]);
        _captainRes.SetCaptainStand(data.icon, _imgCaptain, null);
        _textTitle.text = data.title;
        // The title is hidden when the entry has none.
        _textTitle.gameObject.SetActive(!string.IsNullOrEmpty(data.title));
        PlayTextTween(data.word);
    }

    private void PlayTextTween(string word)
    {
        if (word == null) word = string.Empty;
        _isTexting = true;
        // Duration is 0.02 s per character, rounded up to half seconds. For example, 60 characters
        // give 1.2 s, which rounds up to 1.5 s; an empty word gives 0.
        float duration = Mathf.CeilToInt(word.Length * 0.02f / 0.5f) * 0.5f;
        _textContent.text = "";
        _textContent.DOText(word, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                _textContent.text = word;
                _isTexting = false;
            });
    }

    private void KillTextTween()
    {
        _textContent.DOKill(true);
    }
}
