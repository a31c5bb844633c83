/*
 * Singleton mark collecting building positions for upgrading several buildings of the same kind.
 * Mark(list) replaces the current mark with one holding the given list. Mark(pos) reuses the
 * registered mark, or creates an empty one if none exists, and appends the position, so duplicates
 * are kept.
 */
using System.Collections.Generic;

/// <summary>
/// 升级相同的建筑几个
/// </summary>
public class M_UpgradeSameBuilding : SingletonMark<M_UpgradeSameBuilding>
{
    public List<int> Poses { get; private set; }

    private M_UpgradeSameBuilding(List<int> pos)
    {
        Poses = pos;
    }

    public static M_UpgradeSameBuilding Mark(List<int> poses)
    {
        M_UpgradeSameBuilding mark = new M_UpgradeSameBuilding(poses);
        AddMark(mark);
        return mark;
    }

    public static M_UpgradeSameBuilding Mark(int pos)
    {
        M_UpgradeSameBuilding mark = TryGetMark<M_UpgradeSameBuilding>();
        if (mark == null)
        {
            mark = new M_UpgradeSameBuilding(new List<int>());
            AddMark(mark);
        }

        mark.Poses.Add(pos);

        return mark;
    }
}
