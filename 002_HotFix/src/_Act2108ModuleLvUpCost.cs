/*
 * Shows one upgrade-cost slot: when Refresh gets a module, the card built from the Busy child is
 * shown, and when it gets null, the Free placeholder is shown instead. Awake must run before
 * Refresh because it finds both children.
 */
using UnityEngine;

internal class _Act2108ModuleLvUpCost : JDBehaviour
{
    private _Act2108SelectEquipListItem _busy;
    private GameObject _free;

    public override void Awake()
    {
        _busy = new _Act2108SelectEquipListItem();
        _busy.gameObject = transform.Find("Busy").gameObject;
        _busy.OnCreate();
        _free = transform.Find<GameObject>("Free");
    }

    public void Refresh(P_2108ModuleInfo info)
    {
        if (info == null)
        {
            _busy.gameObject.SetActive(false);
            _free.SetActive(true);
            return;
        }

        _busy.gameObject.SetActive(true);
        _free.SetActive(false);
        _busy.Refresh(info, null, null);
    }

    public void RefreshBlank()
    {
        Refresh(null);
    }
}
