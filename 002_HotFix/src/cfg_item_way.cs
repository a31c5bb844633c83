/// <summary>
/// Lists up to four ways to get an item, each with icon, param and limit strings; only way1 to way3
/// are translated on read.
/// </summary>
public class cfg_item_way
{
    public int itemid { get; set; }//ID
    /// <summary>
    /// Only an exact empty string skips translation and comes back empty; any other value, null
    /// included, is passed to Lang.TranslateFromDb.
    /// </summary>
    private string _way1; public string way1 { get { if (_way1 != "") {return Lang.TranslateFromDb(_way1);} else return "";} set { _way1 = value; } } //获取途径1
    private string _way2; public string way2 { get { if (_way2 != "") { return Lang.TranslateFromDb(_way2); } else return ""; } set { _way2 = value; } }//获取途径2
    private string _way3; public string way3 { get { if (_way3 != "") { return Lang.TranslateFromDb(_way3); } else return ""; } set { _way3 = value; } }//获取途径3
    public string way1_icon { get; set; }//获取途径1图标
    public string way2_icon { get; set; }//获取途径2图标
    public string way3_icon { get; set; }//获取途径3图标
    public string way1_param { get; set; }//获取途径1参数
    public string way2_param { get; set; }//获取途径2参数
    public string way3_param { get; set; }//获取途径3参数
    public string way1_limit { get; set; }//获取途径1限制
    public string way2_limit { get; set; }//获取途径2限制
    public string way3_limit { get; set; }//获取途径3限制
    /// <summary>
    /// Unlike way1 to way3, way4 is returned untranslated.
    /// </summary>
    public string way4 { get; set; }//获取途径4
    public string way4_icon { get; set; }//获取途径4图标
    public string way4_param { get; set; }//获取途径4参数
    public string way4_limit { get; set; }//获取途径4限制
}
