/*
 * Lists one _ShipStudyItem per dock level, from 1 up to the configured maximum, and scrolls the
 * list toward the dock's current level; it rebuilds when construction of building type 17
 * finishes.
 */
using UnityEngine;
using DG.Tweening;

public class _ShipStudyTab : TabViewBase
{
    private RectTransform _content;
    private RectTransform _view;
    private ListView _listView;
    
    //widt390 height50 spa12
    private int _cardHeight = 50, _spac = 12;
    public override void Awake()
    {
        _view = transform.Find<RectTransform>("EffectList/Viewport");
        _content = transform.Find<RectTransform>("EffectList/Viewport/Content");
        _listView = ListView.Create<_ShipStudyItem>(transform.Find<Transform>("EffectList"));
    }

    public override void OnCreate()
    {
        EventCenter.Instance.ConstructingFinish.AddListener((buildingInfo) =>
        {
            if(buildingInfo.building_type==17)
                OnShow();
        });
    }
    
    public override void OnShow()
    {
        _listView.Clear();

        // The max-level lookup takes the building position divided by 1000, e.g. position 2008
        // gives 2.
        int maxBuildigLv = Cfg.Building.GetMaxBuildingLv(17, _D_Dock._instance.GetBuildingPos() / 1000);
        int curBuildigLv = BuildingInfo.Instance.GetBuildingLv(_D_Dock._instance.GetBuildingPos());

        for (int i = 0; i < maxBuildigLv; i++)
        {
            _listView.AddItem<_ShipStudyItem>().OnShow(i+1);
        }

        Move(curBuildigLv);
    }

    private void Move(int pos)
    {
        // Levels up to 6 keep the list at the top. Past that, level 10 gives index 4 and y = 4*50
        // + 3*12 + 20 = 256, capped by GetEndPos.
        int index = pos - 6;
        if (index <= 0)
        {
            _content.DOLocalMoveY(0, 0.5f);
            return;
        }

        float y = index * _cardHeight + (index - 1) * _spac+20;
        if (y > GetEndPos())
        {
            y = GetEndPos();
        }

        _content.DOLocalMoveY(y, 0.5f);
    }

    private float GetEndPos()
    {
        int rowCount = _listView._listItems.Count;

        float pivotY = _content.pivot.y;
        // Reduces to rowCount * 62 * pivotY minus the viewport height. With pivot 1, 20 rows and a
        // 600-high viewport that is 640, and lists shorter than the view clamp to 0.
        float y = rowCount * (_cardHeight + _spac) * (pivotY - 1) + rowCount * (_cardHeight + _spac) - _view.rect.height;

        if (y <0)
        {
            y = 0;
        }
        return y;
    }
}
