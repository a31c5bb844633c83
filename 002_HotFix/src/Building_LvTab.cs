/*
 * Tab that lists one row per level of a building, up to its configured maximum, and then scrolls
 * the list toward the current level. SetBuildingType must be called before OnShow, because OnShow
 * reads both stored values. The scroll target is computed from a fixed row height and gap and is
 * clamped so the list cannot scroll past its last row.
 */
using UnityEngine;
using DG.Tweening;

public class Building_LvTab : TabViewBase
{
    private RectTransform _content;
    private RectTransform _view;
    private ListView _listView;
    /// <summary>
    /// Move and GetEndPos assume every row is this tall, with _spac between rows.
    /// </summary>
    private int _cardHeight = 50;
    private int _spac = 12;
    private int _buildingType;
    private int _buildingPos;

    public void SetBuildingType(int buildingType, int buildingPos)
    {
        _buildingType = buildingType;
        _buildingPos = buildingPos;
    }

    public override void Awake()
    {
        _view = transform.Find<RectTransform>("EffectList/Viewport");
        _content = transform.Find<RectTransform>("EffectList/Viewport/Content");
        Transform listTransform = transform.Find<Transform>("EffectList");
        _listView = ListView.Create<Building_LvTabItem>(listTransform);
    }

    public override void OnShow()
    {
        // Clearing first keeps a reopened tab from appending a second set of rows.
        _listView.Clear();
        int level = Uinfo.Instance.Building.GetBuildingLv(_buildingPos);
        int max = Cfg.Building.GetMaxBuildingLv(_buildingType, (int)GameRules.BuildingTypeToBaseType(_buildingPos));
        for (int i = 0; i < max; i++)
        {
            // Levels are 1-based, so i = 0 builds the row for level 1.
            _listView.AddItem<Building_LvTabItem>().OnShow(i + 1, _buildingType, _buildingPos);
        }

        Move(level);
    }

    private void Move(int pos)
    {
        // Levels up to 6 leave the list at the top. For example, level 10 gives subPos 4, so the
        // target is 4*50 + 3*12 + 20 = 256.
        int subPos = pos - 6;
        if (subPos <= 0)
        {
            _content.DOLocalMoveY(0, 0.5f);
        }
        else
        {
            float toPos = subPos * _cardHeight + (subPos - 1) * _spac + 20;
            if (toPos > GetEndPos())
            {
                toPos = GetEndPos();
            }

            _content.DOLocalMoveY(toPos, 0.5f);
        }
    }

    private float GetEndPos()
    {
        int count = _listView._listItems.Count;
        float pivot = _content.pivot.y;
        // The total content height is count * 62. With a top pivot (y = 1) the first term is zero,
        // so 20 rows give 1240 minus the viewport height. When the content is shorter than the
        // viewport the result is negative and is clamped to 0.
        float toPos = count * (_cardHeight + _spac) * (pivot - 1) + count * (_cardHeight + _spac) - _view.rect.height;
        if (toPos < 0)
        {
            toPos = 0;
        }

        return toPos;
    }
}
