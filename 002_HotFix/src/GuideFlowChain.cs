/// <summary>
/// Sequence node tagged with a mission id as Mid; Kill runs OnKill.
/// </summary>
public class GuideFlowChain : SequenceNode
{
    public int Mid { get; private set; }
    
    public GuideFlowChain(int mid)
    {
        Mid = mid;
    }

    public void Kill()
    {
        OnKill();
    }
}
