using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 世界坐标计算. A planet id is 1000000 + x*1000 + y (as Vector2Extension.VectorForPlanetID), x and
/// y in 1..500. The world is 5 by 5 areas of 100 by 100 tiles, area index row*5 + column with the
/// row from x (as WorldUtils.GetAreaCenterPlanetId). On screen the grid is turned by 45 degrees: the
/// screen's long side runs along x+y, its short side along y-x.
/// </summary>
public static class WorldPositionCul
{
    public static int GetAreaIndex(float x, float y)
    {
        return (int)((x - 1) / 100) * 5 + (int)((y - 1) / 100);
    }

    public static int GetAreaIndex(int planetId)
    {
        Vector2 pos = PlanetId_to_WorldPosV2(planetId);
        return GetAreaIndex(pos.x, pos.y);
    }

    /// <summary>
    /// The tiles of an area, e.g. area 7 (center 150,250) gives x 101..200 and y 201..300.
    /// </summary>
    public static WorldAreaEdge GetAreaEdge(int areaIndex)
    {
        int minX = areaIndex / 5 * 100 + 1, minY = areaIndex % 5 * 100 + 1;
        return new WorldAreaEdge { minX = minX, maxX = minX + 99, minY = minY, maxY = minY + 99 };
    }

    public static Vector2 PlanetId_to_WorldPosV2(int planetId)
    {
        return new Vector2(planetId / 1000 % 1000, planetId % 1000);
    }

    /// <summary>
    /// The coordinates as shown to the player, e.g. 1012345 gives [12,345].
    /// </summary>
    public static string PlanetId_to_WorldPos_String(this int planetId)
    {
        Vector2 pos = PlanetId_to_WorldPosV2(planetId);
        return string.Format("[{0},{1}]", pos.x, pos.y);
    }

    public static int WorldPosToPlanetId(Vector2 pos)
    {
        return XY_to_CastleId((int)pos.x, (int)pos.y);
    }

    public static int XY_to_CastleId(int x, int y)
    {
        return 1000000 + x * 1000 + y;
    }

    /// <summary>
    /// Whether a tile lies in the screen-turned rectangle around (x, y) of the given half sides,
    /// stretched by scale.
    /// </summary>
    private static bool InRange(float x, float y, int planetId, float scale, float longRange, float shortRange)
    {
        Vector2 pos = PlanetId_to_WorldPosV2(planetId);
        float dx = pos.x - x, dy = pos.y - y;
        return Math.Abs(dx + dy) <= 2 * scale * longRange && Math.Abs(dy - dx) <= 2 * scale * shortRange;
    }

    /// <summary>
    /// Fills result with the planet ids in view around (x, y), at most radius tiles off on each axis.
    /// </summary>
    public static void WorldGetVisibleArea(float x, float y, float longRange, float shortRange, int radius, List<int> result)
    {
        result.Clear();
        int cx = (int)x, cy = (int)y;
        for (int px = Math.Max(1, cx - radius); px <= Math.Min(500, cx + radius); px++)
        {
            for (int py = Math.Max(1, cy - radius); py <= Math.Min(500, cy + radius); py++)
            {
                int id = XY_to_CastleId(px, py);
                if (InRange(x, y, id, 1, longRange, shortRange))
                {
                    result.Add(id);
                }
            }
        }
    }

    /// <summary>
    /// Adds to outOfRange the ids of list that lie outside scale times the view range.
    /// </summary>
    public static void CheckListPosInRange(List<int> list, float x, float y, float scale, float longRange, float shortRange, List<int> outOfRange)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (!InRange(x, y, list[i], scale, longRange, shortRange))
            {
                outOfRange.Add(list[i]);
            }
        }
    }

    /// <summary>
    /// Adds to distances, for each pair of planet ids, the distance in tiles from (x, y) to the line
    /// segment between them.
    /// </summary>
    public static void CheckPosList_DisPoint2Line_2(List<int> starts, List<int> ends, float x, float y, List<float> distances)
    {
        Vector2 p = new Vector2(x, y);
        for (int i = 0; i < starts.Count; i++)
        {
            Vector2 a = PlanetId_to_WorldPosV2(starts[i]);
            Vector2 ab = PlanetId_to_WorldPosV2(ends[i]) - a;
            float t = ab.sqrMagnitude == 0 ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            distances.Add(Vector2.Distance(p, a + ab * t));
        }
    }
}

/// <summary>
/// A block of tiles, both ends included.
/// </summary>
public struct WorldAreaEdge
{
    public int minX;
    public int maxX;
    public int minY;
    public int maxY;
}
