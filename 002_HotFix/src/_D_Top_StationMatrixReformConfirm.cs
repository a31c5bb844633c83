/*
 * Confirm dialog for a station matrix reform that shows the current attribute next to the pending
 * one (Attr and TempAttr). Replace saves the reform with 1 and Reserve saves it with 0, and each
 * closes the dialog only in the save callback. _decided records that a choice was saved, so
 * closing any other way sends the 0 choice instead.
 */
using UnityEngine.UI;
using UnityEngine;

public class _D_Top_StationMatrixReformConfirm : Dialog
{
    private JDText _textAttrOld;
    private JDText _textAttrNew;
    private Button _btnReplace;
    private Button _btnReserve;

    private P_StationMatrix _info;
    /// <summary>
    /// Reset by OnShow and set in each save callback; OnClose checks it so that a chosen reform is
    /// not saved a second time.
    /// </summary>
    private bool _decided;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textAttrOld = transform.Find<JDText>("Main_01/Inf_01/TextProperty", true);
        _textAttrNew = transform.Find<JDText>("Main_01/Inf_02/TextProperty", true);

        _btnReplace = transform.Find<Button>("Main_01/Btn_replace", true);
        _btnReserve = transform.Find<Button>("Main_01/Btn_reserve", true);

    }

    protected override void OnCreate()
    {
        _btnReplace.onClick.AddListener(() =>
        {
            Singleton<StationMatrixInfo>.Instance.SaveMatrixReform(_info, 1, () =>
            {
                _decided = true;
                Close();
            });
        });

        _btnReserve.onClick.AddListener(() =>
        {
            Singleton<StationMatrixInfo>.Instance.SaveMatrixReform(_info, 0, () =>
            {
                _decided = true;
                Close();
            });
        });
    }

    public void OnShow(P_StationMatrix info)
    {
        _decided = false;
        _info = info;
        RefreshAttrStr();
    }

    private void RefreshAttrStr()
    {
        _textAttrOld.text = Singleton<StationMatrixInfo>.Instance.GetSingleMatrixAttrStr(_info.Attr);
        _textAttrNew.text = Singleton<StationMatrixInfo>.Instance.GetSingleMatrixAttrStr(_info.TempAttr);
    }

    protected override void OnClose()
    {
        // Closing without a choice is treated like Reserve. The callback sets _decided before
        // calling Close, so a further OnClose sends nothing more.
        if (!_decided)
            Singleton<StationMatrixInfo>.Instance.SaveMatrixReform(_info, 0, () =>
            {
                _decided = true;
                Close();
            });
    }
}
