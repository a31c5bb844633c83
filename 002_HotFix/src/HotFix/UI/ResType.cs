/*
 * Resource kinds keyed by explicit numbers 1 to 8 and 10, leaving 9 unassigned.
 */
namespace HotFix.UI
{
    public enum ResType
    {
        Metal = 1,
        Crystal = 2,
        Energy = 3,
        HeavyHydrogen = 4,

        WellMetal = 5,
        WellCrystal = 6,
        WellEnergy = 7,
        /// <summary>
        /// Casting a stored number of 9 gives an unnamed value.
        /// </summary>
        Plan = 8, //图纸
        Krypton = 10, //氪晶
    }
}
