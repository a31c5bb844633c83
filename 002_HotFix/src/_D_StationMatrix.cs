/*
 * Full-screen dialog showing the station matrices in three numbered slots, the details of the
 * selected slot, and a list of unequipped matrices. OnShow stores the slot id and broadcasts the
 * slot-select event, and the dialog's own handler for that event refreshes the info panel.
 * Attribute changes refresh every part of the dialog, and a per-second timer redraws the remaining
 * time. The unload and reform buttons both act on whichever matrix is in _selectSlotId when they
 * are clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class _D_StationMatrix : Dialog {

	private JDText _textAttr;
	private JDText _textTime;
	private Button _btnUnLoad;
	private Button _btnReform;
	private Image _iconQua;
    private GameObject _objSlotInfo;
    private GameObject _objSlotFree;
    private List<_StationMatrixSlotCardItem> _slotList;
    private ListView _listviewUnEquipMatrix;
    private _StationMatrixDetail _detail;

	/// <summary>
	/// Slot number shared by the info panel, both buttons and the detail view. It matches the ids 1
	/// to 3 given to the slot cards in InitRef, and is set by OnShow and by the slot-select event.
	/// </summary>
	private int _selectSlotId;

    public override bool IsFullScreen()
	{
		return true;
	}
    
    protected override void InitRef()
	{
		_textAttr    = transform.Find<JDText>("Inf/Info/TextProperty");
		_textTime    = transform.Find<JDText>("Inf/Info/Text_time");
		_btnUnLoad   = transform.Find<Button>("Inf/Info/Btns/ButtonUnload");
		_btnReform	 = transform.Find<Button>("Inf/Info/Btns/ButtonReform");
		_iconQua     = transform.Find<Image>("Inf/Info/Icon/ImageQua");
		_objSlotInfo = transform.Find("Inf/Info").gameObject;
		_objSlotFree = transform.Find("Inf/Text_note").gameObject;
        
        // The detail panel is attached and closed straight away; it opens only when an unequipped
        // matrix is selected.
        _detail = transform.Find("MatrixDetail").gameObject.AddBehaviour<_StationMatrixDetail>();
        _detail.Close();

        _listviewUnEquipMatrix = ListView.Create<_stationMatrixUnEquipItem>(transform.Find("Bag/Scroll View"));

        _slotList = new List<_StationMatrixSlotCardItem>();
        _slotList.Add(transform.Find("Menu/Scroll View/Viewport/Content/Slot1").gameObject.AddBehaviour<_StationMatrixSlotCardItem>());
        _slotList.Add(transform.Find("Menu/Scroll View/Viewport/Content/Slot2").gameObject.AddBehaviour<_StationMatrixSlotCardItem>());
        _slotList.Add(transform.Find("Menu/Scroll View/Viewport/Content/Slot3").gameObject.AddBehaviour<_StationMatrixSlotCardItem>());

        // Cards are numbered from 1, so Slot1 gets id 1; these are the ids that _selectSlotId is
        // compared against.
        for (int i = 0; i < _slotList.Count; i++) {
            _slotList[i].Init(i+1);
        }
	}

	protected override void OnCreate()
	{
        InitButtons();
        InitEvents();
	}

    void InitButtons() {
        // The matrix is looked up at click time, so the click acts on whatever slot is selected
        // then.
        _btnUnLoad.onClick.AddListener(() => {
            P_StationMatrix info = Singleton<StationMatrixInfo>.Instance.GetMatrixBySlotId(_selectSlotId);
            Singleton<StationMatrixInfo>.Instance.TakeOffStationMatrix(info);
        });

        _btnReform.onClick.AddListener(() => {
            DialogManager.Show<_D_StationMatrixReform>().OnShow(Singleton<StationMatrixInfo>.Instance.GetMatrixBySlotId(_selectSlotId));
        });
    }

    void InitEvents() {
        AddEvent(EventCenter.Instance.FissionMatrixReformSlotSelect, slot => {
            _selectSlotId = slot;
            RefreshCurrentMatrixInfo();
        });

        EventCenter.Instance.FissionMatrixAttrChange.AddListener(() => {
            RefreshCurrentMatrixInfo();
            RefreshSlotList();
            RefreshUnEquipMatrixList();
            RefreshLeftTime();
        });

        EventCenter.Instance.FissionMatrixUpdate.AddListener(RefreshUnEquipMatrixList);

        EventCenter.Instance.UnEquipFissionMatrixSelect.AddListener(id => {
            _detail.Show(_selectSlotId, Singleton<StationMatrixInfo>.Instance.GetMatrixById(id));
        });

        // Redraws the countdown every second; RefreshLeftTime returns at once while the dialog is
        // hidden.
        TimeManager.Instance.TimePassSecond += ts => {
            RefreshLeftTime();
        };
    }

    public void OnShow(int slotId) {
        _selectSlotId = slotId;
        // The broadcast reaches the handler registered in InitEvents, which sets the slot again
        // and refreshes the info panel for it.
        EventCenter.Instance.FissionMatrixReformSlotSelect.Broadcast(_selectSlotId);
        RefreshSlotList();
        RefreshUnEquipMatrixList();
        RefreshLeftTime();
    }

    void RefreshSlotList() {
        for (int i = 0; i < _slotList.Count; i++) {
            _slotList[i].Refresh();
        }
    }

    void RefreshUnEquipMatrixList() {
        // Rebuilds the whole list from current data each time, so the item order follows
        // GetUnEquipMatrixList.
        _listviewUnEquipMatrix.Clear();

        var list = Singleton<StationMatrixInfo>.Instance.GetUnEquipMatrixList();
        for (int i = 0; i < list.Count; i++) {
            var matrix = list[i];
            _listviewUnEquipMatrix.AddItem<_stationMatrixUnEquipItem>().Refresh(matrix);
        }
    }

    private void RefreshCurrentMatrixInfo() {
        var info = Singleton<StationMatrixInfo>.Instance.GetMatrixBySlotId(_selectSlotId);
        // There are three states. An empty unlocked slot shows the free-slot note, a locked slot
        // hides both panels, and an occupied slot shows the info panel.
        if (info == null) {
            if (Singleton<StationMatrixInfo>.Instance.IsMatrixSlotUnlock(_selectSlotId)) {
                _objSlotInfo.SetActive(false);
                _objSlotFree.SetActive(true);
            } else {
                _objSlotInfo.SetActive(false);
                _objSlotFree.SetActive(false);
            }
        } else {
            _objSlotInfo.SetActive(true);
            _objSlotFree.SetActive(false);
        
            _iconQua.color = _ColorConfig.GetQuaColorHSV(5);
            
            RefreshAttrStr(info);
        }
	}

	private void RefreshAttrStr(P_StationMatrix info)
	{
        _textAttr.text = Singleton<StationMatrixInfo>.Instance.GetSingleMatrixAttrStr(info.Attr);
	}

    void RefreshLeftTime() {
        if (!IsShowing) {
            return;
        }

        var info = Singleton<StationMatrixInfo>.Instance.GetMatrixBySlotId(_selectSlotId);
        // With no matrix in the slot, the time text is left as it was.
        if (info != null) {
            if (info.IsPermanent()) {
                _textTime.text = string.Empty;
            } else {
                // Remaining time is the matrix's ts minus the server time. For example, ts 1000 at
                // server time 940 formats 60.
                _textTime.text = Lang.Get("衰变: {0}", GLobal.TimeFormat(info.ts - TimeManager.ServerTimestamp));
            }
        }
    }
}
