/*
 * Item records in several server shapes, each exposed through IItemData as id, count and an extra
 * value. P_Item can also be built from a pipe-separated string such as "1001|5|2", which SetData
 * splits into id, count, extra and an optional extra2.
 */
using System;

public class P_Item : IItemData
{
    /// <summary>
    /// 物品
    /// </summary>
    public int id;
    /// <summary>
    /// 需要数量
    /// </summary>
    public int count;
    /// <summary>
    /// 额外参数1
    /// </summary>
    public int extra;
    /// <summary>
    /// 额外参数2
    /// </summary>
    public int extra2;


    public int Id
    {
        get { return id; }
    }

    public int Num
    {
        get { return count; }
    }

    public int Extra
    {
        get { return extra; }
    }

    public P_Item(int setId, int setCount, int setParam3,int setParam4 = -1)
    {
        this.id = setId;
        this.count = setCount;
        this.extra = setParam3;
        extra2 = setParam4;
    }
    /// <summary>
    /// This overload leaves extra2 at its default 0, whereas the parameterless constructor sets it
    /// to -1.
    /// </summary>
    public P_Item(int setId, int setCount, int setParam3 )
    {
        this.id = setId;
        this.count = setCount;
        this.extra = setParam3;
    }
    public P_Item(int setId, int setCount)
    {
        this.id = setId;
        this.count = setCount;
        this.extra = -1;
    }
    public P_Item()
    {
        this.id = 0;
        this.count = 0;
        this.extra = -1;
        extra2 = -1;
    }

    public P_Item(string item)
    {
        // Null or empty text gives id 0, count 0 and extra -1, with extra2 left at 0. The result
        // of SetData is ignored, so a malformed string leaves whatever fields did parse.
        if (string.IsNullOrEmpty(item))
        {
            this.id = 0;
            this.count = 0;
            this.extra = -1;
            return;
        }

        SetData(item);
    }

    public bool SetData(string item)
    {
        // "1001|5" sets id 1001 and count 5 and leaves extra untouched. "1001|5|2|7" also sets
        // extra 2 and extra2 7. A single field returns false. A failed TryParse writes 0 to its
        // field and stops the chain, so later fields keep their old values.
        string[] strArrs = item.Split('|');
        if (strArrs.Length == 2) 
        { 
            return int.TryParse(strArrs[0], out id)
                && int.TryParse(strArrs[1], out count);
        }
        if (strArrs.Length == 3)
        {
            return int.TryParse(strArrs[0], out id)
                && int.TryParse(strArrs[1], out count)
                && int.TryParse(strArrs[2], out extra);
        }
        if (strArrs.Length >= 4)
        {
            // extra2 is read with int.Parse before the other fields, so a non-numeric fourth field
            // throws instead of returning false; fields after the fourth are ignored.
            extra2 = int.Parse(strArrs[3]);
            return int.TryParse(strArrs[0], out id)
                && int.TryParse(strArrs[1], out count)
                && int.TryParse(strArrs[2], out extra);
        }

        return false;
    }
}

public class P_Item2: IItemData
{
    public int id;
    public int count;
    public int rate; //资源产出率

    #region Implementation of IItemData

    public int Id
    {
        get { return id; }
    }

    public int Num
    {
        get { return count; }
    }

    public int Extra
    {
        get { return rate; }
    }

    #endregion
}

//联盟商店
public class P_Item3: IItemData
{
    public int itemid;
    public int count;

    #region Implementation of IItemData

    public int Id
    {
        get { return itemid; }
    }

    public int Num
    {
        get { return count; }
    }

    /// <summary>
    /// No member of this class assigns Extra, so it reads 0.
    /// </summary>
    public int Extra { get; private set; }

    #endregion
}

//一元购连胜经许领取奖励返回数据结构
public class P_Item5
{
    public P_Item3[] get_items;
    public string Title;
}

public class P_Item6 //时间级buff
{
    public int id;
    public long count;
}
