/// <summary>
/// 自动行军任务配置
/// </summary>
public partial class cfg_act_2095_task
{
    public int tid { get; set; }

    private string _name;
    /// <summary>
    /// Each read passes the stored text through Lang.TranslateFromDb, while the setter keeps the
    /// raw value.
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }

    public int mission_group {get;set;
    }
    public int mission_finish {get;set;
    }
    public int need_count {get;set;
    }
    /// <summary>
    /// Unlike the other task tables in this set, reward here is an integer.
    /// </summary>
    public int reward {get;set;
    }
    public string click {get;set;}
}
