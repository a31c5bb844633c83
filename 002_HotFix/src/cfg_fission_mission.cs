/// <summary>
/// Holds one mission level row; only mission_desc is translated on read, and the finish, group,
/// click and reward columns stay raw strings.
/// </summary>
public class cfg_fission_mission
{    
    public int tid{ get; set; } 
    public int level{ get; set; } 
    private string _mission_desc; public string mission_desc{ get { return Lang.TranslateFromDb(_mission_desc); } set { _mission_desc = value; } } 
    public string mission_finish{ get; set; } 
    public string mission_group{ get; set; } 
    public int need_count{ get; set; } 
    public string click{ get; set; } 
    public string reward{ get; set; } 
}
