/// <summary>
/// Data row for one role_lv with exp, tili_buy, reward and count values; unlike most rows, desc
/// here is returned untranslated.
/// </summary>
public class cfg_lv_role
{
	    public int role_lv { get; set; }
        public int role_exp { get; set; }
        public int tili_buy { get; set; }
        public int remind { get; set; }
        public string desc { get; set; }
        public string reward { get; set; }
        public int talent_point { get; set; }
        public int equip_num { get; set; }
}
