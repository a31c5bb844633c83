/*
 * Tactic row per id and lv with costs, conditions and display text. Describe pairs each translated
 * desc_list entry with the desc_value entry at the same index to build multi-line text.
 * CheckCanShow shows the entry only while the activity whose id is stored in condition is running.
 */
using System;

public class cfg_nation_tactical
{

    public int id { get; set; }

	private string _name;
	public string name
	{
		get{ return  Lang.TranslateFromDb(_name);}
		set{ _name=value;}
	}
	public int lv { get; set; }
	public int type { get; set; }
	public int need_prospers_lv { get; set; }
	public int need_time { get; set; }
	public string need_item { get; set; }
	public string cost_item { get; set; }
	public string attribute { get; set; }
	public string desc_value { get; set; }
	public string condition { get; set; }

    private string _desc_list;
    public string desc_list
    {
        get { return Lang.TranslateFromDb(_desc_list); }
        set { _desc_list = value; }
    }
    public string icon { get; set; }

    public string Describe
    {
        get
        {
            string res = string.Empty;
            // The translated text is split here, so its commas must survive translation for the
            // counts to match desc_value.
            string[] descList = desc_list.Split(',');
            string[] descValue = desc_value.Split(',');
            for (int i = 0; i < descList.Length; i++)
            {
                // Mismatched counts throw. For example, desc_list "Attack,Defense" with desc_value
                // "5,10" gives "Attack 5", a newline, then "Defense 10".
                if (descList.Length != descValue.Length)
                {
                    throw new Exception("cfg_nation_tactical descList.Length should == descValue.Length");
                }
                res += descList[i] + " " + descValue[i];
                if (i != descList.Length - 1) res += "\n";
            }
            return res;
        }
    }
	public int need_tid { get; set; }
	public int need_pre_id { get; set; }

    public bool CheckCanShow()
    {
        // An empty condition means the entry is not tied to any activity.
        if (string.IsNullOrEmpty(condition))
            return true;
        // condition must hold a single integer; int.Parse throws on any other text.
        int activityId = int.Parse(condition);
        return Singleton<ActivityManager>.Instance.IsActDuration(activityId);
    }
}
