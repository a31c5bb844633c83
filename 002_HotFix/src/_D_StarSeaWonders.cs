/*
 * Full-screen building dialog with a single tab. OnShow stores the building position, which
 * GetBuildingPos returns and GetBuildingType resolves through config, then switches to the first
 * tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_StarSeaWonders : BuildingDialog
{
	Button _btnTab1;           

	_RemainsPool _tab1;

	int _buildingPos = 3051;

	protected override void InitRef()
	{
		_btnTab1 = Find<Button>("Btn_Tab/Btn_Tab1");

		_tab1 = Find("Tab_1").gameObject.AddBehaviour<_RemainsPool>();
	}

	public override bool IsFullScreen()
	{
		return true;
	}

	protected override void OnCreate()
	{
		base.OnCreate();

		RegisterTab(_tab1, _btnTab1);

		helpType = HelpType.StarSea;
	}

	public override int GetBuildingType()
	{
		return Cfg.Building.GetBuildingTypeByPos(_buildingPos);
	}

	public override int GetBuildingPos()
	{
		return _buildingPos;
	}

	public void OnShow(int pos)
	{
		// The position is stored before SwitchTab, so anything that reads GetBuildingPos or
		// GetBuildingType during the switch gets the new value.
		_buildingPos = pos;
		SwitchTab(0);
	}
}
