/*
 * Lets the player choose up to six pieces of free equipment to dismantle. OnShow loads the current
 * dismantle list into _tempIds and gives that one dictionary to every row, so all rows edit the
 * same selection. Pressing OK writes the selection back into the list obtained in OnCreate, closes
 * the dialog and broadcasts ChooseEquipFinish.
 */
using System.Collections.Generic;
using UnityEngine.UI;


[NeedDialog]
public class _D_EquipChoose : Dialog
{
    private ListView _listView;

    Dictionary<int, P_ShipEquip> _tempIds;

    Button _ok;
    
    List<P_ShipEquip> _resolveList;
    List<P_ShipEquip> _equipList;

    protected override void InitRef()
    {
        _ok = transform.Find<Button>("Main/Main/Btn_ok",true);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _listView = ListView.Create<EquipChooseItem>(transform.Find("Main/Main/ScrollView"));
        // The initial capacity matches the six-item limit the rows enforce.
        _tempIds = new Dictionary<int, P_ShipEquip>(6);
        // Both lists are fetched once here, so later shows reuse these same list objects.
        _resolveList = Uinfo.Instance.ShipEquip.GetResolveList();
        _equipList = Uinfo.Instance.ShipEquip.GetFreeEquipsResolve();

        _ok.onClick.AddListener(() =>
        {
            // The list is written back before the broadcast, so listeners see the new selection.
            AddAndRemove();
            Close();
            EventCenter.Instance.ChooseEquipFinish.Broadcast();
        });
    }

    public void OnShow()
    {
        _listView.Clear();
        _tempIds.Clear();

        for (int i = 0; i < _resolveList.Count; i++)
        {
            // A ue_id that appears twice in the dismantle list would make Dictionary.Add throw
            // here.
            _tempIds.Add(_resolveList[i].ue_id,_resolveList[i]);
        }

        for (int i = 0; i < _equipList.Count; i++)
        {
            _listView.AddItem<EquipChooseItem>().Refresh(_equipList[i],_tempIds);
        }
    }

    void AddAndRemove()
    {
        _resolveList.Clear();
        // The new list order follows the dictionary's enumeration order, not the order of the
        // rows.
        foreach (KeyValuePair<int, P_ShipEquip> keyValuePair in _tempIds)
        {
            _resolveList.Add(keyValuePair.Value);
        }
    }
}
