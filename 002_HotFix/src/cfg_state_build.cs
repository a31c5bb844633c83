using UnityEngine;

/// <summary>
/// State building level row for a season with resource costs, exp and face.
/// </summary>
public class cfg_state_build
{
	/// <summary>
	/// lv
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// season
	/// </summary>
	public int season{ get; set; }

	/// <summary>
	/// build
	/// </summary>
	public int build{ get; set; }

	/// <summary>
	/// metal
	/// </summary>
	public int metal{ get; set; }

	/// <summary>
	/// crystal
	/// </summary>
	public int crystal{ get; set; }

	/// <summary>
	/// energy
	/// </summary>
	public int energy{ get; set; }

	/// <summary>
	/// exp
	/// </summary>
	public int exp{ get; set; }

    public int face { get; set; }
}
