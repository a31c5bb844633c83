/*
 * Config row for a jump whose area_group text is turned into a cached set of area ids on the first
 * read of AreaSet.
 */
using System.Linq;

public partial class cfg_act_2108_stargate_move
{
    private System.Collections.Generic.HashSet<int> _areaSet;

    public int id { get; set; }

    public int left_times { get; set; }

    /// <summary>
    /// 跳转 区域
    /// </summary>
    public string area_group { get; set; }

    /// <summary>
    /// 跳转消耗道具
    /// </summary>
    public string cost_item { get; set; }

    public System.Collections.Generic.HashSet<int> AreaSet
    {
        get
        {
            // The set is built once and then reused, so later changes to area_group are not seen.
            // For example, "3,5,3" yields {3,5}, while an empty or non-numeric entry throws.
            if (null == _areaSet)
            {
                _areaSet = new System.Collections.Generic.HashSet<int>();
                int[] items = area_group.Split(',').Select(int.Parse).ToArray();
                for (int i = 0; i < items.Length; i++)
                {
                    _areaSet.Add(items[i]);
                }
            }
            return _areaSet;
        }
    }
}
