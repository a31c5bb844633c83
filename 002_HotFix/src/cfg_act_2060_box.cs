public partial class cfg_act_2060_box
{
    public int tid { get; set; }

    public int type { get; set; }

    public int step { get; set; }

    public int lv { get; set; }

    public int scroll_count { get; set; }

    /// <summary>
    /// items is kept as raw text, and no parsing happens in this class.
    /// </summary>
    public string items { get; set; }
}
