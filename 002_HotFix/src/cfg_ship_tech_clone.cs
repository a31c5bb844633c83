using System.Collections.Generic;

/// <summary>
/// Ship tech clone row with string id; GetAttri gives its nonzero stats by attribute type.
/// </summary>
public class cfg_ship_tech_clone
{
	/// <summary>
	/// id
	/// </summary>
	public string id{ get; set; }

	/// <summary>
	/// type
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// ship_id
	/// </summary>
	public int ship_id{ get; set; }

    private string _name;

	/// <summary>
	/// name
	/// </summary>
	public string name{
        get{ return Lang.TranslateFromDb(_name); }
        set{ _name = value; }
    }

	/// <summary>
	/// condition
	/// </summary>
	public string condition{ get; set; }

    private string _desc;
	/// <summary>
	/// desc
	/// </summary>
	public string desc{
        get{ return Lang.TranslateFromDb(_desc); }
        set{ _desc = value; }
    }

	/// <summary>
	/// pro_id
	/// </summary>
	public int pro_id{ get; set; }

	/// <summary>
	/// cannon
	/// </summary>
	public int cannon{ get; set; }

	/// <summary>
	/// laser
	/// </summary>
	public int laser{ get; set; }

	/// <summary>
	/// missile
	/// </summary>
	public int missile{ get; set; }

	/// <summary>
	/// plane
	/// </summary>
	public int plane{ get; set; }

	/// <summary>
	/// shield
	/// </summary>
	public int shield{ get; set; }

	/// <summary>
	/// anti_aircraft
	/// </summary>
	public int anti_aircraft{ get; set; }

	/// <summary>
	/// hp
	/// </summary>
	public int hp{ get; set; }

	/// <summary>
	/// need_qua
	/// </summary>
	public int need_qua{ get; set; }

    /// <summary>
    /// Builds a new lookup on each call; zero stats are left out.
    /// </summary>
    public Dictionary<ShipAttributeType, int> GetAttri()
    {
        Dictionary<ShipAttributeType, int> dicAttrib = new Dictionary<ShipAttributeType, int>();

        // Only the first nonzero of cannon, laser, missile and plane is taken, so later ones are
        // skipped.
        if (cannon != 0)
        {
            // Cannon is stored under Laser and missile under AirCraft, so each pair shares one
            // key.
            dicAttrib.Add(ShipAttributeType.Laser, cannon);
        }
        else if (laser != 0)
        {
            dicAttrib.Add(ShipAttributeType.Laser, laser);
        }
        else if (missile != 0)
        {
            dicAttrib.Add(ShipAttributeType.AirCraft, missile);
        }
        else if (plane != 0)
        {
            dicAttrib.Add(ShipAttributeType.AirCraft, plane);
        }

        // Shield, hp and anti-air are added independently of the weapon chain.
        if (shield != 0)
        {
            dicAttrib.Add(ShipAttributeType.Shield, shield);
        }

        if (hp != 0)
        {
            dicAttrib.Add(ShipAttributeType.Hp, hp);
        }

        if(anti_aircraft != 0)
        {
            dicAttrib.Add(ShipAttributeType.AntiAir, anti_aircraft);
        }
        return dicAttrib;

    }


}
