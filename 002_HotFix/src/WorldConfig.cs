/*
 * Static world-map settings: layout constants, an area-to-tier lookup, and the camera and world
 * controller shared by callers. Both references start null, so SetWorldItemConfig and
 * SetWorldScript must run before WorldSceneToUICanvas or the getters are used.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class WorldConfig {
    private static Camera _mainCamera = null;

    public const float UNIT_SIZE = 19.0f;

    public const float SIN = 0.5f;
    public const float COS = 0.866f;

    /// <summary>
    /// 黑洞 ID
    /// </summary>
    public const int BlackHolePlanetId = 1250250;

    public static int SEE_RADIUS = 7;
    public static int CENTER_AREA_INDEX = 12;

    /// <summary>
    /// 进攻中的NPC星球必须是高于这个等级的
    /// </summary>
    public const int UserAttackNPCLevel = 45;
    /// <summary>
    /// 使用采集器的星球必须是高于这个等级的
    /// </summary>
    public const int UserHarvestLevel = 45;

    private static readonly HashSet<int> _areasSetMiddle = new HashSet<int>() {6,7, 8,11,13,16,17,18 };

    public static void SetWorldItemConfig(Camera mainCamera)
    {
        _mainCamera = mainCamera;
    }

    /// <summary>
    /// Maps an area index to a tier. CENTER_AREA_INDEX (12 unless reassigned) gives 2, the eight
    /// indices in _areasSetMiddle give 1, and any other value, including unknown or negative ones,
    /// gives 0.
    /// </summary>
    public static int GetAreaLevel(int area)
    {
        if (area == CENTER_AREA_INDEX)
        {
            return 2;
        }
        else if (_areasSetMiddle.Contains(area))
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 获取影子输出位置
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static Vector3 WorldSceneToUICanvas(Vector3 position, Rect UIrect)
    {
        // Converts to screen pixels, moves the origin to the screen centre, then scales by the
        // rect-to-screen ratio. For example, on a 1920-wide screen with a 960-wide rect, pixel x
        // 1460 becomes (1460 - 960) * 0.5 = 250. Screen.width / 2 is integer division, and depth
        // is zeroed.
        Vector3 tempPosition = _mainCamera.WorldToScreenPoint(position);
        tempPosition.x -= Screen.width / 2;
        tempPosition.y -= Screen.height / 2;
        tempPosition.x *= UIrect.width / Screen.width;
        tempPosition.y *= UIrect.height / Screen.height;
        tempPosition.z = 0;
        return tempPosition;
    }


    private static _World _worldControl;

    public static void SetWorldScript(_World _world)
    {
        _worldControl = _world;
    }

    public static _World WorldController { get { return _worldControl; } }

    public static Camera WorldMainCamera { get { return _mainCamera; } }

    /// <summary>
    /// 进入中间6区域必须达到该等级49达到后开放40-49的区域，中心区域大于等于60级
    /// </summary>
    public const int WorldJumpOutStep = 50;

    /// <summary>
    /// 宇宙区必须达到40级
    /// </summary>
    public const int WorldUniverseUnlockStep = 40;
}
