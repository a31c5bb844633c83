/*
 * Produce actions numbered from Produce = 1 to ResetPreProduce = 4, so 0 is unnamed.
 */
namespace HotFix.UI
{
    public enum WorkshopProduceType
    {
        Produce = 1,

        PreProduce,

        ResetProduce,

        ResetPreProduce,
    }
}
