/*
 * Runs the full-screen dock building dialog: InitRef attaches three tab behaviours to child nodes,
 * and OnCreate registers them with their tab buttons and wires the exchange and collection-bonus
 * buttons. OnShow records the building position, refreshes the title and exchange button, then
 * opens the requested tab. A static _instance exposes the created dialog, and SetBlockTouch turns
 * a blocking layer on or off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 船坞界面
/// </summary>
public class _D_Dock : BuildingDialog
{
    //tab3
    private Button _btnTab3;
    private _ShipStudyTab _tab3;
    //tab2
    private Button _btnTab2;
    private _ShipCollectTab _tab2;
    //tab1
    private Button _btnTab1;
    private _ShipTrainTab _tab1;

    /// <summary>
    /// Starts at 17 until OnShow replaces it with the position passed by the caller.
    /// </summary>
    private int _curBuildingPos = 17;
    public static _D_Dock _instance;

    private Button _btnExchangeShip;
    private Button _btnCollectAddValue;

    private GameObject _objBlockLayer;


    protected override void InitRef()
    {
        //tab3
        _btnTab3 = transform.Find<Button>("Btn_Tap/Btn_Tab4");
        _tab3 = transform.Find("Tab_04").gameObject.AddBehaviour<_ShipStudyTab>();
        //tab2
        _btnTab2 = transform.Find<Button>("Btn_Tap/Btn_Tab3");
        _tab2 = transform.Find("Tab_03").gameObject.AddBehaviour<_ShipCollectTab>();
        //tab1
        _btnTab1 = transform.Find<Button>("Btn_Tap/Btn_Tab1");
        _tab1 = transform.Find("Tab_01").gameObject.AddBehaviour<_ShipTrainTab>();

        _btnExchangeShip = transform.Find<Button>("CloseBtn/ButtonExchange");
        _btnCollectAddValue = transform.Find<Button>("CloseBtn/ButtonCollectBonus");
        _objBlockLayer = transform.Find("BlockLayer").gameObject;
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        // The static reference is set on creation and is not cleared in the code shown.
        _instance = this;
        // Tabs are registered in the order _tab1, _tab2, _tab3.
        RegisterTab(_tab1, _btnTab1);
        RegisterTab(_tab2, _btnTab2);
        RegisterTab(_tab3, _btnTab3);

        helpType = HelpType.Dock;

        _btnExchangeShip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ExchangeShipExp>().OnShow();
        });

        _btnCollectAddValue.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_ShipCollectionBonus>().OnShow();
        });

        // Subscribing to level-up lets the exchange button appear while the dialog stays open.
        EventCenter.Instance.PlayerLvUp.AddListener(CheckExchangeShipBtnOpen);
    }

    private void CheckExchangeShipBtnOpen()
    {
        // Player level 119 hides the exchange button and 120 shows it.
        bool isOpen = Singleton<PlayerInfo>.Instance.Info.ulevel >= 120;
        _btnExchangeShip.gameObject.SetActive(isOpen);
    }

   
    public override int GetBuildingType()
    {
        return 17;
    }

    
    public override int GetBuildingPos()
    {
        return _curBuildingPos;
    }

    public void OnShow(int buildingPos,int tab)
    {
        _curBuildingPos = buildingPos;
        UpdateBuildingTitleLv();
        CheckExchangeShipBtnOpen();
        // A positive tab opens that tab; zero or a negative value opens tab 0.
        if (tab > 0)
        {
            SwitchTab(tab);
            return;
        }
        SwitchTab(0);
    }

    public void SetBlockTouch(bool isBlock)
    {
        _objBlockLayer.SetActive(isBlock);
    }
}
