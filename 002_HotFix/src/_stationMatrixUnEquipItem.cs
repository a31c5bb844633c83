/*
 * A list item for an unequipped matrix. Clicking clears its new flag and broadcasts its id on
 * UnEquipFissionMatrixSelect; every listening item stores that id and re-renders, showing the
 * select marker only where it matches its own matrix id. The event carries a matrix id even though
 * the handler calls it slotId.
 */
using UnityEngine;

using UnityEngine.UI;

public class _stationMatrixUnEquipItem : ListItem
{
    private Button _btnSelect;

    private GameObject _objNewConer;
    private GameObject _objSelect;

    private Image _iconQua;

    private P_StationMatrix _info;

    private int _selectSlotId;

    public override void OnCreate()
    {
        _btnSelect = transform.GetComponent<Button>();

        _objNewConer = transform.Find("New").gameObject;
        _objSelect = transform.Find("Select").gameObject;

        _iconQua = transform.Find<Image>("ImageQua");

        _btnSelect.onClick.AddListener(OnSelect);

        // The handler re-renders from the stored _info, so Refresh must have run before the first
        // broadcast.
        EventCenter.Instance.UnEquipFissionMatrixSelect.AddListener((slotId) =>
        {
            _selectSlotId = slotId;
            Refresh(_info);
        });
    }

    public void Refresh(P_StationMatrix info)
    {
        _info = info;
        _iconQua.color = _ColorConfig.GetQuaColorHSV(5);

        _objSelect.SetActive(_selectSlotId == _info.id);
        _objNewConer.SetActive(_info.isNew);
    }

    private void OnSelect()
    {
        // Cleared before broadcasting so the re-render set off by the broadcast already hides the
        // new corner.
        _info.isNew = false;
        EventCenter.Instance.UnEquipFissionMatrixSelect.Broadcast(_info.id);
    }
}
