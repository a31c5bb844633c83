/*
 * A dialog for editing the message board. OnShow caches the board info and fills the field with
 * the current message. The send button asks for confirmation with a cost note, then calls
 * ChangeMessageBoard and closes from its callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_ChangeBoard : Dialog
{
    private Text _title;

    private Button _btnChange;

    private InputField _notice;

    private Text _txtRah;

    private P_Board _info;

    protected override void InitRef()
    {
        _title = transform.Find<Text>("Title");
        _btnChange = transform.Find<Button>("Button/Btn_send");
        _notice = transform.Find<InputField>("InputField");
        _txtRah = transform.Find<Text>("Text");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {

        _btnChange.onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(_notice.text))
            {
                Alert.Ok(Lang.Get("留言板不能为空"));
                return;
            }

            // Reads the _info cached by OnShow, so OnShow must run before the button is used.
            string note = GetNote(_info.change_times);
            var dialog = Alert.YesNo(note);
            dialog.SetYesCallback(() =>
            {
                // The confirm box closes before the request is sent, and this dialog closes only
                // inside the callback passed to ChangeMessageBoard.
                dialog.Close();
                Uinfo.Instance.Board.ChangeMessageBoard(_notice.text, () =>
                {
                    Close();
                });
            });
        });
    }

    /// <summary>
    /// Maps the change count to a note. A count of 0 offers one free change, then 1, 2 and 3 cost
    /// 100, 500 and 1000 crystals, and any higher count also costs 1000.
    /// </summary>
    private string GetNote(int times)
    {
        switch (times)
        {
            case 0:
                return string.Format(Lang.Get("今日可免费修改{0}次，是否修改"), 1);
            case 1:
                return string.Format(Lang.Get("是否花费{0}氪晶修改留言"), 100);
            case 2:
                return string.Format(Lang.Get("是否花费{0}氪晶修改留言"), 500);
            case 3:
                return string.Format(Lang.Get("是否花费{0}氪晶修改留言"), 1000);
            default:
                return string.Format(Lang.Get("是否花费{0}氪晶修改留言"), 1000);
        }
    }

    public void OnShow()
    {
        _info = Uinfo.Instance.Board.Info;
        _title.text = Lang.Get("留言板");
        _notice.text = Uinfo.Instance.Board.Info.info.message;
        _notice.ActivateInputField();
        _txtRah.text = Lang.Get("血与火的联盟将我们团结一致");
    }
}
