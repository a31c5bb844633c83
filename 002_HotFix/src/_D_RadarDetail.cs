/*
 * Shows a radar's details for equipping, either alone or side by side with the radar already on
 * the ship. OnShow picks which of the equipped and candidate panels to show. The candidate panel's
 * equip button calls back into EquipRadar, which may ask for confirmation before placing the radar
 * on the ship. Both shown radars lose their new flag when a show starts and when the dialog
 * closes. OnDestroy clears both panels so their event listeners are removed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于我的装备和雷达商城详情，不可以强化。
/// </summary>
public class _D_RadarDetail : Dialog
{
    P_RadarInfo _infoEquiped;
    P_RadarInfo _infoCheck;
    int _shipid;

    RadarDetailItem        _equip;
    RadarDetailItem_Check  _check;

    public override DialogDestroyPattern DestroyPattern
    {
        get{return DialogDestroyPattern.Delay;}
    }

    protected override void InitRef()
    {
        _equip   = new RadarDetailItem(transform.Find("Main/01"));
        _check   = new RadarDetailItem_Check(transform.Find("Main/02"));
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (_equip != null)
        {
            _equip.Clear();
        }
        if (_check != null)
        {
            _check.Clear();
        }
    }

    public void OnShow(P_RadarInfo infoEquiped,P_RadarInfo infoCheck,int shipId)
    {
        if(infoCheck==null)
            throw new Exception("infoCheck should not be null");

        // Runs before the fields are reassigned, so it clears the new flag on the radars from the
        // previous show, if any.
        SetRadarRead();

        _infoEquiped = infoEquiped;
        _infoCheck   = infoCheck;
        _shipid      = shipId;

        // An equipped radar with ship id 0 is treated like no equipped radar, so only the
        // candidate panel is shown.
        if (_infoEquiped == null || _infoEquiped.ship_id == 0)
        {
            _equip.SetVisible(false);
            _check.SetVisible(true);
            _check.RefreshInfoAndShipId(infoCheck,shipId,EquipRadar);
        }
        else if(_infoEquiped!=null && _infoEquiped.id==infoCheck.id)
        {
            _equip.SetVisible(true);
            _check.SetVisible(false);
            _equip.RefreshInfo(infoEquiped);
        }
        else
        {
            _equip.SetVisible(true);
            _check.SetVisible(true);

            _equip.RefreshInfo(infoEquiped);
            _check.RefreshInfoAndShipId(infoCheck, shipId, EquipRadar);

            // Each call only grows a panel, so after both calls the two panels share the taller
            // height.
            _equip.SetEqualHeight(_check.GetNowHeight());
            _check.SetEqualHeight(_equip.GetNowHeight());
        }
    }

    void EquipRadar()
    {
        int    stype      = Cfg.Ship.GetShipType(_shipid);
        string suittDesc  = Cfg.RadarAttribute.GetSuitTypeDesc(_infoCheck, stype);

        //有子类型描述，提示替换。
        if (!string.IsNullOrEmpty(suittDesc))
        {
            var alert = Alert.YesNo(suittDesc);             //雷达合适该类型的副船
            alert.SetYesButonText(Lang.Get("继续装备"));    
            alert.SetNoButonText (Lang.Get("取消装备"));    
            alert.SetYesCallback(() => {
                // Close is handed to PutRadarOnShip as its callback instead of being called here.
                Singleton<RadarInfo>.Instance.PutRadarOnShip(_infoEquiped, _infoCheck, _shipid, Close);
                alert.Close();
            });
        }
        else
        {
            Singleton<RadarInfo>.Instance.PutRadarOnShip(_infoEquiped, _infoCheck, _shipid, Close);
        }
    }

    protected override void OnClose()
    {
        SetRadarRead();
    }

    void SetRadarRead()
    {
        if (_infoCheck != null)
        {
            _infoCheck.is_new = false;
        }
        if (_infoEquiped != null)
        {
            _infoEquiped.is_new = false;
        }
    }

}

/// <summary>
/// 待装备雷达
/// </summary>
public class RadarDetailItem_Check : BindTransform
{
    Button    _equipBtn;
    Button    _reformBtn;

    GameObject _radarNew;

    P_RadarInfo _info;

    /// <summary>
    /// Equip action supplied by RefreshInfoAndShipId; it stays null until that method has run, so
    /// the equip button depends on a refresh first.
    /// </summary>
    Action                _equip;

    RadarDetailItem  _detail;

    public RadarDetailItem_Check(Transform trans):base(trans)
    {
        _equipBtn      = transform.Find<Button>("Btns/Btn_equip");
        _reformBtn     = transform.Find<Button>("Btns/Btn_reform");
        _detail        = new RadarDetailItem(transform);
        _radarNew      = transform.Find("New").gameObject;

        _reformBtn.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_RadarReform>().OnShow(_info);
        });

        _equipBtn.onClick.AddListener(() =>
        {
            //提示
            if (GLobal.IsShip(_info.ship_id))
            {
                var alert = Alert.YesNo(Lang.Get("该雷达已经装备在{0}上，是否替换？", Cfg.Ship.GetShipName(_info.ship_id)));
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    _equip();
                });
            }
            else
            {
                _equip();
            }
        });

    }

    public void Clear()
    {
        if (_detail != null)
        {
            _detail.Clear();
        }
    }

    public void RefreshInfoAndShipId(P_RadarInfo info, int shipId, Action equip)
    {
        _info = info;
        _equip = equip;

        _detail.RefreshInfo(info);
        _radarNew.SetActive(info.is_new);
        // The equip button appears only when shipId names a ship, so a detail opened without a
        // ship cannot equip.
        if (GLobal.IsShip(shipId))
        {
            _equipBtn.gameObject.SetActive(true);
        }
        else
        {
            _equipBtn.gameObject.SetActive(false);
        }
    }

    public void SetEqualHeight(float height)
    {
        _detail.SetEqualHeight(height);
    }

    public float GetNowHeight()
    {
        return _detail.GetNowHeight();
    }
}
