/*
 * Study states numbered from Lock = 0 (the default) through Finished = 3.
 */
namespace HotFix.UI
{
    public enum TacticStudyStatus
    {
        Lock,

        Unlock,

        Studying,

        Finished,
    }
}
