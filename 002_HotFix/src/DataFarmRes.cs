/*
 * Holds cfg_user_map_res rows by id; GetDetail returns a row, or null for an unknown id.
 */
using System.Collections.Generic;
public class DataFarmRes
{
    private Dictionary<int, cfg_user_map_res> farmreslist;
    public void Init(Dictionary<int, cfg_user_map_res> data)
    {
        farmreslist = data;
    }

    public cfg_user_map_res GetDetail(int id)
    {
        cfg_user_map_res cfg;
        farmreslist.TryGetValue(id, out cfg);
        return cfg;
    }
}
