/// <summary>
/// Tags of the guide highlights that GuideFlows removes: the IconTag of the button each guide marks
/// (as the S_* exposers create them). College_Page takes 1031, the IconTag number left free.
/// </summary>
public static class GuideEffectTags
{
    /// <summary>
    /// Each value is the IconTag constant itself, so changing an IconTag number moves the matching
    /// guide tag with it.
    /// </summary>
    public const int WEAR_EQUIPMENT = IconTag.EquipPutOnButton;
    public const int QUEMEN_X_BUILDING_SPEEDUP = IconTag.SoldierEmploySpeedUpButton;
    public const int QUEMEN_X_BUILDING_EMPLOY_SOLDIER = IconTag.SoldierProduceButton;
    public const int Open_Mail = IconTag.MailListItem;
    public const int CLOSE_SOMEDIALOG = IconTag.DialogCloseButton;
    public const int GUIDE_BUILDING_UPGRADE = IconTag.UpgradeBuildingButton;
    public const int Branch_Mission = IconTag.MissionItemClickButton;
    public const int Collect_Resource = IconTag.ResCollectButton;
    public const int ADVANCED_BUILD_SPEED_UP = IconTag.SpeedUpBuildingButton;
    public const int TRAIN_EQUIPMENT = IconTag.ModifyConfirmButton;
    /// <summary>
    /// The one literal: 1031 must stay clear of the numbers IconTag uses, or this tag would stand
    /// for another button's highlight too.
    /// </summary>
    public const int College_Page = 1031;
    public const int ModifyPage = IconTag.ModifyEntryButton;
    public const int SHIP_UPGRADE_LEVEL_BTN = IconTag.UpgradeShipEntryButton;
    public const int SHIP_UPGRADE_LEVEL = IconTag.UpgradeShipUseButton;
    public const int MAKE_EQUIPMENT = IconTag.EquipMake;
    public const int ROBOT_CLICK_FRAME = IconTag.HireRobotEntry;
    public const int HIRE_ROBOT = IconTag.HireRobot;
    public const int CM_INTELLIGENCE_SHIPS_ITEM_TAG = IconTag.DrawShip1;
    public const int SHIP_DRAW_DIAOPAYOUT = IconTag.DrawShip2;
    /// <summary>
    /// The names are separate identifiers, but GuideEffectTags.Harvest and IconTag.Harvest are the
    /// same int.
    /// </summary>
    public const int Harvest = IconTag.Harvest;
    public const int GUIDE_QUEMEN_TECH = IconTag.TechSpeedUp;
    public const int GUIDE_CAPTAIN_TRANC = IconTag.TrainCaptainSquare;
    public const int GUIDE_STATEMISSION_ACCEPT = IconTag.StateMissionAhead;
    /// <summary>
    /// Being const, these values are compiled into their callers, so a caller built separately
    /// keeps the old numbers until it is rebuilt.
    /// </summary>
    public const int GUIDE_STATEMISSION_FINISH = IconTag.StateMissionFinish;
}
