/*
 * Shows a comparison between the matrix currently in a slot (left card, under "01") and a
 * candidate matrix (right card, under "02"). Show stores the slot id, looks up the slot's current
 * matrix through StationMatrixInfo, keeps the candidate, then fills both cards and their time
 * labels. Close hides the panel along with a close button that sits on the parent. The right
 * card's buttons either open the reform dialog for the candidate or ask StationMatrixInfo to equip
 * it into the stored slot. A per-second timer tick keeps the time labels counting down while the
 * _D_StationMatrix dialog is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StationMatrixDetail : JDBehaviour
{
    //需要分别隐藏左侧信息
    private GameObject _objOldMatrix;
    private GameObject _objNewMatrix;

    private JDText _textOldAttri;
    private JDText _textNewAttri;

    private GameObject _objOldCorner;
    private GameObject _objNewCorner;

    private Image _iconOldQua;
    private Image _iconNewQua;

    private JDText _textOldTime;
    private JDText _textNewTime;

    private Button _btnReform;
    private Button _btnEquip;

    private Button _btnClose;

    /// <summary>
    /// Set by Show and read by the equip button, so Show must run before that button is clicked.
    /// </summary>
    private int _slotId;
    /// <summary>
    /// Null when the slot holds nothing; RefreshOldCard and RefreshLeftTime both branch on that.
    /// </summary>
    private P_StationMatrix _oldInfo;
    private P_StationMatrix _newInfo;

    public override void Awake()
    {
        _objOldMatrix = transform.Find("01").gameObject;
        _objNewMatrix = transform.Find("02").gameObject;

        _textOldAttri = transform.Find<JDText>("01/Scroll View/Viewport/TextProperty");
        _textNewAttri = transform.Find<JDText>("02/Scroll View/Viewport/TextProperty");

        _objOldCorner = transform.Find<Image>("01/Corner").gameObject;
        _objNewCorner = transform.Find<Image>("02/Corner").gameObject;

        _btnReform = transform.Find<Button>("02/Btns/Btn_reform");
        _btnEquip = transform.Find<Button>("02/Btns/Btn_equip");

        // The close button is found under the parent, not under this panel, so Show and Close
        // switch it on and off separately from gameObject.
        _btnClose = transform.parent.Find<Button>("Btn_closeDetail");

        _iconOldQua = transform.Find<Image>("01/Icon/Img_qua");
        _iconNewQua = transform.Find<Image>("02/Icon/Img_qua");

        _textOldTime = transform.Find<JDText>("01/Text_time");
        _textNewTime = transform.Find<JDText>("02/Text_time");

        _btnReform.onClick.AddListener(() =>
        {
            // The reform dialog takes the candidate, and this panel is closed right after opening
            // it.
            DialogManager.Show<_D_StationMatrixReform>().OnShow(_newInfo);
            Close();
        });

        _btnEquip.onClick.AddListener(() =>
        {
            // Close is handed over as the completion callback rather than being called here.
            Singleton<StationMatrixInfo>.Instance.PutOnStationMatrix(_newInfo, _slotId, Close);
        });

        _btnClose.onClick.AddListener(Close);

        // Runs every second; RefreshLeftTime itself returns early unless the matrix dialog is
        // shown.
        TimeManager.Instance.TimePassSecond += (ts) =>
        {
            RefreshLeftTime();
        };
    }

    public void Show(int slotId, P_StationMatrix info)
    {
        _btnClose.gameObject.SetActive(true);
        gameObject.SetActive(true);

        _slotId = slotId;
        // The current matrix is looked up again on every Show, so the left card reflects the
        // slot's state at that moment.
        _oldInfo = Singleton<StationMatrixInfo>.Instance.GetMatrixBySlotId(_slotId);

        _newInfo = info;

        Refresh();
        // Filling the time labels here means they show a value at once instead of after the next
        // tick.
        RefreshLeftTime();
    }

    public void Close()
    {
        _btnClose.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void Refresh()
    {
        RefreshOldCard();
        RefreshNewCard();
    }

    private void RefreshOldCard()
    {
        // An empty slot hides the whole left card instead of filling it with blanks.
        if(_oldInfo == null)
        {
            _objOldMatrix.SetActive(false);
            return;
        }

        _objOldMatrix.SetActive(true);

        _textOldAttri.text = GetAttrStr(_oldInfo);
        // Both cards pass the same fixed argument 5, so the quality colour does not depend on the
        // matrix shown.
        _iconOldQua.color = _ColorConfig.GetQuaColorHSV(5);
    }

    private void RefreshNewCard()
    {
        // _newInfo is used without a null check, so Show needs a non-null candidate.
        _textNewAttri.text = GetAttrStr(_newInfo);

        _objNewCorner.SetActive(_newInfo.isNew);
        _iconNewQua.color = _ColorConfig.GetQuaColorHSV(5);
    }

    private string GetAttrStr(P_StationMatrix matrix)
    {
        return Singleton<StationMatrixInfo>.Instance.GetSingleMatrixAttrStr(matrix.Attr);
    }

    private void RefreshLeftTime()
    {
        if (!DialogManager.IsDialogShown<_D_StationMatrix>())
        {
            return;
        }

        if (_oldInfo != null)
        {
            if (_oldInfo.IsPermanent())
            {
                _textOldTime.text = string.Empty;
            }
            else
            {
                // Remaining time is the matrix timestamp minus server time; for ts 1000 and server
                // time 940, 60 is passed to TimeFormat. Permanent matrices get an empty label
                // instead.
                _textOldTime.text = Lang.Get("衰变: {0}", GLobal.TimeFormat(_oldInfo.ts - TimeManager.ServerTimestamp));
            }
        }

        if (_newInfo != null)
        {
            if (_newInfo.IsPermanent())
            {
                _textNewTime.text = string.Empty;
            }
            else
            {
                _textNewTime.text = Lang.Get("衰变: {0}", GLobal.TimeFormat(_newInfo.ts - TimeManager.ServerTimestamp));
            }
        }
    }
}
