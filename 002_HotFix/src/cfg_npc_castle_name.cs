/// <summary>
/// Castle row with translated names. Its coord_x and coord_y add a world_pos block offset to the
/// local pos, compute the result on first read and cache it.
/// </summary>
public class cfg_npc_castle_name
{
		public int pos_x { get; set; }
	public int pos_y { get; set; }
	public int world_pos { get; set; }
	public int castle_level { get; set; }

	private string _planet_name;
	public string planet_name
	{
		get{ return Lang.TranslateFromDb( _planet_name);}
		set{ _planet_name=value;}
	}

	private string _area_name;
	public string area_name
	{
		get{ return Lang.TranslateFromDb( _area_name);}
		set{ _area_name=value;}
	}

	private string _castle_type_name;
	public string castle_type_name
	{
		get{ return Lang.TranslateFromDb( _castle_type_name);}
		set{ _castle_type_name=value;}
	}

	/// <summary>
	/// -1 marks a value not yet computed; a negative result is recomputed on every read, and later
	/// pos changes are ignored.
	/// </summary>
	private int _coord_x = -1;
	public int coord_x
	{
		get
		{
			if (_coord_x < 0)
			{
				// Example: world_pos 7, pos_x 12 and pos_y 3 give coord_x 12 + 1*100 = 112 and
				// coord_y 3 + 2*100 = 203.
				_coord_x = pos_x + (world_pos / 5) * 100;
			}
			return _coord_x;
		}
	}

	private int _coord_y = -1;

	public int coord_y
	{
		get
		{
			if (_coord_y < 0)
			{
				_coord_y = pos_y + (world_pos % 5) * 100;
			}
			return _coord_y;
		}
	}
}
