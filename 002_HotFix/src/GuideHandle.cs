/*
 * Guide highlight adapters: each struct implements IExposedObj for one kind of UI button, or, for
 * S_PirateModel, a world Transform, and stores the context it needs when it is constructed, such
 * as ids, levels, ship or equipment data. Check fetches the current guide marker or markers
 * through SingletonMark and returns true when that marker matches this particular element.
 * AddEffect looks up an effect on the element's transform by its EffectID and constructs one only
 * when none is found. RemoveEffect looks up the same effect and destroys it, or hides it in the
 * RectBtnEffect case. The markers are the shared state, and two click callbacks call RemoveSelf on
 * the very marker their own Check reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导的可交互事件处理
/// </summary>
public struct S_ResearchBtn : IExposedObj
{
    /// <summary>
    /// Tech id compared with the M_TechResearch marker's _tid, so only the button built with that
    /// id passes Check.
    /// </summary>
    private int _tid;
    private Button _btn;
    public S_ResearchBtn(Button btn, int tid)
    {
        _btn = btn;
        _tid = tid;
    }

    public bool Check()
    {
        // The marker may be absent (null); the && short-circuits, so _tid is only read from a
        // marker that exists.
        M_TechResearch mark = SingletonMark.TryGetMark<M_TechResearch>();
        if (mark != null && mark._tid == _tid)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        // Find-then-create: a new EffectDialogClickable is constructed only when FindEffect
        // returns null for this transform and id. The same pattern recurs in every AddEffect
        // below, each with its own EffectID.
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ResearchBtnEff);

        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ResearchBtnEff);
    }

    public void RemoveEffect()
    {
        // When FindEffect returns null there is nothing to destroy and the call does nothing.
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ResearchBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }


}


/// <summary>
/// Attack-setting button for one ship; the marker, not this struct, decides which ship id is the
/// guided one.
/// </summary>
public struct S_ShipSetAtkBtn : IExposedObj
{
    private int _shipId;
    private Button _btn;
    public S_ShipSetAtkBtn(Button btn, int shipId)
    {
        _btn = btn;
        _shipId = shipId;
    }

    public bool Check()
    {
        M_ShipSetAtk mark = SingletonMark.TryGetMark<M_ShipSetAtk>();
        // Without an M_ShipSetAtk marker this button is never highlighted.
        if (mark == null)
        {
            return false;
        }

        // CheckShipSetAtkBtn is given only the ship id captured at construction.
        return mark.CheckShipSetAtkBtn(_shipId);
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipSetAtkBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ShipSetAtkBtnEff);

    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipSetAtkBtnEff);
        if (effect != null)
            effect.DestroyEffect();

    }

}


/// <summary>
/// Ship change button that competes with free slots: it is only guided when no slot is free.
/// </summary>
public struct S_ShipChangeBtn : IExposedObj
{
    private Button _btn;
    /// <summary>
    /// Copied as an int when the struct is built, so later changes to the real slot count are not
    /// seen by Check.
    /// </summary>
    private int _freeSlots;
    private P_ShipInfo _info;
    public S_ShipChangeBtn(Button btn, int freeSlots, P_ShipInfo info)
    {
        _btn = btn;
        _freeSlots = freeSlots;
        _info = info;
    }

    public bool Check()
    {
        // Any free slot makes Check fail before the marker is looked at. E.g. _freeSlots 1 gives
        // false even with a marker present; _freeSlots 0 gives whatever CheckShipChangeBtn
        // returns.
        if (_freeSlots > 0)
        {
            return false;
        }
        M_ShipSetAtk mark = SingletonMark.TryGetMark<M_ShipSetAtk>();
        if (mark == null)
        {
            return false;
        }
        return mark.CheckShipChangeBtn(_info);
    }

    public void AddEffect()
    {

        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipChangeBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ShipChangeBtnEff);

    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipChangeBtnEff);
        if (effect != null)
            effect.DestroyEffect();

    }
}

public struct S_ShipChargeBtn : IExposedObj
{
    private Button _btn;
    /// <summary>
    /// HP-full state captured at construction; Check does not re-read it.
    /// </summary>
    private bool _hpFull;
    public S_ShipChargeBtn(Button btn, bool hpFull)
    {
        _btn = btn;
        _hpFull = hpFull;
    }

    public bool Check()
    {
        M_ChargeSoldiers markCs = SingletonMark.TryGetMark<M_ChargeSoldiers>();

        // Both conditions must hold. E.g. marker present but _hpFull true gives false; marker
        // present and _hpFull false gives true.
        if (markCs != null && !_hpFull)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipChargeBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ShipChargeBtnEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipChargeBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_BuildingTeamBtn : IExposedObj
{
    private Button _btn;
    public S_BuildingTeamBtn(Button btn)
    {
        _btn = btn;
    }

    public bool Check()
    {
        // Passes whenever an M_BuildingTeam marker exists; no data of this button is compared.
        if (SingletonMark.TryGetMark<M_BuildingTeam>() != null)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        // Unlike the other structs this uses RectBtnEffect and toggles visibility: an effect
        // already on the transform is shown again and the method returns without constructing
        // another.
        RectBtnEffect effect = EffectManager.FindEffect<RectBtnEffect>(_btn.transform, (int)EffectID.BuildingTeamBtnEff);
        if (effect != null)
        {
            effect.ShowEffect();
            return;
        }
        // Constructed only when the lookup finds nothing; the instance is not kept here, and later
        // calls reach it through FindEffect.
        new RectBtnEffect(_btn.transform, 12, (int)EffectID.BuildingTeamBtnEff);

    }

    public void RemoveEffect()
    {
        RectBtnEffect effect = EffectManager.FindEffect<RectBtnEffect>(_btn.transform,(int)EffectID.BuildingTeamBtnEff );
        // Hides instead of destroying, which pairs with the ShowEffect branch in AddEffect.
        if (effect != null)
            effect.HideEffect();
    }
}


public struct S_SolderEmployBtn : IExposedObj
{
    private Button _btn;
    public S_SolderEmployBtn(Button btn)
    {
        _btn = btn;
    }

    public bool Check()
    {
        // Presence of M_SoldierEmploy alone decides; this is also the marker the click callback
        // below removes.
        M_SoldierEmploy markSe = SingletonMark.TryGetMark<M_SoldierEmploy>();

        if (markSe != null)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.SolderEmployBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.SolderEmployBtnEff);

        // The callback is set on every AddEffect call, whether the effect was found or newly
        // constructed.
        effect.SetClickCallback(() =>
        {
            effect.DestroyEffect();

            // Clicking first tears down the highlight, then removes the marker Check reads. The
            // marker is fetched again and null-tested at click time instead of being captured when
            // AddEffect ran.
            M_SoldierEmploy markSe = SingletonMark.TryGetMark<M_SoldierEmploy>();
            if (markSe != null)
            {
                markSe.RemoveSelf();
            }
        });

    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.SolderEmployBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_RebelItemBtn : IExposedObj
{
    private Button _btn;
    /// <summary>
    /// This item's own id, compared in Check.
    /// </summary>
    private int _mid;
    /// <summary>
    /// Upper bound on the id that can be highlighted, used in Check's min.
    /// </summary>
    private int _next_mid;
    public S_RebelItemBtn(Button btn, int mid, int next_mid)
    {
        _btn = btn;
        _mid = mid;
        _next_mid = next_mid;
    }

    public bool Check()
    {
        M_AtkRebel markAr = SingletonMark.TryGetMark<M_AtkRebel>();
        if (markAr != null)
        {
            // Compares this item with the smaller of _next_mid and the marker's _mid. E.g. marker
            // _mid 3 and _next_mid 5: min is 3, so only the item with _mid 3 passes. Marker _mid 8
            // and _next_mid 5: min is 5, so the item with _mid 5 passes.
            return _mid == (_next_mid > markAr._mid ? markAr._mid : _next_mid);
        }
        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.RebelItemBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.RebelItemBtnEff);
        // Clicking only destroys the highlight; the M_AtkRebel marker is left in place, so a later
        // Check can still pass.
        effect.SetClickCallback(() =>
        {
            effect.DestroyEffect();
        });
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.RebelItemBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


/// <summary>
/// Equipment slot that can be guided by either the wear-equip or the make-equip step.
/// </summary>
public struct S_EquipSlot : IExposedObj
{
    private Button _btn;
    private EquipType _equipType;
    public S_EquipSlot(Button btn, EquipType equipType)
    {
        _btn = btn;
        _equipType = equipType;
    }
    public bool Check()
    {
        // Exist() is tested before TryGetMark, which is why the mark is used below without a null
        // test.
        if (SingletonMark<M_WearEquip>.Exist())
        {
            M_WearEquip mark = SingletonMark.TryGetMark<M_WearEquip>();
            if (mark.CheckEquipSlot(_equipType))
                return true;
        }

        // Reached when there is no M_WearEquip marker or it rejected this slot type; M_MakeEquip
        // then gets its own chance.
        if (SingletonMark<M_MakeEquip>.Exist())
        {
            M_MakeEquip mark = SingletonMark.TryGetMark<M_MakeEquip>();
            if (mark.AimIsMakeEquipType(_equipType))
                return true;
        }

        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.EquipSlotEff);
        if (effect == null)
        {
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.EquipSlotEff);
        }
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.EquipSlotEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}

/// <summary>
/// Slot highlighted when the make-equip step can upgrade the equipment it holds.
/// </summary>
public struct S_EquipUpgradeSlot : IExposedObj
{
    private Button _btn;
    /// <summary>
    /// Equipment handed to CanUpgradeToAimEid in Check.
    /// </summary>
    private P_ShipEquip _equip;
    
    public S_EquipUpgradeSlot(Button btn, P_ShipEquip equip)
    {
        _btn = btn;
        _equip = equip;
    }
    public bool Check()
    {
        // Only M_MakeEquip is consulted here; M_WearEquip plays no part, unlike in S_EquipSlot.
        if (SingletonMark<M_MakeEquip>.Exist())
        {
            M_MakeEquip mark = SingletonMark.TryGetMark<M_MakeEquip>();
            if (mark.CanUpgradeToAimEid(_equip))
                return true;
        }

        return false;
    }

    public void AddEffect()
    {
        // Same EquipSlotEff id as S_EquipSlot; the lookup also takes the transform, so the two
        // share one effect only when built on the same button.
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.EquipSlotEff);
        if (effect == null)
        {
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.EquipSlotEff);
        }
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.EquipSlotEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}

public struct S_EquipPutOnButton:IExposedObj
{  
    private Button _btn;
    private P_ShipEquip _equip;
    public S_EquipPutOnButton(Button btn, P_ShipEquip equip,int shipId)
    {
        _btn = btn;
        _equip = equip;
    }
    public bool Check()
    {
        // Only the M_WearEquip marker is consulted; CheckEquipPutOnButton judges the equipment
        // captured in the constructor.
        M_WearEquip mark = SingletonMark.TryGetMark<M_WearEquip>();
        if (mark != null)
        {
            return mark.CheckEquipPutOnButton(_equip);
        }

        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.EquipPutOnEff);
        if (effect == null)
        {
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.EquipPutOnEff);
        }
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.EquipPutOnEff);
        if (effect != null)
            effect.DestroyEffect();
    }   
}
/// <summary>
/// Ship list entry that several guide steps can point at.
/// </summary>
public struct S_ShipListItem : IExposedObj
{
    private Button _btn;
    private P_ShipInfo _info;
    public S_ShipListItem(Button btn,P_ShipInfo info)
    {
        _btn = btn;
        _info = info;
    }
    public bool Check()
    {
        // Tries five markers in a fixed order (wear equip, modify ship, upgrade ship level, setup
        // captain, make equip) and returns true at the first whose CheckShipListItem accepts this
        // ship. Each is guarded by Exist(), so TryGetMark's result is used directly.
        if (SingletonMark<M_WearEquip>.Exist())
        {
            M_WearEquip mark = SingletonMark.TryGetMark<M_WearEquip>();
            if (mark.CheckShipListItem(_info))
                return true;
        }

        if (SingletonMark<M_ModifyShip>.Exist())
        {
            M_ModifyShip mark = SingletonMark.TryGetMark<M_ModifyShip>();
            if (mark.CheckShipListItem(_info))
                return true;
        }

        if (SingletonMark<M_UpgradeShipLevel>.Exist())
        {
            M_UpgradeShipLevel mark = SingletonMark.TryGetMark<M_UpgradeShipLevel>();
            if (mark.CheckShipListItem(_info))
                return true;
        }

        if (SingletonMark<M_SetupCaptain>.Exist())
        {
            M_SetupCaptain mark = SingletonMark.TryGetMark<M_SetupCaptain>();
            if (mark.CheckShipListItem(_info))
                return true;
        }

        if (SingletonMark<M_MakeEquip>.Exist())
        {
            M_MakeEquip mark = SingletonMark.TryGetMark<M_MakeEquip>();
            if (mark.CheckShipListItem(_info))
                return true;
        }


        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipListItemEff);
        // CoverPosition(Vector3.zero) runs only when the effect is first constructed; a found
        // effect keeps whatever position it already has.
        if (effect == null)
        {
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ShipListItemEff);
            effect.CoverPosition(Vector3.zero);
        }
        
        effect.SetClickCallback(() =>
        {
        });
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipListItemEff);
        if (effect != null)
            effect.DestroyEffect();
    }

}

/// <summary>
/// Empty entry in a fleet's ship list, matched by fleet id because there is no ship to compare.
/// </summary>
public struct S_ShipListEmptyItem : IExposedObj
{
    private Button _btn;
    private int _fleetId;

    public S_ShipListEmptyItem(Button btn, int fleetId)
    {
        _btn = btn;
        _fleetId = fleetId;
    }

    public bool Check()
    {
        M_ShipSetAtk mark = SingletonMark.TryGetMark<M_ShipSetAtk>();
        if (mark == null)
            return false;

        // The M_ShipSetAtk marker decides from the fleet id alone.
        return mark.CheckEmptyShipItem(_fleetId);
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipListEmptyItemEff);
        if (effect == null)
        {
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ShipListEmptyItemEff);
            // As in S_ShipListItem, the position is set only on construction.
            effect.CoverPosition(Vector3.zero);
        }
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipListEmptyItemEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_SolderEmploySpeedUpBtn : IExposedObj
{
    private Button _btn;
    public S_SolderEmploySpeedUpBtn(Button btn)
    {
        _btn = btn;
    }

    public bool Check()
    {
        // Passes on presence of M_SoldierEmploySpeedUp alone. S_SolderEmployHarvestBtn and the
        // Soldier branch of S_SpeedUpDirectBtn read the same marker, so these buttons can pass
        // together.
        if (SingletonMark.TryGetMark<M_SoldierEmploySpeedUp>()!=null)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.SolderEmploySpeedUpBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.SolderEmploySpeedUpBtnEff);
        // Clicking destroys only the highlight; the marker is left in place, and
        // S_SolderEmployHarvestBtn's callback is the one that removes it.
        effect.SetClickCallback(() =>
        {
            effect.DestroyEffect();
        });
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.SolderEmploySpeedUpBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_SpeedUpDirectBtn : IExposedObj
{
    private Button _btn;
    private ProduceType _type;
    /// <summary>
    /// Optional; needed only for ProduceType.Building, where its building_pos is compared with the
    /// marker.
    /// </summary>
    private P_BuildingTeamInfo _teamInfo;
    public S_SpeedUpDirectBtn(Button btn, ProduceType type,P_BuildingTeamInfo teamInfo = null)
    {
        _btn = btn;
        _type = type;
        _teamInfo = teamInfo;
    }

    public bool Check()
    {
        // Read from the Button at every Check: a non-interactable button is never highlighted,
        // whatever the markers say.
        if (!_btn.interactable)
        {
            return false;
        }
        // Dispatch on produce type; any type other than Soldier or Building falls through to
        // false.
        if (_type == ProduceType.Soldier)
        {
            M_SoldierEmploySpeedUp mark = SingletonMark.TryGetMark<M_SoldierEmploySpeedUp>();
            return mark != null;
        }
        if (_type == ProduceType.Building)
        {
            M_SpeedUpBuilding mark = SingletonMark.TryGetMark<M_SpeedUpBuilding>();
            // Needs a marker, a non-null _teamInfo and equal positions. E.g. a struct built
            // without teamInfo (default null) gives false even when the marker exists.
            return mark!=null && _teamInfo!= null && mark.BuildingPos == _teamInfo.building_pos;
        }

        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.SpeedUpDirectBtn);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.SpeedUpDirectBtn);
        // Clicking destroys only the highlight and leaves the marker alone.
        effect.SetClickCallback(() =>
        {
            effect.DestroyEffect();
        });
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.SpeedUpDirectBtn);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_SolderEmployHarvestBtn : IExposedObj
{
    private Button _btn;
    public S_SolderEmployHarvestBtn(Button btn)
    {
        _btn = btn;
    }

    public bool Check()
    {
        // Keyed on M_SoldierEmploySpeedUp, the speed-up marker, not on M_SoldierEmploy.
        if (SingletonMark.TryGetMark<M_SoldierEmploySpeedUp>() != null)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.SolderEmployHarvestBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.SolderEmployHarvestBtnEff);
        effect.SetClickCallback(() =>
        {
            // This callback removes the marker that this Check and S_SolderEmploySpeedUpBtn's
            // Check read, then destroys the highlight.
            M_SoldierEmploySpeedUp mark = SingletonMark.TryGetMark<M_SoldierEmploySpeedUp>();
            if (mark != null)
            {
                mark.RemoveSelf();
            }
            effect.DestroyEffect();
        });
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.SolderEmployHarvestBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }

  
}


public struct S_BuildingUpgradeButton:IExposedObj
{
    private Button _btn;
    /// <summary>
    /// Public, unlike the other fields; compared with markSame.Poses or mark._buildingPos.
    /// </summary>
    public int _buildingPos;
    /// <summary>
    /// Level captured at construction; Check adds one when the slot is under construction.
    /// </summary>
    private int _buildingLv;
    public S_BuildingUpgradeButton(Button btn, int buildingPos, int buildingLv)
    {
        _btn = btn;
        _buildingPos = buildingPos;
        _buildingLv = buildingLv;
    }

    public bool Check()
    {
        M_UpgradeBuildings mark = SingletonMark.TryGetMark<M_UpgradeBuildings>();
        M_UpgradeSameBuilding markSame = SingletonMark.TryGetMark<M_UpgradeSameBuilding>();

        // M_UpgradeSameBuilding takes priority: when it exists, membership of this position in
        // Poses alone decides, and M_UpgradeBuildings is not looked at.
        if (markSame != null)
        {
            return markSame.Poses.Contains(_buildingPos); 
        }
        else if (mark != null)
        {
            for (var i = 0; i < mark._buildingPos.Count; i++)
            {
                // A slot that IsConstructing reports counts one level higher. E.g. mark._lv 5 and
                // _buildingLv 4: idle gives 5 > 4, which passes; constructing gives 5 > 5, which
                // fails.
                int addLv = (Uinfo.Instance.BuildingTeam.IsConstructing(_buildingPos)) ? 1 : 0;
                // Passes only if the marker lists this position and its target level is still
                // above the effective level; a listed slot already at or past _lv fails.
                if (mark._buildingPos[i] == _buildingPos && mark._lv > _buildingLv + addLv)
                {
                    return true;
                }
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.BuildingUpgradeBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.BuildingUpgradeBtnEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.BuildingUpgradeBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }

}


public struct S_WorldAtkBtn:IExposedObj
{
    private Button _btn;
    private int _landType;
    private int _lv;
    public S_WorldAtkBtn(Button btn, int landType, int lv)
    {
        _btn = btn;
        _landType = landType;
        _lv = lv;
    }

    public bool Check()
    {
        M_AtkPirate mark = SingletonMark.TryGetMark<M_AtkPirate>();
        // Both land type and level must equal the M_AtkPirate marker's values.
        return mark != null && (_landType == mark._landType && _lv == mark._lv);
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.WorldAtkBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.WorldAtkBtnEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.WorldAtkBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_MailListItem : IExposedObj
{ 
    private Button _btn;
    private int _mtype;
    public S_MailListItem(Button btn,int mtype)
    {
        _btn = btn;
        _mtype = mtype;
    }

    public bool Check()
    {
        M_ReadMail mark = SingletonMark.TryGetMark<M_ReadMail>();
        // Every list item whose mail type equals the marker's _mailType passes, so several items
        // of that type can be highlighted together.
        return mark != null && mark._mailType == _mtype;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.MailListItemEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.MailListItemEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.MailListItemEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_MissionListClickBtn:IExposedObj
{
    private Button _btn;
    private int _mid;
    public S_MissionListClickBtn(Button btn,int mid)
    {
        _btn = btn;
        _mid = mid;
    }

    public bool Check()
    {
        // Passes whenever an M_BranchMision marker exists, with the same result for every
        // instance.
        if (SingletonMark.TryGetMark<M_BranchMision>() != null)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.MissionListClickBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.MissionListClickBtnEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.MissionListClickBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_PirateModel : IExposedObj
{
    /// <summary>
    /// A world-space Transform instead of a Button; the effect is an EffectClickableWorld attached
    /// under it.
    /// </summary>
    private Transform _parent;
    private int _landLv;
    public S_PirateModel(Transform parent,int landLv)
    {
        _parent = parent;
        _landLv = landLv;
    }

    public bool Check()
    {
        M_AtkPirate mark =  SingletonMark.TryGetMark<M_AtkPirate>();
        // Matched on level only, while S_WorldAtkBtn also compares land type against the same
        // marker.
        return mark != null && mark._lv == _landLv;
    }

    public void AddEffect()
    {
        EffectClickableWorld effect = EffectManager.FindEffect<EffectClickableWorld>(_parent, (int)EffectID.PirateModelEff);
        if (effect == null)
            effect = new EffectClickableWorld(_parent, (int)EffectID.PirateModelEff);
    }

    public void RemoveEffect()
    {
        EffectClickableWorld effect = EffectManager.FindEffect<EffectClickableWorld>(_parent, (int)EffectID.PirateModelEff);
        if (effect != null)
            effect.DestoryEffect();
    }
}


public struct S_CollectResBtn : IExposedObj
{
    private Button _btn;
    public S_CollectResBtn(Button btn)
    {
        _btn = btn;
    }

    public bool Check()
    {
        // Presence of M_CollectResource alone decides.
        if (SingletonMark.TryGetMark<M_CollectResource>() != null)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.CollectResBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.CollectResBtnEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.CollectResBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_HarvestTechBtn : IExposedObj
{
    private Button _btn;
    private P_ProduceItem _pItem;
    public S_HarvestTechBtn(Button btn,P_ProduceItem pItem)
    {
        _btn = btn;
        _pItem = pItem;
    }

    public bool Check()
    {
        M_Harvest mark = SingletonMark.TryGetMark<M_Harvest>();
        // CheckItem judges the produce item captured at construction; the && skips it when no
        // M_Harvest marker exists.
        return mark != null && mark.CheckItem(_pItem);
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.HarvestTechBtnEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.HarvestTechBtnEff);

    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.HarvestTechBtnEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_BuildingSpeedUpButton : IExposedObj
{
    private Button _btn;
    private int _buildingPos;
    public S_BuildingSpeedUpButton(Button btn,int buildingPos)
    {
        _btn = btn;
        _buildingPos = buildingPos;
    }

    public bool Check()
    {
        M_SpeedUpBuilding mark = SingletonMark.TryGetMark<M_SpeedUpBuilding>();
        // Same position test as the Building branch of S_SpeedUpDirectBtn, but without the
        // interactable check or a null test on team info.
        return mark!= null && mark.BuildingPos == _buildingPos;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.BuildingSpeedUpButtonEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.BuildingSpeedUpButtonEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.BuildingSpeedUpButtonEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_RebelAtkButton : IExposedObj
{ 
    private Button _btn;
    private int _mid;
    public S_RebelAtkButton(Button btn,int mid)
    {
        _btn = btn;
        _mid = mid;
    }

    public bool Check()
    {
        M_AtkRebel mark = SingletonMark.TryGetMark<M_AtkRebel>();
        // Exact id match with the marker's _mid, while S_RebelItemBtn clamps the target by
        // _next_mid.
        return mark != null && mark._mid == _mid;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.RebelAtkButtonEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.RebelAtkButtonEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.RebelAtkButtonEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}

public struct S_Rebel5TimesButton : IExposedObj
{ 
    private Button _btn;
    private int _mid;
    public S_Rebel5TimesButton(Button btn, int mid)
    {
        _btn = btn;
        _mid = mid;
    }

    public bool Check()
    {
        M_AtkRebel mark = SingletonMark.TryGetMark<M_AtkRebel>();
        // Same test as S_RebelAtkButton, so both buttons built with the same id pass together.
        return mark != null && mark._mid == _mid;
    }

    public void AddEffect()
    {
        // Shares the RebelAtkButtonEff id with S_RebelAtkButton; the lookup also takes this
        // button's transform.
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.RebelAtkButtonEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.RebelAtkButtonEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.RebelAtkButtonEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_ModifyEntryButton:IExposedObj
{
    private Button _btn;
    private P_ShipInfo _info;
    public S_ModifyEntryButton(Button btn,P_ShipInfo info)
    {
        _btn = btn;
        _info = info;
    }

    public bool Check()
    {
        M_ModifyShip mark = SingletonMark.TryGetMark<M_ModifyShip>();
        // M_ModifyShip judges the ship here with CheckModifyEntryButton, and S_ModifyConfirmButton
        // uses CheckModifyConfirmButton, so the marker decides which of the two steps is current.
        return mark != null && mark.CheckModifyEntryButton(_info);
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ModifyEntryButtonEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ModifyEntryButtonEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ModifyEntryButtonEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_ModifyConfirmButton:IExposedObj
{
    private Button _btn;
    private P_ShipInfo _info;
    public S_ModifyConfirmButton(Button btn,P_ShipInfo info)
    {
        _btn = btn;
        _info = info;
    }

    public bool Check()
    {
        M_ModifyShip mark = SingletonMark.TryGetMark<M_ModifyShip>();
        return mark != null && mark.CheckModifyConfirmButton(_info);
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ModifyConfirmButtonEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ModifyConfirmButtonEff);
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ModifyConfirmButtonEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}

public struct S_UpgradeShipUseButton : IExposedObj
{
    private Button _btn;
    /// <summary>
    /// Item looked up in the bag at each Check.
    /// </summary>
    private int _itemid;
    /// <summary>
    /// Value handed to the marker's CheckUpgradeUseButton.
    /// </summary>
    private int _type;
    public S_UpgradeShipUseButton(Button btn, int itemid, int type)
    {
        _btn = btn;
        _itemid = itemid;
        _type = type;
    }

    public bool Check()
    {
        // Bag count is read at every Check, and a count of zero or less gives false before the
        // marker is looked at. E.g. count 0 gives false even when the marker accepts _type.
        if (Uinfo.Instance.Bag.GetItemCount(_itemid) <= 0)
            return false;

        M_UpgradeShipLevel mark = SingletonMark.TryGetMark<M_UpgradeShipLevel>();
        return mark != null && mark.CheckUpgradeUseButton(_type);
    }

    public void AddEffect()
    {

        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.UpgradeShipUseButtonEff);
        if (effect == null)
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.UpgradeShipUseButtonEff);
        // Clicking destroys only the highlight; the M_UpgradeShipLevel marker stays.
        effect.SetClickCallback(() =>
        {
            effect.DestroyEffect(); 
        });
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.UpgradeShipUseButtonEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_ShipDetailCaptainEntry : IExposedObj
{
    private Button _btn;
    private P_ShipInfo _info;
    public S_ShipDetailCaptainEntry(Button btn, P_ShipInfo info)
    {
        _btn = btn;
        _info = info;
    }

    public bool Check()
    {
        // Exist() guards the lookup, and CheckShipDetailCaptainEntry then decides from the ship
        // info captured at construction.
        if (SingletonMark<M_SetupCaptain>.Exist())
        {
            M_SetupCaptain mark = SingletonMark.TryGetMark<M_SetupCaptain>();
            if (mark.CheckShipDetailCaptainEntry(_info))
                return true;
        }

        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipDetailCaptainEntryEff);
        if (effect == null)
        {
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.ShipDetailCaptainEntryEff);
        }
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.ShipDetailCaptainEntryEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}


public struct S_CaptainShipSelectConfirmBtn:IExposedObj 
{
    private Button _btn;
    private int _cid;
    public S_CaptainShipSelectConfirmBtn(Button btn, int cid)
    {
        _btn = btn;
        _cid = cid;
    }

    public bool Check()
    {
        if (SingletonMark<M_SetupCaptain>.Exist())
        {
            M_SetupCaptain mark = SingletonMark.TryGetMark<M_SetupCaptain>();
            // Matched by captain id through CheckCaptainCid, not by ship.
            if (mark.CheckCaptainCid(_cid))
                return true;
        }

        return false;
    }

    public void AddEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.CaptainShipSelectConfirmEff);
        if (effect == null)
        {
            effect = new EffectDialogClickable(_btn.transform, (int)EffectID.CaptainShipSelectConfirmEff);
        }
    }

    public void RemoveEffect()
    {
        EffectDialogClickable effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, (int)EffectID.CaptainShipSelectConfirmEff);
        if (effect != null)
            effect.DestroyEffect();
    }
}
