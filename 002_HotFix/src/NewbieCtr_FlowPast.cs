/*
 * Defines the newbie-guide steps, each a GuideFlow built from a raw parameter array whose entries
 * from index 1 onward are read with Convert.ToInt32. Most constructors place a marker through an
 * M_ type's Mark call. Start then either triggers the step's action or calls OnFinish at once, and
 * Update polls each frame for the awaited scene or dialog, calling OnFinish when it appears.
 * OnKill removes the marker and destroys or hides clickable effects found by fixed tags. Camera
 * moves and dialogs that take a callback receive OnFinish, so the step ends when they complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////
public class G_MoveToBuilding : GuideFlow
{
    private int _building_pos;

    /// <summary>
    /// Parameter 1 is the building position. The clickable effect is shown only when the marker for
    /// that position reports CheckItem true, but OnKill removes the effect and the marker either
    /// way.
    /// </summary>
    public G_MoveToBuilding(int mid, string str) : base(mid, str)
    {
        _building_pos = Convert.ToInt32(_rawParams[1]);
        if (M_MoveToBuilding.Mark(_building_pos).CheckItem())
        {
            _BuildingManager.Instance.ShowClickableEffect(_building_pos);
        }
    }

    /// <summary>
    /// When the building's base type maps to another scene than the current one, the scene is
    /// switched first. The camera move starts right after, and OnFinish runs when the move calls
    /// back.
    /// </summary>
    protected override void Start()
    {
        _GameSceneManager vInst = _GameSceneManager.Instance;
        string sceceName = GameRules.BaseTypeToSceneName(Cfg.Building.GetBaseTypeByPos(_building_pos));
        if (vInst.CurrentScene.Name != sceceName)
        {
            vInst.SwitchScene(sceceName);
        }
        _CityMoveHelper.Instance.MoveToTargetBuildingPos(_building_pos, new Action(OnFinish));
    }
    public override void OnKill()
    {
        _BuildingManager.Instance.RemoveClickableEffect(_building_pos);
        SingletonMark<M_MoveToBuilding>.Remove();
    }
}

////////////////////////////////////////////////////////////////
public class G_Conversation : GuideFlow
{
    /// <summary>
    /// Holds every parameter from index 1 on, in order, as the conversation ids passed to the
    /// novice dialog.
    /// </summary>
    private List<int> _ids = new List<int>(4);

    public G_Conversation(int mid, string str) : base(mid, str)
    {
        for (int i = 1; i < _rawParams.Length; ++i)
        {
            _ids.Add(Convert.ToInt32(_rawParams[i]));
        }
    }

    protected override void Start()
    {
        // The step ends only when the dialog invokes the OnFinish callback.
        DialogManager.Show<_D_NoviceBoot>().OnShow(_ids, new Action(OnFinish));
    }
}

////////////////////////////////////////////////////////////////
public class G_WaitOpenBuilding : GuideFlow
{
    private int _buildingPos;
    private int _tabIndex;

    public G_WaitOpenBuilding(int mid, string str) : base(mid, str)
    {
        _buildingPos = Convert.ToInt32(_rawParams[1]);
        _tabIndex = Convert.ToInt32(_rawParams[2]);

        // A negative tab index targets the top building panel and marks type 0. Any other index
        // targets that tab of the building's own dialog and marks type 1.
        int vType = _tabIndex < 0 ? 0 : 1;
        M_EnterBuilding.Mark(_buildingPos, vType);
    }

    /// <summary>
    /// When the awaited panel is already open, the building is not clicked again; for type 0 this
    /// means the top panel is showing this same position. Otherwise the building item, if found, is
    /// clicked to open it.
    /// </summary>
    protected override void Start()
    {
        if (_tabIndex < 0)
        {
            _D_Top_Building vTop = DialogManager.GetInstanceOfDialog<_D_Top_Building>();
            if (DialogManager.IsDialogShown<_D_Top_Building>() && vTop != null && vTop.BuildingPos == _buildingPos)
            {
                return;
            }
        }
        else
        {
            if (DialogManager.IsDialogShown(BuildingDialog.GetDialogType(_buildingPos).Name))
            {
                return;
            }
        }

        BuildingItem vBuilding = _BuildingManager.Instance.FindBuildingItem(_buildingPos);
        if (vBuilding != null)
        {
            vBuilding.OnClick();
        }
    }

    /// <summary>
    /// For the top panel, the step finishes only when the panel shows this building position. For a
    /// building dialog, any shown dialog of that type finishes the step; before that, it switches
    /// to the wanted tab when the dialog casts to BuildingDialog and is on another tab.
    /// </summary>
    public override void Update()
    {
        if (_tabIndex < 0)
        {
            if (DialogManager.IsDialogShown("_D_Top_Building"))
            {
                _D_Top_Building dlg = DialogManager.GetInstanceOfDialog<_D_Top_Building>();
                if (dlg != null && dlg.BuildingPos == _buildingPos)
                {
                    OnFinish();
                }
            }
        }
        else
        {
            Type vType = BuildingDialog.GetDialogType(_buildingPos);
            if (DialogManager.IsDialogShown(vType.Name))
            {
                BuildingDialog vDlg = DialogManager.GetInstanceOfDialog(vType.Name) as BuildingDialog;
                if (vDlg != null && vDlg.GetCurrentTabIndex() != _tabIndex)
                {
                    vDlg.SwitchTab(_tabIndex);
                }
                OnFinish();
            }
        }
    }

    public override void OnKill()
    {
        SingletonMark<M_EnterBuilding>.Remove();

        // Every clickable effect tagged 1039 is destroyed along with the enter-building marker.
        var vClickEffects = EffectManager.FindEffects<EffectDialogClickable>(1039);
        for (int i = 0; i < vClickEffects.Count; ++i)
        {
            vClickEffects[i].DestroyEffect();
        }
    }
}

////////////////////////////////////////////////////////////////
public class G_TechResearch : GuideFlow
{
    public G_TechResearch(int mid, string str) : base(mid, str)
    {
        M_TechResearch.Mark(Convert.ToInt32(_rawParams[1]));
    }

    /// <summary>
    /// Finishes at once, leaving the constructor's marker in place. OnKill removes that marker, all
    /// tag-1001 clickable effects and the single effect tagged 1048.
    /// </summary>
    protected override void Start()
    {
        OnFinish();
    }

    public override void OnKill()
    {
        SingletonMark<M_TechResearch>.Remove();

        var vClickEffects = EffectManager.FindEffects<EffectDialogClickable>(1001);
        for (int i = 0; i < vClickEffects.Count; ++i)
        {
            vClickEffects[i].DestroyEffect();
        }

        EffectDialogClickable vEff = EffectManager.FindEffectByTag<EffectDialogClickable>(1048);
        if (vEff != null)
        {
            vEff.DestroyEffect();
        }
    }
}

////////////////////////////////////////////////////////////////
public class G_GoToRebel : GuideFlow
{
    public G_GoToRebel(int mid, string str) : base(mid, str)
    {
        // Parameter 1 goes to the M_AtkRebel marker. Start finishes immediately, and OnKill clears
        // the marker and all tag-1010 effects.
        M_AtkRebel.Mark(Convert.ToInt32(_rawParams[1]));
    }
    protected override void Start()
    {
        OnFinish();
    }
    public override void OnKill()
    {
        SingletonMark<M_AtkRebel>.Remove();

        var vClickEffects = EffectManager.FindEffects<EffectDialogClickable>(1010);
        for (int i = 0; i < vClickEffects.Count; ++i)
        {
            vClickEffects[i].DestroyEffect();
        }
    }
}

////////////////////////////////////////////////////////////////
public class G_SweepRebel : GuideFlow
{
    public G_SweepRebel(int mid, string str) : base(mid, str)
    {
        // Same pattern with M_SweepRebel; OnKill destroys only the single effect tagged 1033.
        M_SweepRebel.Mark(Convert.ToInt32(_rawParams[1]));
    }
    protected override void Start()
    {
        OnFinish();
    }
    public override void OnKill()
    {
        SingletonMark<M_SweepRebel>.Remove();

        EffectDialogClickable vEff = EffectManager.FindEffectByTag<EffectDialogClickable>(1033);
        if (vEff != null)
        {
            vEff.DestroyEffect();
        }
    }
}

////////////////////////////////////////////////////////////////
public class G_ShipSetAtk : GuideFlow
{
    public G_ShipSetAtk(int mid, string str) : base(mid, str)
    {
        // Parameters 1 and 2 go to the two-argument Mark overload, whereas G_AnyShipSetAtk uses
        // the one-argument overload with parameter 1 only.
        int mapId = Convert.ToInt32(_rawParams[1]);
        int tabIndex = Convert.ToInt32(_rawParams[2]);
        M_ShipSetAtk.Mark(mapId, tabIndex);
    }
    protected override void Start()
    {
        OnFinish();
    }
    public override void OnKill()
    {
        SingletonMark<M_ShipSetAtk>.Remove();

        // Clickable effects with both tag 1002 and tag 1003 are destroyed.
        var vClickEffects = EffectManager.FindEffects<EffectDialogClickable>(1002);
        for (int i = 0; i < vClickEffects.Count; ++i)
        {
            vClickEffects[i].DestroyEffect();
        }

        vClickEffects = EffectManager.FindEffects<EffectDialogClickable>(1003);
        for (int i = 0; i < vClickEffects.Count; ++i)
        {
            vClickEffects[i].DestroyEffect();
        }
    }
}


////////////////////////////////////////////////////////////////
public class G_AnyShipSetAtk : GuideFlow
{
    public G_AnyShipSetAtk(int mid, string str) : base(mid, str)
    {
        M_ShipSetAtk.Mark(Convert.ToInt32(_rawParams[1]));
    }
    protected override void Start()
    {
        OnFinish();
    }
    public override void OnKill()
    {
        SingletonMark<M_ShipSetAtk>.Remove();
    }
}

////////////////////////////////////////////////////////////////
public class G_ChargeSoldiers : GuideFlow
{
    public G_ChargeSoldiers(int mid, string str) : base(mid, str)
    {
        // Takes no parameters and overrides neither Start nor Update, so both keep GuideFlow's
        // behaviour.
        M_ChargeSoldiers.Mark();
    }
    public override void OnKill()
    {
        SingletonMark<M_ChargeSoldiers>.Remove();

        var vClickEffects = EffectManager.FindEffects<EffectDialogClickable>(1004);
        for (int i = 0; i < vClickEffects.Count; ++i)
        {
            vClickEffects[i].DestroyEffect();
        }
    }
}

////////////////////////////////////////////////////////////////
public class G_BuildingTeam : GuideFlow
{
    public G_BuildingTeam(int mid, string str) : base(mid, str)
    {
        M_BuildingTeam.Mark();
    }

    public override void OnKill()
    {
        SingletonMark<M_BuildingTeam>.Remove();

        // The tag-1006 button effect is hidden rather than destroyed.
        RectBtnEffect vEffect = EffectManager.FindEffectByTag<RectBtnEffect>(1006);
        if (vEffect != null)
        {
            vEffect.HideEffect();
        }
    }
}

////////////////////////////////////////////////////////////////
public class G_EnterScene : GuideFlow
{
    /// <summary>
    /// Scene selector as checked in Update: 1 World, 2 City, 3 the _D_Stages dialog, 4 Asteroid, 5
    /// Moon, 6 DeadStar.
    /// </summary>
    private int _type;

    public G_EnterScene(int mid, string str) : base(mid, str)
    {
        _type = Convert.ToInt32(_rawParams[1]);
    }
    /// <summary>
    /// Only types 1, 2 and 6 add a hint effect, and only while the current scene is not yet the
    /// target; types 3 to 5 add none.
    /// </summary>
    protected override void Start()
    {
        _GameSceneManager vInst = _GameSceneManager.Instance;
        if (_type == 1)
        {
            if (vInst.CurrentScene.Name != "World")
            {
                _MainMenu.Instance.AddEffectToSpaceBaseBtn(_type);
            }
        }
        else if (_type == 2)
        {
            if (vInst.CurrentScene.Name != "City")
            {
                _MainMenu.Instance.AddEffectToSpaceBaseBtn(_type);
            }
        }
        else if (_type == 6)
        {
            if (vInst.CurrentScene.Name != "DeadStar")
            {
                _CityOutline.Instance.AddEffectToOpenOutlineBtn(_type);
                _CityOutlinePanel.Instance.AddEffectToSwitchDeadStarBtn(_type);
            }
        }
    }

    /// <summary>
    /// Once the target scene is current (for type 3, once _D_Stages is shown), the type is sent
    /// with switchToCityOrWorld. The step then finishes right away, without waiting for the empty
    /// reply handler. A type outside 1 to 6 never finishes here.
    /// </summary>
    public override void Update()
    {
        _GameSceneManager vInst = _GameSceneManager.Instance;
        switch (_type)
        {
            case 1:
                if (vInst.CurrentScene.Name == "World")
                {
                    Rpc.SendWithTouchBlocking<P_None>("switchToCityOrWorld", Json.ToJsonString(new object[] { _type }), data =>
                    {

                    });
                    OnFinish();
                }
                break;

            case 2:
                if (vInst.CurrentScene.Name == "City")
                {
                    Rpc.SendWithTouchBlocking<P_None>("switchToCityOrWorld", Json.ToJsonString(new object[] { _type }), data =>
                    {

                    });
                    OnFinish();
                }
                break;

            case 3:
                if (DialogManager.IsDialogShown<_D_Stages>())
                {
                    Rpc.SendWithTouchBlocking<P_None>("switchToCityOrWorld", Json.ToJsonString(new object[] { _type }), data =>
                    {

                    });
                    OnFinish();
                }
                break;

            case 4:
                if (vInst.CurrentScene.Name == "Asteroid")
                {
                    Rpc.SendWithTouchBlocking<P_None>("switchToCityOrWorld", Json.ToJsonString(new object[] { _type }), data =>
                    {

                    });
                    OnFinish();
                }
                break;


            case 5:
                if (vInst.CurrentScene.Name == "Moon")
                {
                    Rpc.SendWithTouchBlocking<P_None>("switchToCityOrWorld", Json.ToJsonString(new object[] { _type }), data =>
                    {

                    });
                    OnFinish();
                }
                break;

            case 6:
                if (vInst.CurrentScene.Name == "DeadStar")
                {
                    Rpc.SendWithTouchBlocking<P_None>("switchToCityOrWorld", Json.ToJsonString(new object[] { _type }), data =>
                    {

                    });
                    OnFinish();
                }
                break;
        }
    }
}

////////////////////////////////////////////////////////////////
public class G_RescueShip : GuideFlow
{
    private int _index;
    /// <summary>
    /// Fixed at 1 and used both to register the guide ship and to find it again in Start.
    /// </summary>
    private int _type = 1;

    public G_RescueShip(int mid, string str) : base(mid, str)
    {
        _index = Convert.ToInt32(_rawParams[1]);

        _CityGuideShip.Instance.OnGuideShip(_type, _index);
    }

    protected override void Start()
    {
        // Finds the ship registered in the constructor, shows its clickable effect and moves the
        // camera to its move target, finishing when the move calls back.
        _RescueShipItem vRescueShipItem = _CityGuideShip.Instance.FindGuideShip(_type, _index).gameObject.GetBehaviour<_RescueShipItem>();
        vRescueShipItem.OnShowClickableEffect();
        _CityMoveHelper.Instance.MoveToTargetBuilding(vRescueShipItem.MoveTarget, new Action(OnFinish));
    }

    public override void OnKill()
    {
    }
}

////////////////////////////////////////////////////////////////
public class G_SoldierEmploy : GuideFlow
{
    public G_SoldierEmploy(int mid, string str) : base(mid, str)
    {
        // The employ marker is placed only when there is no Soldier1 entry. OnKill removes it and
        // the tag-1007 effects regardless.
        if (Uinfo.Instance.Produce.Soldier1.Infos.Count == 0)
        {
            M_SoldierEmploy.Mark();
        }
    }
    protected override void Start()
    {
        OnFinish();
    }
    public override void OnKill()
    {
        SingletonMark<M_SoldierEmploy>.Remove();

        var vClickEffects = EffectManager.FindEffects<EffectDialogClickable>(1007);
        for (int i = 0; i < vClickEffects.Count; ++i)
        {
            vClickEffects[i].DestroyEffect();
        }
    }
}

////////////////////////////////////////////////////////////////
public class G_WaitOpenDialog : GuideFlow
{
    private Type _type;
    public G_WaitOpenDialog(int mid, string str) : base(mid, str)
    {
        int vTag = Convert.ToInt32(_rawParams[1]);
        // The dialog type is resolved once from the tag parameter. Update finishes the step as
        // soon as a dialog with that type's name is shown.
        _type = MissionUtils.GetDialogTypeByTag(vTag);
    }

    public override void Update()
    {
        if (DialogManager.IsDialogShown(_type.Name))
        {
            OnFinish();
        }
    }
}
