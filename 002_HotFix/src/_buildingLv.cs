/*
 * Shows a building's level number with a background and a level-up icon, all placed over the
 * building in world space. The three UI parts are assigned from outside before Init, which shifts
 * their parents to the building's position plus a per-type offset. Visibility needs the show-scene
 * flag, an active building and the caller's request together. When shown, the icon is refreshed
 * and the text is nudged aside to make room for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _buildingLv
{
    public Image Bg;
    public Image Icon;
    public Text TextLv;

    /// <summary>
    /// Text offsets: index 0 with no icon, index 1 moved 0.7 right when the icon shows.
    /// </summary>
    private static readonly Vector3[] _textPos = new[]
    {
        Vector3.zero,
        new Vector3(0.7f, 0, 0)
    };
    /// <summary>
    /// Offset per building type, added to the building's position; types not listed get a zero
    /// offset from TryGetValue.
    /// </summary>
    private static readonly Dictionary<int, Vector3> LvUiPositionMap = new Dictionary<int, Vector3>
    {
        {(int)Bh_Constructing.Barrack,new Vector3(-2f,-2.1f,0)},
        {8,new Vector3(0,-2.1f,0)},
        {7,new Vector3(0,-2.1f,0)},
        {30,new Vector3(0,-2.1f,0)},
        {21,new Vector3(0,-2.1f,0)},
        {22,new Vector3(0,-2.1f,0)},
        {23,new Vector3(0,-2.1f,0)},
        {9,new Vector3(0,-2.1f,0)},
        {6,new Vector3(1f,-2.1f,0)},
        {28,new Vector3(0,-2.1f,0)},
        {11,new Vector3(0,-2f,0)},
        {12,new Vector3(0,-2f,0)},
        {13,new Vector3(0,-2f,0)},
        {15,new Vector3(-2.5f,0,0)},
        {20,new Vector3(0,-9f,0)},
        {1,new Vector3(-0.5f,-2.1f,0)},
        {2,new Vector3(-0.5f,-2.1f,0)},
        {3,new Vector3(-0.5f,-2.1f,0)},
    };

    private int _buildingPos;
    private bool _inShowScene;

    public void Init(int buildingPos)
    {
        _buildingPos = buildingPos;

        InitBuildingLvPosition();
    }

    private void InitBuildingLvPosition()
    {
        LvUiPositionMap.TryGetValue(Cfg.Building.GetBuildingTypeByPos(_buildingPos),
            out var pos);
        var buildingPosition = _BuildingManager.Instance.FindBuildingEntity(_buildingPos).transform.position;

        // Adds to the parents' current positions rather than assigning them, so each further Init
        // moves them again.
        TextLv.transform.parent.position += buildingPosition + pos;
        Bg.transform.parent.position += buildingPosition + pos;
        Icon.transform.parent.position += buildingPosition + pos;
    }

    public void SetVisible(bool visible)
    {
        // All three must hold, so SetVisible(true) can't override a false show-scene flag or an
        // inactive building.
        bool active = _inShowScene && Singleton<BuildingInfo>.Instance.IsBuildingActive(_buildingPos) && visible;
        TextLv.gameObject.SetActive(active);
        Bg.gameObject.SetActive(active);
        Icon.gameObject.SetActive(active);

        if (active)
        {
            RefreshBuildingLvUpIcon();
        }
    }

    public void SetCanLvUpTag(bool canLvUp)
    {
        Icon.enabled = canLvUp;
        TextLv.transform.localPosition = _textPos[canLvUp ? 1 : 0];
    }

    /// <summary>
    /// 免费队列建造队伍关卡上限会获得特殊标识提醒
    /// </summary>
    public void RefreshBuildingLvUpIcon()
    {
        // Shows the icon when the building can be constructed and either the base build team is
        // free or a one-click level-up is possible.
        SetCanLvUpTag(_BuildingManager.Instance.CanConstruct(_buildingPos)
                      && (Singleton<BuildingTeamInfo>.Instance.IsBaseConstructTeamFree(BaseType.Undefined)
                          || _BuildingManager.Instance.CanBuildingOneClickLvUp(_buildingPos)));
    }

    public void RefreshBuildingLv()
    {
        int nextLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(_buildingPos);
        // Writes the level from BuildingInfo, then re-checks the icon.
        TextLv.text = nextLv.ToString();
        RefreshBuildingLvUpIcon();
    }

    public void SetCanShow(bool canShow)
    {
        _inShowScene = canShow;
        // Passing the flag as the request means true shows the level whenever the building is
        // active.
        SetVisible(canShow);
    }
}
