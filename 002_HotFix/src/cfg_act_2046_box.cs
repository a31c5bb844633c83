public partial class cfg_act_2046_box
{
    public int id { get; set; }

    public int level { get; set; }

    public int need_exp { get; set; }

    public string rewards { get; set; }

    /// <summary>
    /// min_step and max_step are stored as given, and this class makes no check that they are in
    /// order.
    /// </summary>
    public int min_step { get; set; }

    public int max_step { get; set; }

}
