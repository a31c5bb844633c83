using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背景地面移动
/// </summary>
public class WorldGroundMove : HelperBase
{
    /// <summary>
    /// Added after snapping. Its x goes to scene x and its second component goes to scene z, while
    /// the grid keeps its current scene height.
    /// </summary>
    private static readonly Vector2 gridOffset = new Vector2(-5.4f, -9.6f);

    private Transform[] _bLine;
    private RectTransform[] _bCanvas;
    private Text[] _bText;

    public Transform GridTsm;

    public void Init(ObjectGroup worldAnchor)
    {
        // 初始化边界图片
        _bLine = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            _bLine[i] = worldAnchor.Get<Transform>($"_bLine{i}");
        }

        _bCanvas = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            _bCanvas[i] = worldAnchor.Get<RectTransform>($"_bCanvas{i}");
        }

        _bText = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            _bText[i] = worldAnchor.Get<Text>($"_bText{i}");
        }

        GridTsm = worldAnchor.Get<Transform>("GridTsm");
        // The touch panel is destroyed here, so nothing may look it up through the anchor
        // afterwards.
        Object.Destroy(worldAnchor.Get<Transform>("TouchPanel").gameObject);
    }

    /// <summary>
    /// 移动背景
    /// </summary>
    public void MoveGround()
    {
        Vector2 pos = WorldPosition.Inst.PositionV2();
        // Ceil snaps to whole cells so the ground jumps by full tiles. For example, 12.3 becomes
        // 13.
        pos.x = Mathf.Ceil(pos.x);
        pos.y = Mathf.Ceil(pos.y);

        if (GridTsm != null)
        {
            GridTsm.localPosition =
                WorldPosition.WorldPosToScenePos(pos) + new Vector3(gridOffset.x, GridTsm.localPosition.y,
                    gridOffset.y); // 地图铺设不整向平移的时候，使用每个边有2格错位
        }

        // Unrounded position, used only to place the name labels. The edge tests below use the
        // rounded pos.
        Vector2 mappos = WorldPosition.Inst.PositionV2();

        int max_x, max_y, min_x, min_y;
        WorldPosition.Inst.GetAreaMaxMin(out max_x, out max_y, out min_x, out min_y);
        // Margin for the edge tests. With max_x 100, the right edge shows once the rounded x is
        // above 90.
        int d = 10;
        int inc = 0;
        int inc2 = 1;

        // Every marker is hidden first, so only the branches that match this frame turn markers
        // back on.
        _bLine[1].gameObject.SetActive(false);
        _bLine[0].gameObject.SetActive(false);
        _bCanvas[1].gameObject.SetActive(false);
        _bCanvas[0].gameObject.SetActive(false);
        _bCanvas[2].gameObject.SetActive(false);
        // Right and left exclude each other, as do top and bottom. inc records the horizontal side
        // and inc2 the vertical side for the corner step below.
        if (pos.x > (max_x - d)) // 右边
        {
            inc = 1;

            SetPosition(_bLine[1], max_x, pos.y);
            _bLine[1].gameObject.SetActive(true);

            // Probes two units beyond the bound to find the neighbouring area's index.
            int ind = WorldPositionCul.GetAreaIndex(max_x + 2, mappos.y);
            if (0 <= ind && ind < 25)
            {
                _bText[1].text = Cfg.CastleName.GetAreaName(ind);

                SetPosition(_bCanvas[1], max_x + 2, Mathf.Max(min_y, mappos.y - 2));
                _bCanvas[1].gameObject.SetActive(true);
            }
        }
        else if (pos.x < min_x + d) // 左边
        {
            inc = -1;

            SetPosition(_bLine[1], min_x - 1, pos.y);
            _bLine[1].gameObject.SetActive(true);

            _bCanvas[1].gameObject.SetActive(true);
            int ind = WorldPositionCul.GetAreaIndex(min_x - 2, mappos.y);
            if (0 <= ind && ind < 25)
            {
                _bText[1].text = Cfg.CastleName.GetAreaName(ind);
                SetPosition(_bCanvas[1], min_x - 1, Mathf.Min(max_y - 1, mappos.y + 1));
                _bCanvas[1].gameObject.SetActive(true);
            }
        }

        if (pos.y > (max_y - d)) // 上边
        {
            inc2 = 1;
            SetPosition(_bLine[0], pos.x, max_y);
            _bLine[0].gameObject.SetActive(true);

            int ind = WorldPositionCul.GetAreaIndex(mappos.x, max_y + 2);
            if (0 <= ind && ind < 25)
            {
                _bText[0].text = Cfg.CastleName.GetAreaName(ind);
                SetPosition(_bCanvas[0], Mathf.Max(min_x + 1, mappos.x - 1), max_y + 1);
                _bCanvas[0].gameObject.SetActive(true);
            }
        }
        else if (pos.y < min_y + d) // 下边
        {
            inc2 = -1;
            SetPosition(_bLine[0], pos.x, min_y - 1);
            _bLine[0].gameObject.SetActive(true);

            int ind = WorldPositionCul.GetAreaIndex(mappos.x, min_y - 2);
            if (0 <= ind && ind < 25)
            {
                _bText[0].text = Cfg.CastleName.GetAreaName(ind);
                SetPosition(_bCanvas[0], Mathf.Min(max_x, mappos.x + 2), min_y - 2);
                _bCanvas[0].gameObject.SetActive(true);
            }
        }

        // Corner labels exist only for top-left and bottom-right. inc2 starts at 1, so the
        // top-left branch also runs whenever the view is near the left edge and not near the
        // bottom.
        if (inc == -1 && inc2 == 1)
        {
            int ind = WorldPositionCul.GetAreaIndex(min_x - 2, max_y + 2);
            if (0 <= ind && ind < 25)
            {
                _bText[2].text = Cfg.CastleName.GetAreaName(ind);
                SetPosition(_bCanvas[2], min_x - 1, max_y + 1);
                _bCanvas[2].gameObject.SetActive(true);
            }
        }
        else if (inc == 1 && inc2 == -1)
        {
            int ind = WorldPositionCul.GetAreaIndex(max_x + 2, min_y - 2);
            if (0 <= ind && ind < 25)
            {
                _bText[2].text = Cfg.CastleName.GetAreaName(ind);
                SetPosition(_bCanvas[2], max_x + 2, min_y - 2);
                _bCanvas[2].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 按世界坐标设置物体的场景位置
    /// </summary>
    /// <param name="tsm"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    private void SetPosition(Transform tsm, float x, float y)
    {
        // Moves only scene x and z from the world coordinates and keeps the object's current scene
        // height.
        Vector3 pp = tsm.localPosition;
        Vector3 pos = WorldPosition.WorldPosToScenePos(new Vector2(x, y));
        pos.y = pp.y;
        tsm.localPosition = pos;
    }
}
