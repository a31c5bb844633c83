/// <summary>
/// Plain holder for one map activity entry: id, display name and icon path.
/// </summary>
public class MapActConfigData
{
	public int id;

	public string name;

	public string iconPath;

	public MapActConfigData(int _id, string _name, string _iconPath)
	{
		this.id = _id;
		this.name = _name;
		this.iconPath = _iconPath;
	}
}
