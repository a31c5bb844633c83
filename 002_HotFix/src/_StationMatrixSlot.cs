/*
 * Draws one station-matrix slot button in one of three states: filled (matrix icon), unlocked but
 * empty (add icon), or locked (lock text naming the required level). Init sets the slot id, and
 * Refresh reads the slot's matrix and unlock count from StationMatrixInfo. A click opens
 * _D_StationMatrix for this slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StationMatrixSlot : JDBehaviour
{
    private Image _iconMatrix;
    private GameObject _objAdd;
    private JDText _textLock;

    private Button _btn;
    private Button _btnTip;

    private int _slotId;
    private P_StationMatrix _info;

    public override void Awake()
    {
        _iconMatrix = transform.Find<Image>("IconMatrix");
        _objAdd = transform.Find<Image>("IconAdd").gameObject;
        _textLock = transform.Find<JDText>("TextLock");

        _btn = transform.GetComponent<Button>();
        _btn.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StationMatrix>().OnShow(_slotId);
        });
    }

    public void Init(int slotId)
    {
        _slotId = slotId;
    }

    public void Refresh()
    {
        // Reset on every refresh because the locked branch disables it; without this, a slot
        // unlocked later would stay unclickable.
        _btn.interactable = true;
        _info = Singleton<StationMatrixInfo>.Instance.GetMatrixBySlotId(_slotId);
        
        if(_info == null)
        {
            int unlockCount = Singleton<StationMatrixInfo>.Instance.GetUnlockMatrixSlotCount();
            // Slot ids are compared with the unlocked count, so with 3 unlocked, slot 3 shows the
            // add icon and slots 4 and up are locked.
            if(_slotId > unlockCount)
            {
                _btn.interactable = false;
                _iconMatrix.gameObject.SetActive(false);
                _objAdd.SetActive(false);

                _textLock.gameObject.SetActive(true);
                // The required level comes from the FissionShop config for this slot id.
                _textLock.text = Lang.Get("空间站{0}星\n槽位解锁", Cfg.FissionShop.GetSlotUnlockShopLv(_slotId));
            }
            else
            {
                _iconMatrix.gameObject.SetActive(false);
                _objAdd.SetActive(true);
                _textLock.gameObject.SetActive(false);
            }
        }
        else
        {
            _iconMatrix.gameObject.SetActive(true);
            _objAdd.SetActive(false);
            _textLock.gameObject.SetActive(false);
        }
    }
}
