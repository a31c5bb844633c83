/*
 * A three-tab radar shop. Each tab view is added as a behaviour on Tab_01 to Tab_03 and registered
 * with the button in the same position. The overrides below hand back the prebuilt view for an
 * index and restyle its button when it is shown or closed. The header shows the bag count of item
 * 50001, refreshed on opening and on every BuyRadar event, and closing the shop shows the _D_Radar
 * dialog.
 */
using UnityEngine;

public class _D_RadarShop:DialogWithTabs
{
	#region 

	private UnityEngine.UI.Text _txtBodao;

	public _ShopRadarTab _ShopRadarTab;
	public _ShopWavTab _ShopWavTab;
	public _ShopTechTab _ShopTechTab;

	private UnityEngine.UI.Button[] _tabBtns;
	private TabViewBase[] _tabs;

	#endregion
	public override DialogDestroyPattern DestroyPattern
	{
		get
		{
			return DialogDestroyPattern.Delay;
		}
	}

	protected override void InitRef()
	{
		_ShopRadarTab = transform.Find ("Tab_01").AddBehaviour<_ShopRadarTab> ();
		_ShopWavTab = transform.Find ("Tab_02").AddBehaviour<_ShopWavTab> ();
		_ShopTechTab = transform.Find ("Tab_03").AddBehaviour<_ShopTechTab> ();
		_tabBtns = new UnityEngine.UI.Button[]{
			transform.Find<UnityEngine.UI.Button>("Btn_Tap/Btn_Tab1", true),
			transform.Find<UnityEngine.UI.Button>("Btn_Tap/Btn_Tab2", true),
			transform.Find<UnityEngine.UI.Button>("Btn_Tap/Btn_Tab3", true),
		};
		_txtBodao = transform.Find<UnityEngine.UI.Text>("Title/Button/TextTx", true);


	}

	public override bool IsFullScreen()
	{
		return true;
	}



	protected override void OnCreate()
	{
		base.OnCreate ();
		base.helpType = HelpType.Radar;
		RegisterTab(_ShopRadarTab, _tabBtns[0]);
		RegisterTab(_ShopWavTab, _tabBtns[1]);
		RegisterTab(_ShopTechTab, _tabBtns[2]);
		// _tabs follows the button order, so CreateTabView and the button styling use the same
		// index.
		_tabs = new TabViewBase[] {
			_ShopRadarTab,
			_ShopWavTab,
			_ShopTechTab,
		};

		AddEvent(EventCenter.Instance.BuyRadar, ShowBodao);
	}

	public void ShowBodao()
	{
		_txtBodao.text = GLobal.NumFormat(Uinfo.Instance.Bag.GetItemCount(50001));
	}



	public void OnShow(int tabIndex = -1)
	{
		ShowBodao();
		// Any index of zero or below, including the default -1, opens the first tab.
		if (tabIndex <= 0)
		{
			SwitchTab(0);
		}
		else
		{
			SwitchTab(tabIndex);
		}
	}

	public override ITabView CreateTabView(int tabIndex)
	{
		return 
			_tabs[tabIndex];
	}

	public override void ShowTabView(ITabView tabView)
	{
		int index = tabView.TabIndex;
		// A shown tab's button gets the btn_12 sprite and white text, while CloseTabView sets
		// btn_13 and the unselected text colour.
		_tabBtns[index].image.sprite = JDResources.Load<Sprite>(("Button/btn_12"));
		_tabBtns [index].GetComponentInChildren<UnityEngine.UI.Text> ().color = UnityEngine.Color.white;

		(tabView as TabViewBase).transform.gameObject.SetActive(true);
	}

	public override void CloseTabView(ITabView tabView)
	{
		int index = tabView.TabIndex;
		_tabBtns[index].image.sprite = JDResources.Load<Sprite>(("Button/btn_13"));
		_tabBtns [index].GetComponentInChildren<UnityEngine.UI.Text> ().color = new Color (126f / 255, 229f / 255, 1);

		(tabView as TabViewBase).transform.gameObject.SetActive(false);
	}

	protected override void OnClose()
	{
		DialogManager.Show<_D_Radar>().OnShow(true, true);
	}

}
