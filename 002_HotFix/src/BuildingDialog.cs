/*
 * Base dialog for building screens, where each subclass supplies its building type and position.
 * On create it subscribes to the construction-finish event and rewrites the level title, but only
 * for events whose position matches this dialog's building. UpdateBuildingTitleLv refreshes the
 * same title from the stored player level instead of an event. The static GetDialogType maps a
 * position's configured building type to the dialog class that opens it. Closing the dialog closes
 * the tab that is currently shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class BuildingDialog : DialogWithTabs
{
    public abstract int GetBuildingType();
    public abstract int GetBuildingPos();

    protected override void OnCreate()
    {
        base.OnCreate();
        AddObserver();
    }

    void AddObserver()
    {
        // Through AddEvent, so the listener stays while the cached dialog is closed and reopened
        // and is removed when the dialog is destroyed.
        AddEvent(EventCenter.Instance.ConstructingFinish, OnConstructingFinish);
    }

    /// <summary>
    /// Events for other building positions are ignored, and the level shown comes from the event
    /// itself rather than from player data.
    /// </summary>
    private void OnConstructingFinish(P_BuildingTeamInfo info)
    {
        if (info.building_pos == GetBuildingPos())
        {
            OnLvUpdate(info.building_level);
        }
    }

    void OnLvUpdate(int lv)
    {
        var name = Cfg.Building.GetBuildingName(GetBuildingPos());

        // Buildings of type 7 keep their title untouched. The name is looked up by position, not
        // by type.
        if (GetBuildingType() != 7) {
            cuh.Text("__TextLvTitle").text = Lang.Get("Lv.{0} {1}", lv, name);
        }
    }

    /// <summary>
    /// Reads the level from player building data, so the title can be set without waiting for a
    /// construction-finish event.
    /// </summary>
    protected void UpdateBuildingTitleLv()
    {
        int pos = GetBuildingPos();
        int lv = Uinfo.Instance.Building.GetBuildingLv(pos);
        OnLvUpdate(lv);
    }
    /// <summary>
    /// Types 21, 22 and 23 share the robot factory dialog. Any type not listed throws
    /// KeyNotFoundException, so only pass positions whose type has a dialog.
    /// </summary>
    public static System.Type GetDialogType(int buildingPos)
    {
        int buildingType = Cfg.Building.GetBuildingTypeByPos(buildingPos);

        switch (buildingType)
        {
            case 10:
                return typeof(_D_CommandCenter);
            case 30:
                return typeof(_D_Warehouse);
            case 21:
            case 22:
            case 23:
                return typeof(_D_RobotFactory);
            case 8:
                return typeof(_D_Shipyard);
            case 6:
                return typeof(_D_TechCenter);
            case 9:
                return typeof(_D_Mall);
            case 28:
                return typeof(_D_Workshop);
            case 12:
                return typeof(_D_StrategicArm);
            case 45:
                return typeof(_D_CaptainHome);
            case 46:
                return typeof(_D_BaseIntelligenceShip);
            case 11:
                return typeof(_D_Radar);
            default:
                throw new KeyNotFoundException("Undefined building click callback, buildingType=" + buildingType);
        }
    }

    protected override void OnClose()
    {
        // Only the current tab is closed, and nothing happens when TabHelper is null.
        TabHelper?.CloseCurrentTab();
    }
}
