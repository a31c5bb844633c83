/*
 * Share kinds numbered explicitly from ScoutMail = 1 to FleetInfo = 5, so 0 is unnamed.
 */
namespace HotFix.UI
{
    //分享
    public enum ShareType
    {
        // 侦察战报
        ScoutMail = 1,
        // 战斗战报
        BattleMail = 2,

        ShipInfo = 3,

        StarDestroy = 4,

        FleetInfo = 5,
    }
}
