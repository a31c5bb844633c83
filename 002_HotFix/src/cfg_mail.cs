/// <summary>
/// Mail template row whose four text properties store raw keys and translate them through
/// Lang.TranslateFromDb on read.
/// </summary>
public class cfg_mail
{
		public int id { get; set; }
	public int type { get; set; }

    
	private string _out_title;
	public string out_title
	{
		// Unlike the other three getters, this one calls the translator even when the stored title
		// is null or empty.
		get 
	    { return Lang.TranslateFromDb( _out_title);}
		set{ _out_title=value;}
	}
	

	private string _out_desc;
	public string out_desc
	{
		// Null or empty text is returned as it is, without calling the translator; in_title and
		// in_desc follow the same rule.
		get { return string.IsNullOrEmpty(_out_desc) ? _out_desc : Lang.TranslateFromDb(_out_desc); }
		set{ _out_desc=value;}
	}
	

	private string _in_title;
	public string in_title
	{
		get{ 
            return string.IsNullOrEmpty(_in_title) ? _in_title : Lang.TranslateFromDb(_in_title);
        }
		set{ _in_title=value;}
	}
	

	private string _in_desc;
	public string in_desc
	{
		get{ 
            return string.IsNullOrEmpty (_in_desc) ? _in_desc : Lang.TranslateFromDb (_in_desc);
        }
		set{ _in_desc=value;}
	}
	
}
