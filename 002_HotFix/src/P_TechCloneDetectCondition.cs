/*
 * Plain data class holding a ship id, qua, oldQua, type, count and a tech clone id string.
 */
using UnityEngine;

#region Networking

public class P_TechCloneDetectCondition
{
    public int ship_id;
    public int qua;

    public int oldQua;
    public int type;
    public int count;
    public string techCloneId;
}
#endregion
