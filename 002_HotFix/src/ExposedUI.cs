/*
 * Shows or hides a clickable highlight on UI buttons according to the guide marks that currently
 * exist. Expose asks the object's Check and then calls AddEffect or RemoveEffect, so calling it
 * again after the marks change brings the button's effect back in line. The two structs differ
 * only in their Check rules and effect id. Each looks for an existing effect on the button's
 * transform before acting, so repeated calls do not stack effects.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExposedUI
{
    /// <summary>
    /// The generic constraint lets struct implementations be called without boxing.
    /// </summary>
    public static void Expose<T>(T obj) where T : IExposedObj
    {
        if (obj.Check())
        {
            obj.AddEffect();
        }
        else
        {
            obj.RemoveEffect();
        }

    }
}

public struct S_BuildingEntryButton : IExposedObj
{
    private Button _btn;
    private int _entryType;
    private int _buildingPos;

    public S_BuildingEntryButton(Button btn, int pos, int type)
    {
        _btn = btn;
        _buildingPos = pos;
        _entryType = type;
    }

    /// <summary>
    /// Returns true in three cases. First, an enter-building mark accepts this position and type;
    /// type 0 also requires that the building is not under construction. Second, for type 0, an
    /// upgrade-buildings mark accepts the position. Third, for type 0, an upgrade-same-building
    /// mark lists the position. Any type other than 0 can pass only through the first case.
    /// </summary>
    public bool Check()
    {
        if (SingletonMark<M_EnterBuilding>.Exist())
        {
            var b = SingletonMark<M_EnterBuilding>.TryGetMark().CheckBuildingEntryButton(_buildingPos, _entryType);
            if (b)
            {
                if (_entryType == 1 || (!Singleton<BuildingTeamInfo>.Instance.IsConstructing(_buildingPos) && _entryType == 0))
                {
                    return true;
                }
            }
        }

        if (_entryType == 0 && SingletonMark<M_UpgradeBuildings>.Exist() && SingletonMark<M_UpgradeBuildings>.TryGetMark().CheckBuildingEntryButton(_buildingPos))
        {
            return true;
        }

        var r = SingletonMark.TryGetMark<M_UpgradeSameBuilding>();
        if (r != null)
        {
            if (_entryType == 0 && r.Poses.Contains(_buildingPos))
            {
                return true;
            }
        }

        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1039);
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1039).OnLayer(10);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1039);
        if (effect != null)
        {
            effect.DestroyEffect();
        }
    }
}

public struct S_ResearchItemBtn : IExposedObj
{
    private int _tid;
    private Button _btn;

    public S_ResearchItemBtn(Button btn, int tid)
    {
        _btn = btn;
        _tid = tid;
    }

    /// <summary>
    /// Returns true only while a tech-research mark exists and its _tid equals this button's id.
    /// </summary>
    public bool Check()
    {
        var r = SingletonMark.TryGetMark<M_TechResearch>();
        if (r != null)
        {
            if (r._tid == _tid)
            {
                return true;
            }
        }
        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1001);
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1001);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1001);
        if (effect != null)
        {
            effect.DestroyEffect();
        }
    }
}
