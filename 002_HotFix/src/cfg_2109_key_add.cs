public partial class cfg_2109_key_add
{
    /// <summary>
    /// All three columns are plain integers, and no member here derives or checks a value.
    /// </summary>
    public int week { get; set; }
    public int first_day { get; set; }
    public int second_day { get; set; }

}
