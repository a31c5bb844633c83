/*
 * Holds one department node configuration row and turns its packed string columns into integer
 * arrays the first time each is read. Both parsed results are cached, so later changes to
 * attribute or active_item are not reflected.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class cfg_department_node
{
    public int id { get; set; }//结点ID
    public int dept_id { get; set; }//研究所ID
    public int round { get; set; }//结点轮次
    public int pos_x { get; set; }//X轴
    public int pos_y { get; set; }//Y轴
    public string active_item { get; set; }//激活材料
    public string attribute { get; set; }//属性加成
    public int target_ship_type { get; set; }//关联舰种
    public string icon { get; set; }//图标
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }//描述
    public List<int> NearNodes;
    
    private List<int[]> _buffList;
    

    /// <summary>
    /// Splits attribute on commas, then each part on '|'; for example "1|20,3|5" gives {1,20} and
    /// {3,5}. Any non-numeric piece makes int.Parse throw.
    /// </summary>
    public List<int[]> BuffList
    {
        get
        {
            if (_buffList == null)
            {
                _buffList = new List<int[]>();
                foreach (var s in attribute.Split(','))
                {
                    var b = s.Split('|').Select(int.Parse).ToArray();
                    _buffList.Add(b);
                }
            }
            return _buffList;
        }
    }
    
    private int[] _cost;

    public int[] Cost
    {
        get
        {
            if (_cost == null)
            {
                _cost = active_item.Split('|').Select(int.Parse).ToArray();
            }
            return _cost;
        }
    }
}
