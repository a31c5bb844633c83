/// <summary>
/// 引导特效 ids (EffectManager finds an effect by its transform and id).
/// </summary>
public enum EffectID
{
    /// <summary>
    /// Only the first member is numbered; the rest count up by one, so inserting or reordering
    /// members shifts every later id EffectManager looks up.
    /// </summary>
    BuildingSpeedUpButtonEff = 1,
    BuildingTeamBtnEff,
    BuildingUpgradeBtnEff,
    CaptainShipSelectConfirmEff,
    CollectResBtnEff,
    EquipPutOnEff,
    EquipSlotEff,
    HarvestTechBtnEff,
    MailListItemEff,
    MissionListClickBtnEff,
    ModifyConfirmButtonEff,
    ModifyEntryButtonEff,
    PirateModelEff,
    RebelAtkButtonEff,
    RebelItemBtnEff,
    ResearchBtnEff,
    ShipChangeBtnEff,
    ShipChargeBtnEff,
    ShipDetailCaptainEntryEff,
    ShipListEmptyItemEff,
    ShipListItemEff,
    ShipSetAtkBtnEff,
    SolderEmployBtnEff,
    SolderEmployHarvestBtnEff,
    SolderEmploySpeedUpBtnEff,
    SpeedUpDirectBtn,
    UpgradeShipUseButtonEff,
    /// <summary>
    /// A member added after this one takes the next number without moving existing ids.
    /// </summary>
    WorldAtkBtnEff,
}
