/*
 * Scatters decorative mid-ground sprites around the viewer on a parallax layer. _WorldMidBuilding
 * shifts its root by a scaled distance from the area center. On every camera move it destroys
 * sprites that have left view, then fills grid points near the viewer with copies from four
 * _WorldMidBuilding_Item templates, each with its own grid spacing. Spawned objects are tracked in
 * objList by planet id, so each grid point is filled once.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Template for one kind of building. It holds the prefab, the half-size used for view tests, a
/// density that sets grid spacing (100 / density) and the jitter step.
/// </summary>
public class _WorldMidBuilding_Item
{
    private int density;
    private int deltaXY;
    private GameObject prefab;

    private Vector2 size;

    public _WorldMidBuilding_Item(GameObject Obj, Vector2 Size, int Density, int DeltaXY)
    {
        prefab = Obj;
        size = Size;
        density = Density;
        deltaXY = DeltaXY;
    }

    public _WorldMidBuilding_Item()
    {
    }


    /// <summary>
    /// Each call instantiates a new copy; ClearOutSight destroys these copies once they leave view.
    /// </summary>
    public GameObject GetObj()
    {
        return Object.Instantiate(prefab);
    }

    public int GetDensity()
    {
        return density;
    }

    public int GetDeltaXY()
    {
        return deltaXY;
    }

    public Vector2 GetSize()
    {
        return size;
    }
}

internal class WorldBuildData
{
    public GameObject obj;
    public Vector2 pos;
    public Vector2 size;
    public int buildingId;
}

public class _WorldMidBuilding : HelperBase
{
    private const int itemLayer = 25;
    //本体位置和宇宙位置的缩放比系数

    private const float _desVal = -0.91f; //测试用，可调控缩放
    private const int Deep = 150; //中景物体离摄像机的高
    public GameObject gameObject { get; private set; }
    private _WorldMidBuilding_Item[] ItemList;
    
    private List<WorldBuildData> objList;
    private Vector2 _desPos = Vector2.zero;
    private Vector2 posN = Vector2.zero;

    private Transform _transform;

    public void Init(Transform transformRoot)
    {
        _transform = transformRoot;
        gameObject = _transform.gameObject;

        objList = new List<WorldBuildData>(32);
        int DeltaXY = 3;

        Vector2 size = new Vector2(5, 5);
        ItemList = new[]
        {
            new _WorldMidBuilding_Item(JDResources.Load<GameObject>("Planets/CosmosBuildings/PFB_world_01_item_01"), size,
                11, DeltaXY),
            new _WorldMidBuilding_Item(JDResources.Load<GameObject>("Planets/CosmosBuildings/PFB_world_01_item_11"), size,
                5, DeltaXY),
            new _WorldMidBuilding_Item(JDResources.Load<GameObject>("Planets/CosmosBuildings/PFB_world_01_item_12"), size,
                5, DeltaXY),
            new _WorldMidBuilding_Item(JDResources.Load<GameObject>("Planets/CosmosBuildings/PFB_world_01_item_13"), size,
                8, DeltaXY)
        };
        
        Refresh();

        EventCenter.Instance.WorldCameraMove.AddListener(Refresh);
    }

    private void Refresh()
    {
        RefreshRootPos();
        UpdateItems();
    }

    private void RefreshRootPos()
    {
        Vector2 WorldPos = WorldPosition.Inst.PositionV2();
        Vector2 areaCenterPos = WorldPosition.PlanetId_to_WorldPos_V2(WorldUtils.GetAreaCenterPlanetId(WorldPosition.Inst.GetNowAreaIndex()));
        // Scaling the viewer's offset from the area center by -0.91 moves the layer against the
        // camera, so an offset of (10, 0) gives _desPos (-9.1, 0).
        _desPos = (WorldPos - areaCenterPos) * _desVal;

        Vector3 _desScenePos = WorldPosition.WorldPosToScenePos(_desPos);
        // The negated scene offset shifts the root opposite to _desPos, lowers it by Deep and
        // moves it Deep - 10 along z.
        _transform.localPosition = new Vector3(-_desScenePos.x, -Deep, -_desScenePos.z + Deep - 10);
    }

    private bool CheckInSight(Vector2 pos1, Vector2 pos2, Vector2 Size)
    {
        Vector2 offset = pos1 - pos2;
        // Strict box test using Size as the half-extent on each axis, so with size 5 a point
        // exactly 5 units away on either axis is out of view.
        return Mathf.Abs(offset.x) < Size.x && Mathf.Abs(offset.y) < Size.y;
    }

    //清理视野外的物体
    private void ClearOutSight()
    {
        // Runs before spawning so that freed grid points can be filled again in the same pass;
        // each removed entry's object is destroyed.
        objList.RemoveAll(building =>
        {
            if (!CheckInSight(building.pos, posN, building.size))
            {
                Object.Destroy(building.obj);
                return true;
            }

            return false;
        });
    }

    private void UpdateItems()
    {
        // The viewer's position in the root's shifted frame; both cleanup and spawning test
        // against it.
        posN = WorldPosition.Inst.PositionV2() + _desPos;
        ClearOutSight();

        int dLen;
        Vector2 Pos;
        Pos = Vector2.zero;
        int id;
        Vector2 posR;
        posR = Vector2.zero;

        GameObject buildingObject;
        WorldBuildData worldBuild;

        Vector2 posA = WorldPosition.PlanetId_to_WorldPos_V2(WorldUtils.GetAreaCenterPlanetId(WorldPosition.Inst.GetNowAreaIndex()));//所在区域中心点坐标
        // Moves from the area center to the corner of the grid, so the offsets x and y added below
        // stay within 0 to 100 of that corner.
        posA.x -= 50;
        posA.y -= 50;

        int w = (int) (posN.x - posA.x);
        int h = (int) (posN.y - posA.y);
        {
            int xMax;
            int yMax;
            _WorldMidBuilding_Item item;
            for (int i = 0; i < ItemList.Length; i++)
            {
                item = ItemList[i];
                // Integer division: densities 11, 5, 5 and 8 give spacings of 9, 20, 20 and 12.
                dLen = 100 / item.GetDensity();
                
                //以当前位置为中心向左右分别扩展的空间
                int xMin = Mathf.Max(dLen, dLen * ((w - 5) / dLen));
                // The window is the viewer ±5, snapped down to the spacing and clamped to
                // dLen..100. With w 37 and dLen 9, xMin is 27 and xMax 42, so x takes 27 and 36.
                int yMin = Mathf.Max(dLen, dLen * ((h - 5) / dLen));
                xMax = Mathf.Min(100, w + 5);
                yMax = Mathf.Min(100, h + 5);

                for (int x = xMin; x < xMax; x += dLen)
                {
                    for (int y = yMin; y < yMax; y += dLen)
                    {
                        Pos.x = posA.x + x;
                        Pos.y = posA.y + y;
                        id = Pos.ToPlanetID();
                        // The planet id comes from the unjittered grid point, and any building
                        // already on that point blocks later templates. On a point that two grids
                        // share, such as 60 for spacings 20 and 12, the earlier template wins.
                        if (ContainsBuilding(id)
                            || !CheckInSight(posN, Pos, item.GetSize())) continue;

                        buildingObject = item.GetObj();
                        SpriteRenderer child = buildingObject.GetComponentInChildren<SpriteRenderer>();
                        Color color = child.color;
                        float alpha = color.a;
                        // The sprite starts fully transparent and fades to the prefab's own alpha
                        // over 5 seconds; DOKill first stops any tween already running on the
                        // renderer.
                        color.a = 0;
                        child.color = color;
                        child.DOKill();
                        child.DOFade(alpha, 5f);
                        // Unity's integer Random.Range excludes its maximum, so the offset on each
                        // axis is either -DeltaXY or 0.
                        posR.x = Pos.x + Random.Range(-1, 1) * item.GetDeltaXY();
                        posR.y = Pos.y + Random.Range(-1, 1) * item.GetDeltaXY();
                        worldBuild = new WorldBuildData
                        {
                            obj = buildingObject,
                            pos = posR,
                            size = item.GetSize(),
                            buildingId = id
                        };
                        objList.Add(worldBuild);
                        buildingObject.transform.SetParent(_transform,false);
                        buildingObject.transform.localPosition = WorldPosition.WorldPosToScenePos(posR);
                        buildingObject.SetLayerToChildren(itemLayer);
                    }
                }
            }
        }
    }

    private bool ContainsBuilding(int posId)
    {
        int buildingCount = objList.Count;
        for (int i = 0; i < buildingCount; i++)
        {
            if (objList[i].buildingId == posId)
            {
                return true;
            }
        }

        return false;
    }
}
