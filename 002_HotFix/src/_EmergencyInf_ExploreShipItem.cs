/*
 * Draws one ship slot of the exploration page and opens the ship picker when its button is
 * clicked. Refresh stores the slot index, candidate ships and the select and unload callbacks,
 * which OpenSelectShipPage passes on unchanged, so Refresh must run before the button is used.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class _EmergencyInf_ExploreShipItem : JDBehaviour
{
    /// <summary>
    /// Name colours by quality, using entry qua-1; SetShipQua caps qua at 9 to stay within the nine
    /// entries, so qua 12 uses the last one.
    /// </summary>
    private static Color[] cols2 = new Color[]
    {
        new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),//1白
        new Color(0 / 255f, 200f / 255f, 255 / 255f, 255 / 255f),//2蓝
        new Color(0 / 255f, 255 / 255f, 0 / 255f, 255 / 255f),
        new Color(255f / 255f, 200f / 255f, 0 / 255f, 1f),
        new Color(255f / 255f, 50f / 255f, 50f / 255f, 1f),
        new Color(200f / 255f, 50f / 255f, 255f / 255f, 1f),
        new Color(0, 1, 1,1),
        new Color(1, 0.6f, 0, 1),
        new Color(0, 0.4f, 1, 1)
    };


    private Text         _txtName;
    private Image        _iconShip;
    private Image        _imgShipType;
    private Image        _imgBg;
    private GameObject   _ship;
    private Button       _selectShipButton;

    private int _currentShipId;
    private int _currentIndex;
    private List<P_ShipInfo> _allShips;
    
    private System.Action<int,int> _selectCallback;

    private System.Action<int,int> _unloadCallback;


    public override void Awake()
    {
        base.Awake();
        _ship            = transform.Find<GameObject>("Ship");
        _txtName = transform.Find<Text>("Ship/_txtName");
        _iconShip        = transform.Find<Image>("Ship/_iconShip");
        _imgBg = transform.Find<Image>("Ship/_imgBg");
        _imgShipType = transform.Find<Image>("Ship/ImageIcon");
        _selectShipButton = transform.Find<Button>("Image");

        _selectShipButton.onClick.AddListener(OpenSelectShipPage);
    }


    /// <summary>
    /// start is the task status, and the picker button works only at 0. A ship id the shipyard does
    /// not know hides the ship view and records 0 as the current id, which the picker then
    /// receives.
    /// </summary>
    public void Refresh(int shipId, int index, int start, List<P_ShipInfo> allShips,System.Action<int,int> selectCallback = null,System.Action<int,int> unloadCallback=null)
    {
        var ship = Singleton<ShipYardInfo>.Instance.FindShip(shipId);

        _currentIndex         = index;
        _selectShipButton.interactable = start==0;

        if (ship == null)
        {
            _ship.SetActive(false);
            _currentShipId = 0;
        }
        else
        {
            _currentShipId = shipId;
            _txtName.text = Lang.Get("Lv.") + ship.ship_lv + " " + Cfg.Ship.GetShipName(shipId);
            _iconShip.sprite = Cfg.Ship.GetShipIcon(shipId);
            _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(shipId));
            SetShipQua(ship.qua);
            _ship.SetActive(true);
        }


        _selectCallback = selectCallback;
        _unloadCallback = unloadCallback;
        _allShips       = allShips;

    }


    private void SetShipQua(int qua)
    {
        qua = Mathf.Min(9, qua);
        _imgBg.color = _ColorConfig.GetLightQuaColorHSV(qua);
        _txtName.color = cols2[qua - 1];
    }

    


    private void OpenSelectShipPage()
    {

        DialogManager.Show<_D_ExploreShipSelectShipPage>().OnShow(_currentShipId, _currentIndex, _allShips, _selectCallback, _unloadCallback);


    }


}
