/*
 * Holds one sandbox matrix as the server sends it and turns its comma-separated attribute strings
 * into integer lists through InitData. The two small classes at the end pair an updated matrix
 * with a cost string, for the reform and perpetuate replies.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 单个沙盒矩阵
/// </summary>
public class P_StationMatrix
{
    public int id;
    public int itemid;//模板
    public int slot_index;//当前插槽
    public string attr;//属性
    public string temp_attr;//缓存属性
    public int ts;//过期时间
    public bool isNew = true;//是否是新矩阵

    public List<int> Attr;//属性
    public List<int> TempAttr;//缓存属性

    public bool IsPermanent()
    {
        // A ts of 0 marks a matrix with no expiry.
        return ts == 0;
    }

    //解析属性字符串
    public void InitData()
    {
        // Temp attributes are parsed first, so TempAttr is still rebuilt when InitAttr then throws
        // on an empty or malformed attr.
        InitTempAttr();
        InitAttr();
    }

    private void InitAttr()
    {
        if (Attr != null)
        {
            Attr.Clear();
        }
        else
        {
            Attr = new List<int>(6);
        }

        if (string.IsNullOrEmpty(attr))
        {
            throw new Exception("attr should not nullid=" + id);
        }
        // Each entry must parse as an int: "12,40" gives [12, 40], while "12,,40" throws because
        // the empty middle entry fails TryParse.
        string[] arr = attr.Split(',');
        for (int i = 0, length = arr.Length; i < length; i++)
        {
            int buffId;
            if (!int.TryParse(arr[i], out buffId))
            {
                throw new Exception("attr format error attr =" + attr + " id=" + id);
            }
            Attr.Add(buffId);
        }
    }

    private void InitTempAttr()
    {
        if (TempAttr != null)
        {
            TempAttr.Clear();
        }
        else
        {
            TempAttr = new List<int>();
        }

        // Unlike attr, a null or empty temp_attr is allowed and just leaves TempAttr empty.
        if (!string.IsNullOrEmpty(temp_attr))
        {
            string[] arr = temp_attr.Split(',');
            for (int i = 0, length = arr.Length; i < length; i++)
            {
                int buffId;
                if (!int.TryParse(arr[i], out buffId))
                {
                    throw new Exception("temp_attr format error temp_attr =" + temp_attr + " id=" + id);
                }
                TempAttr.Add(buffId);
            }
        }
    }
}

public class P_ReformStationMatrix
{
    public string cost_item;
    public P_StationMatrix info;
}
public class P_PerpetuateStationMatrix
{
	public string cost_item;
	public P_StationMatrix info;
}
