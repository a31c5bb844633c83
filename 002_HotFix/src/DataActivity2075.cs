/*
 * Holds the maze node table, counts its nodes and, when Init runs, derives Row as the largest
 * second number among the comma-separated pos strings. GetRow and GetPos parse the second and
 * first field of a node's pos, found by a linear tid search.
 */
using System.Collections.Generic;

public class DataActivity2075
{
    private List<cfg_act_2075> _data;
    public int NodeCount;
    public int Row;

    public void Init(List<cfg_act_2075> data)
    {
        _data = data;
        NodeCount = _data.Count;
        CalculateRow();
    }

    public List<cfg_act_2075> GetAllData()
    {
        return _data;
    }

    /// <summary>
    /// Returns the first row with the tid, or null when none matches.
    /// </summary>
    public cfg_act_2075 GetData(int tid)
    {
	    for(int i=0;i<_data.Count;i++)
        {
            if (_data[i].tid == tid)
            {
                return _data[i];
            }
        }
	    return null;
    }
    
    public int GetRow(int tid)
    {
        return int.Parse(GetData(tid).pos.Split(',')[1]);
    }
    
    public int GetPos(int tid)
    {
        return int.Parse(GetData(tid).pos.Split(',')[0]);
    }

    public string GetReward()
    {
        return "";
    }

    /// <summary>
    /// è®¡ç®—è¿·å®«è¡Œæ•°
    /// </summary>
    private void CalculateRow()
    {
        if (_data == null || _data.Count <= 0)
        {
            Row = 0;
            return;
        }

        // Keeps the largest row number seen. Example: pos values 3,2 and 1,5 give Row 5.
        for (int i = 0; i < _data.Count; i++)
        {
            int row = int.Parse(_data[i].pos.Split(',')[1]);
            Row = row > Row ? row : Row;
        }
    }
    
}
