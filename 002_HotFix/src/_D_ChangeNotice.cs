/*
 * An editor for the league notice. OnShow titles the dialog with the league name and prefills the
 * current description. Send submits the text through LeagueInfo, reports whether sensitive words
 * were replaced, and then closes. It also listens for the close-all-league-dialogs event and
 * closes itself when it is showing and the player is no longer in a league.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_ChangeNotice : Dialog
{
    private Text _txtTitle;

    private Button _btnChange;

    private InputField _textNotice;

    private Text _txtRah;
    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _txtTitle = transform.Find<Text>("Title");
        _btnChange = transform.Find<Button>("Button/Btn_send");
        _textNotice = transform.Find<InputField>("InputField");
        _txtRah = transform.Find<Text>("Text");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // Returning the null character drops the typed character, so surrogate halves from emoji
        // never enter the notice.
        _textNotice.onValidateInput += delegate (string text, int charIndex, char addedChar)
        {
            //需要过滤movekeyboard的鼠标光标控制符和Event_UseKey的emoji表情符
            return char.GetUnicodeCategory(addedChar) == System.Globalization.UnicodeCategory.Surrogate ? '\0' : addedChar;
        };

        _btnChange.onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(_textNotice.text))
            {
                Singleton<LeagueInfo>.Instance.ModifyLeagueDesc(_textNotice.text, (result) =>
                {
                    // Close follows either message, so the dialog shuts whatever the
                    // sensitive-word result.
                    if (result.sensitive_words)
                    {
                        MessageManager.Show(Lang.Get("公告含有敏感词，已自动帮您替换"));
                    }
                    else
                    {
                        MessageManager.Show(Lang.Get("公告已成功修改"));
                    }
                    Close();
                });
            }
            else
            {
                Alert.Ok(Lang.Get("公告不能为空"));
            }

        });

        AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () =>
        {
            // The event is ignored while the dialog is hidden, and when it is shown it closes only
            // if IsInLeague reports false.
            if (!IsShowing) return;

            if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                Close();
        });
    }

    public void OnShow(Action callback)
    {
        _txtTitle.text = Uinfo.Instance.Player.GetLeagueName() + Lang.Get("公告");

        _textNotice.text = Singleton<LeagueInfo>.Instance.Info.desc;
        _textNotice.ActivateInputField();
        _txtRah.text = Lang.Get("血与火的联盟将我们团结一致");

    }
}
