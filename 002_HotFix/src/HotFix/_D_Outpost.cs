/*
 * Full-screen outpost dialog with three tabs (fleet, shield, help defence) and an auto-repair
 * switch whose state lives in ActInfo_2108. OnShow stores the planet info, refreshes the switch
 * buttons and selects a tab. Only the fleet tab is given a reference to this dialog in InitRef.
 */
using UnityEngine.UI;

namespace HotFix
{
	public class _D_Outpost : DialogWithTabs
	{
		private _OutpostFleetTab _tab1;

		private _OutpostShieldTab _tab2;
		
		private _OutpostHelpDefenceTab _tab3;

		private TabViewBase[] _tabs;

		private Button[] _tabBtns;

		private Button _btnReSelectFleets;

		private Button _btnEnableAutoAddSoldier;
		private Button _btnDisableAutoAddSoldier;

		public P_WorldUnitInfo PlanetInfo { get; private set; }

		public override bool IsFullScreen()
		{
			return true;
		}

		protected override void InitRef()
		{
			_tab1 = transform.Find("Tab_1").gameObject.AddBehaviour<_OutpostFleetTab>();
			_tab1.Init(this);
			_tab2 = transform.Find("Tab_2").gameObject.AddBehaviour<_OutpostShieldTab>();
			_tab3 = transform.Find("Tab_3").gameObject.AddBehaviour<_OutpostHelpDefenceTab>();
			_tabBtns = new Button[3]
			{
				transform.FindButton("Btn_Tap/Btn_Tab1"),
				transform.FindButton("Btn_Tap/Btn_Tab2"),
				transform.FindButton("Btn_Tap/Btn_Tab3")
			};
			_tabs = new TabViewBase[3] { _tab1, _tab2, _tab3 };
			_btnReSelectFleets = transform.Find<Button>("CloseBtn/BtnReSelectFleet");
			_btnEnableAutoAddSoldier = transform.Find<Button>("AutoRepair/Btn_enable");
			_btnDisableAutoAddSoldier = transform.Find<Button>("AutoRepair/Btn_disenable");
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			// Tabs and buttons are paired by index, so both arrays must keep the same order.
			for (int i = 0; i < _tabs.Length; i++)
			{
				RegisterTab(_tabs[i], _tabBtns[i]);
			}
			_btnReSelectFleets.onClick.AddListener(delegate
			{
				DialogManager.Show<_D_SetPirateFleet>().OnShow2108(delegate
				{
					// Re-running OnShow after fleets are reselected uses the default tab 0, so the
					// dialog returns to the fleet tab.
					OnShow(PlanetInfo);
				});
			});
			_btnEnableAutoAddSoldier.onClick.AddListener(delegate
			{
				SetAutoAddSoldier(true);
			});
			_btnDisableAutoAddSoldier.onClick.AddListener(delegate
			{
				SetAutoAddSoldier(false);
			});
		}

		public void OnShow(P_WorldUnitInfo planetInfo, int tab = 0)
		{
			PlanetInfo = planetInfo;
			UpdateAutoAddSoldier();
			SwitchTab(tab);
		}

		private void SetAutoAddSoldier(bool bOpen)
		{
			// Passes UpdateAutoAddSoldier as the callback, so the buttons are redrawn from
			// BaseInfo when the call reports back rather than right away.
			ActInfo_2108.Instance.SetCopyBaseAutoRepair(bOpen ? 1 : 0, UpdateAutoAddSoldier);
		}
		
		private void UpdateAutoAddSoldier()
		{
			var autoRepair = ActInfo_2108.Instance.BaseInfo.auto_give_soldier;
			_btnEnableAutoAddSoldier.gameObject.SetActive(autoRepair == 0);
			_btnDisableAutoAddSoldier.gameObject.SetActive(autoRepair > 0);
		}
	}
}
