/*
 * Task kinds numbered implicitly from Battle = 0 through Nothing = 6.
 */
namespace HotFix.UI
{
    public enum StarTravelTaskType
    {
        Battle = 0,
        Random,
        Soldier,
        Buff1,
        Buff2,
        Chest,
        Nothing
    }
}
