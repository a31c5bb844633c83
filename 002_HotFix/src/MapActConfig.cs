/*
 * Builds a lookup of map activity entries keyed by integer id the first time Get is read, and
 * caches it in a static field. Each entry holds a localized name and an icon path. ClearCache
 * drops the cache, so the next Get rebuilds it and calls Lang.Get again.
 */
using System.Collections.Generic;

public class MapActConfig
{
	private static Dictionary<int, MapActConfigData> _list;

	public static Dictionary<int, MapActConfigData> Get
	{
		get
		{
			if (MapActConfig._list == null)
			{
				Dictionary<int, MapActConfigData> dictionary = new Dictionary<int, MapActConfigData>();
				dictionary.Add(10001, new MapActConfigData(10001, Lang.Get("跨域夺星"), "World/Button/btn_310"));
				dictionary.Add(10002, new MapActConfigData(10002, Lang.Get("跨域歼敌"), "World/Button/btn_311"));
				dictionary.Add(20001, new MapActConfigData(20001, Lang.Get("叛军暴乱"), "World/Button/btn_297"));
				dictionary.Add(20002, new MapActConfigData(20002, Lang.Get("叛军暴乱"), "World/Button/btn_298"));
				dictionary.Add(2012, new MapActConfigData(20002, Lang.Get("海盗加速"), "World/Button/btn_453"));
				MapActConfig._list = dictionary;
			}
			return MapActConfig._list;
		}
	}

	public static void ClearCache()
	{
		MapActConfig._list = null;
	}
}
