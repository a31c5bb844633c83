/*
 * Explosion effect sizes, numbered implicitly from Small = 0 to Large = 2.
 */
namespace HotFix.UI
{
    public enum ShipExpolsionEffectType
    {
        Small,
        Middle,
        Large
    }
}
