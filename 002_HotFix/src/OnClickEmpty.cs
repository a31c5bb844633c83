/*
 * Controls the popup shown when an empty map tile is clicked. InitUI must run first: it finds the
 * coordinate text and three buttons, and wires each one to read the stored _planetId. Three entry
 * points set that id and choose which buttons appear. NormalClick shows warp and, if allowed, a
 * wormhole button. StellarActAreaClick shows only the beacon button when a point was given.
 * ObsoleteActAreaClick shows warp alone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OnClickEmpty 
{
    public GameObject gameObject { get; private set; }
    public Transform transform { get; private set; }

    private System.Action<int> callback;

    /// <summary>
    /// 资源点/虚空矿 地块id
    /// </summary>
    private int _planetId;

    private Text _txtPos;
    private Button _btnBaseWarp;
    private RectTransform _btnBaseWarpRectTrans;
    private Button _btnPutBuilding;   //资源点 建造信标 按钮
    private Button _btnWormHole;      //虫洞的 建造按钮

    private ObjectGroup UI;

    /// <summary>
    /// 当前点击虚空的发光点
    /// </summary>
    private P_WorldUnitInfo _stellarPoint;

    public void InitUI(ObjectGroup ui)
    {
        UI = ui;
        gameObject = UI.gameObject;
        transform = gameObject.transform;

        _txtPos = UI.Get<Text>("Text_Pos");
        _btnBaseWarp = UI.Get<Button>("Button");
        _btnBaseWarpRectTrans = _btnBaseWarp.GetComponent<RectTransform>();
        _btnPutBuilding = transform.FindButton("Btn_putB");
        _btnWormHole = transform.FindButton("Btn_WormHole");

        _btnBaseWarp.onClick.AddListener(() =>
        {
            var areaIndex = WorldPositionCul.GetAreaIndex(_planetId);
            // Tiles in the configured activity area use the activity warp; all others use the
            // normal warp.
            if(areaIndex == Cfg.Activity2108.WorldPos)
            {
                WorldUtils.Inst.BaseWarpIn2108(_planetId);
            }
            else
                WorldUtils.Inst.BaseWarp(_planetId);
        });

        _btnPutBuilding.onClick.AddListener(() =>
        {
            // NormalClick resets _stellarPoint to null, so in that mode this click does nothing.
            if (_stellarPoint == null)
                return;

            DialogManager.Show<_D_StellarPutBuilding>()
                .OnShow(_planetId, _stellarPoint);
        });

        _btnWormHole.onClick.AddListener(() =>
        {
            Singleton<WormHoleInfo>.Instance.CreateOneWormHole(WorldPositionCul.GetAreaIndex(_planetId));
        });
    }

    public void NormalClick(int planetId)
    {

        gameObject.SetActive(true);
        _planetId = planetId;
        _stellarPoint = null;

        _btnBaseWarp.gameObject.SetActive(true);
        _btnPutBuilding.gameObject.SetActive(false);

        _txtPos.text = string.Format("<color=#99FFFFFF>{0}</color>{1}", Lang.Get("坐标:"), WorldPositionCul.PlanetId_to_WorldPos_String(planetId));

        bool isShowWorormHoleBtn = Singleton<WormHoleInfo>.Instance.CheckCanCreateWormHole(planetId);
        _btnWormHole.gameObject.SetActive(isShowWorormHoleBtn);
        // When the wormhole button shows, warp shifts 76 left to make room: x is -76 instead of 0,
        // and y is always -161.
        int addValue = isShowWorormHoleBtn ? -76 : 0;
        _btnBaseWarpRectTrans.anchoredPosition = new Vector2(addValue, -161);
    }

    public void StellarActAreaClick(int planetId, P_WorldUnitInfo stellarPoint)
    {
        gameObject.SetActive(true);

        _planetId = planetId;
        _stellarPoint = stellarPoint;

        _btnBaseWarp.gameObject.SetActive(false);
        _btnWormHole.gameObject.SetActive(false);
        _btnPutBuilding.gameObject.SetActive(_stellarPoint != null);

        _txtPos.text = string.Format("<color=#99FFFFFF>{0}</color>{1}", Lang.Get("坐标:"), WorldPositionCul.PlanetId_to_WorldPos_String(planetId));
    }

    /// <summary>
    /// _stellarPoint and the warp button position are kept from the previous click; the beacon and
    /// wormhole buttons stay hidden.
    /// </summary>
    public void ObsoleteActAreaClick(int planetId)
    {
        gameObject.SetActive(true);

        _planetId = planetId;

        _btnBaseWarp.gameObject.SetActive(true);
        _btnWormHole.gameObject.SetActive(false);
        _btnPutBuilding.gameObject.SetActive(false);

        _txtPos.text = string.Format("<color=#99FFFFFF>{0}</color>{1}", Lang.Get("坐标:"), WorldPositionCul.PlanetId_to_WorldPos_String(planetId));
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }
}
