/// <summary>
/// Integer tags that identify dialogs. Values 0 to 31 name the regular panels in one dense run, and
/// the popup alert group starts at 1001, which leaves 969 free values (32 to 1000) before the two
/// ranges would meet. The _D_ and _Alert_ prefixes separate the groups. These are compile-time
/// constants, so code that compares tags has the values inlined, and renumbering one means
/// rebuilding every assembly that uses it.
/// </summary>
public static class DialogTag
{
    public const int _D_Default = 0;
    public const int _D_Fleet = 1;
    public const int _D_PlayerInfo = 2;
    public const int _D_Stages = 3;
    public const int _D_Airship = 4;
    public const int _D_Email = 5;
    public const int _D_Mission = 6;
    public const int _D_Gift = 7;
    public const int _D_Country = 8;
    public const int _D_World_Collection = 9;
    public const int _D_Mall = 10;
    public const int _D_ShipFactory = 11;
    public const int _D_CaptainSystem = 12;
    public const int _D_SpaceSales = 13;
    public const int _D_ShipDisplay = 14;
    public const int _D_CaptainGet = 15;
    public const int _D_BagUseItem = 16;
    public const int _D_CaptEquipMat = 17;
    public const int _D_SelectSpeedUp = 18;
    public const int _D_Recharge = 19;
    public const int _D_Top_SelectCaptainShip = 20;
    public const int _D_BaseRebuild = 21;
    public const int _D_BoxReward = 22;
    public const int _D_FissionStation = 23;//裂变战-子菜单
    public const int _D_ArenaBattleLog = 24;
    public const int _D_ArmedRebelRoom = 25;
    public const int _D_StateHelp = 26;
    public const int _D_Top_HelpDesc = 27;
    public const int _D_ActCalendar = 28;
    public const int _D_Bag = 29;
    public const int _D_Workshop = 30;
    public const int _D_Top_WorldCompass = 31;

    #region 弹出对话框
    public const int _Alert_JoinLeague = 1001;
    #endregion
}
