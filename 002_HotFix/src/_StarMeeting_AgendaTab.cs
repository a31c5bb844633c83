/*
 * Agenda tab of the star meeting dialog: lists visible departments and shows the counts of two
 * agenda cost items. It listens to department updates, new rounds and player item changes. Each
 * handler does nothing unless the star meeting dialog is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StarMeeting_AgendaTab : TabViewBase
{
	private ListView _listViewDepartment;
	private UnityEngine.UI.JDText _textNormalCost;
	private UnityEngine.UI.JDText _textSpecialCost;
	private Button _btnBuyCost;

	public override void OnCreate()
    {
        base.OnCreate();
        _textNormalCost = transform.Find<UnityEngine.UI.JDText>("Text/Image/TextNormalCost");
        _textSpecialCost = transform.Find<UnityEngine.UI.JDText>("Text/Image/TextSpecialCost");
        _btnBuyCost = transform.Find<Button>("Text/Image/BtnBuyCost");
        _listViewDepartment = ListView.Create<_DepartmentEntry>(transform.Find("Scroll View"));
        _btnBuyCost.onClick.AddListener(() => { DialogManager.Show<_D_Top_BuyAgendaCost>().OnShow(); });
        EventCenter.Instance.DepartmentUpdate.AddListener(OnShow);
        EventCenter.Instance.DepartmentNewRoundStart.AddListener(dptId => { OnShow(); });
        EventCenter.Instance.UpdatePlayerItem.AddListener(UpdateCost);
    }
    
    public override void OnShow()
	{
		if (!DialogManager.IsDialogShown<_D_StarMeeting>())
			return;

		UpdateCost();
		// Rebuilds the whole list on each show. Departments with visible 0 or below are skipped.
		_listViewDepartment.Clear();
		var dics = Singleton<DepartmentInfo>.Instance.DeptList;
		for (int i = 0; i < dics.Count; i++)
		{
			if (dics[i].visible > 0)
				_listViewDepartment.AddItem<_DepartmentEntry>().Refresh(dics[i]);
		}

		// Records in DepartmentInfo that the agenda tab has been entered.
		Singleton<DepartmentInfo>.Instance.EnterAgendaTab = true;
	}

	private void UpdateCost()
	{
		if (!DialogManager.IsDialogShown<_D_StarMeeting>())
			return;
		_textNormalCost.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(ItemId.DepartmentPass));
		_textSpecialCost.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(ItemId.DepartmentBadge));
	}
}
