/*
 * A slot card in the reform slot picker. Clicking broadcasts the card's slot id on
 * FissionMatrixReformSlotSelect, and every listening card stores that id and refreshes, so only
 * the card whose id matches shows the selected background. Each refresh also picks filled,
 * empty-unlocked or locked visuals from StationMatrixInfo. The listener added in Awake is removed
 * in OnDestroy. Init should run before Refresh, since the id decides both highlight and state.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StationMatrixSlotCardItem : JDBehaviour
{
    private GameObject _objSelectBack;
    private GameObject _objNormalBack;

    private Button _btnSelect;

    private GameObject _objAdd;
    private GameObject _objMatrix;
    private GameObject _objLock;

    private int _slotId;

    /// <summary>
    /// Last id received from the broadcast; it stays 0 until the first one arrives, so no card is
    /// highlighted unless a slot uses id 0.
    /// </summary>
    private int _selectSlotId;

    public override void Awake()
    {
        _objSelectBack = transform.Find("ImageSelect").gameObject;
        _objNormalBack = transform.Find("ImageNormal").gameObject;

        _btnSelect = transform.GetComponent<Button>();

        _objAdd = transform.Find("AddItem").gameObject;
        _objMatrix = transform.Find("MatrixItem").gameObject;
        _objLock = transform.Find("LockItem").gameObject;

        _btnSelect.onClick.AddListener(OnSelect);

        EventCenter.Instance.FissionMatrixReformSlotSelect.AddListener(OnSlotSelect);
    }

    private void OnSlotSelect(int slotId)
    {
        _selectSlotId = slotId;
        Refresh();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.Instance.FissionMatrixReformSlotSelect.RemoveListener(OnSlotSelect);
    }

    public void Init(int slotId)
    {
        _slotId = slotId;
    }

    public void Refresh()
    {
        // Reset first because the locked branch turns it off.
        _btnSelect.interactable = true;
        var select = _selectSlotId == _slotId;

        _objNormalBack.SetActive(!select);
        _objSelectBack.SetActive(select);

        if (null == Singleton<StationMatrixInfo>.Instance.GetMatrixBySlotId(_slotId))
        {
            _objMatrix.SetActive(false);

            // Unlock is asked per slot here rather than compared against a slot count.
            var unlock = Singleton<StationMatrixInfo>.Instance.IsMatrixSlotUnlock(_slotId);
            if (unlock)
            {
                _objLock.SetActive(false);
                _objAdd.SetActive(true);
            }
            else
            {
                // Locked cards can't be clicked, so a locked slot is never broadcast as selected.
                _btnSelect.interactable = false;
                _objLock.SetActive(true);
                _objAdd.SetActive(false);
            }
        }
        else
        {
            _objMatrix.SetActive(true);
            _objLock.SetActive(false);
            _objAdd.SetActive(false);
        }
    }

    private void OnSelect()
    {
        // The card does not highlight itself directly; it receives its own broadcast in
        // OnSlotSelect like every other card.
        EventCenter.Instance.FissionMatrixReformSlotSelect.Broadcast(_slotId);
    }
}
