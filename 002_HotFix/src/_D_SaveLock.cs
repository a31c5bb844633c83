/*
 * Dialog showing whether a save lock is set. It shows a set button when no lock exists and a
 * change button once one does. Each button closes this dialog and opens the matching passport
 * dialog. OnShow rereads SaveLockInfo and also runs on every SaveLockChange event, so the view
 * follows changes made elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_SaveLock : Dialog
{
    private P_SaveLockInfo _info;

    private Button _set;
    private Button _change;
    private GameObject _setted;
    private GameObject _notset;

    protected override void InitRef()
    {
        _set = Find<Button>("Main_01/Btn_set");
        _change = Find<Button>("Main_01/Btn_change");

        _setted = Find("Main_01/Main/Text/Text_setted").gameObject;
        _notset = Find("Main_01/Main/Text/Text_notset").gameObject;
    }

    protected override void OnCreate()
    {
        _set.onClick.AddListener(() =>
        {
            Close();
            DialogManager.Show<_D_SaveLockSetPassPort>().OnShow();
        });

        _change.onClick.AddListener(() =>
        {
            Close();
            DialogManager.Show<_D_SaveLockChangePassPort>().OnShow();
        });

        EventCenter.Instance.SaveLockChange.AddListener(OnShow);
    }

    public void OnShow()
    {
        _info = Singleton<SaveLockInfo>.Instance.Info;
        // Exactly one button and one status text are active in either branch.
        if (_info.IsSetted())
        {
            _set.gameObject.SetActive(false);
            _change.gameObject.SetActive(true);
            _setted.SetActive(true);
            _notset.SetActive(false);
        }
        else
        {
            _set.gameObject.SetActive(true);
            _change.gameObject.SetActive(false);
            _setted.SetActive(false);
            _notset.SetActive(true);
        }

    }

    public override bool IsFullScreen()
    {
        return false;
    }
}
