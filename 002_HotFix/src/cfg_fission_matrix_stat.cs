/*
 * Holds one matrix stat row and turns its stat string into an id-to-count dictionary the first
 * time DicBuff is read or ResolveBuff is called.
 */
using System.Collections.Generic;

public class cfg_fission_matrix_stat
{
    public int id { get; set; }
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
    public string action_group { get; set; }
    public int type { get; set; }
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
    public string stat { get; set; }

    private Dictionary<int, int> _dicBuff;

    public Dictionary<int, int> DicBuff
    {
        get
        {
            if (_dicBuff == null)
            {
                ResolveBuff();
            }
            return _dicBuff;
        }
    }

    /// <summary>
    /// Runs only while the dictionary is null, so repeat calls do nothing. An empty stat leaves an
    /// empty dictionary, and a repeated id in stat makes Dictionary.Add throw.
    /// </summary>
    public void ResolveBuff()
    {
        if (_dicBuff == null)
        {
            _dicBuff = new Dictionary<int, int>();

            if (string.IsNullOrEmpty(stat))
            {
                return;
            }

            var items = GlobalUtils.ParseItem(stat);
            for (int i = 0, icount = items.Length; i < icount; i++)
            {
                var o = items[i];
                _dicBuff.Add(o.id, o.count);
            }
        }
    }
}
