/*
 * Draw results, with Undefined = -1, NotDraw = 0, and the rest numbered upward from 1 to 4.
 */
namespace HotFix.UI
{
    public enum Reward2073Type
    {
        /// <summary>
        /// 未知
        /// </summary>
        Undefined = -1,

        NotDraw = 0,

        Lv1,

        Lv2,

        Lv3,

        Thx,
    }
}
