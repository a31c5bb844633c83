/// <summary>
/// Plain rank row that GetSubmitRank passes through without storing it.
/// </summary>
public class P_2109SubmitRank
{
    public int index;
    public int state;
    public int submit_key;
    public int score;
}
