/*
 * Two choices numbered implicitly, Reform = 0 (the default) and Persist = 1.
 */
namespace HotFix.UI
{
    public enum StationMatrixReformType
    {
        Reform = 0,

        Persist,
    }
}
