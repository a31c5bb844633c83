public partial class cfg_2109_key_submit
{
    public int submit_num { get; set; }
    public int ratio { get; set; }
    /// <summary>
    /// next_num is a public field, not a property like the configured columns above it.
    /// </summary>
    public int next_num;
}
