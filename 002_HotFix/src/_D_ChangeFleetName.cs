/*
 * A fleet rename dialog. OnShow stores the team id and clears and focuses the field, and save
 * sends the new name for that team through ShipYardInfo, closing in its callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_ChangeFleetName : Dialog
{
    private Button _btnChange;
    private Button _btnCancel;

    private InputField _textNotice;

    private int _teamId;

    protected override void InitRef()
    {
        _btnChange = transform.Find<Button>("Main/Button/saveBtn");
        _btnCancel = transform.Find<Button>("Main/Button/cancelBtn");
        _textNotice = transform.Find<InputField>("Main/Input/Text");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnChange.onClick.AddListener(() =>
        {
            string noticeStr = _textNotice.text;
            // Only null or empty text is refused, with an alert that leaves the dialog open.
            if (!string.IsNullOrEmpty(noticeStr))
            {
                Singleton<ShipYardInfo>.Instance.ChangeTeamName(_teamId, noticeStr, ()=>
                {
                    Close();
                });
            }
            else
            {
                Alert.Ok(Lang.Get("舰队名不能为空"));
            }

        });

        _btnCancel.onClick.AddListener(Close);
    }

    public void OnShow(int teamId)
    {
        // Each show starts from an empty name.
        _textNotice.text = "";
        _textNotice.ActivateInputField();
        _teamId = teamId;
    }
}
