/*
 * Shows a tab with one row per level of the captain factory building, each giving that level's
 * equipment production speed bonus. OnShow rebuilds rows for levels 1 up to the building's
 * maximum, highlights the current level and scrolls it to the middle. The view rebuilds itself
 * when construction of this building type finishes. The listener delegate is stored so OnDestroy
 * can remove that same instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class _CaptEquipMakingAcc : TabViewBase
{
    private RectTransform _content;
    private ListView _listView;
    private Text _note;
    private SwichContentVertical _scrollView;
    private System.Action<P_BuildingTeamInfo> _onConstructingFinish;
    public override void OnCreate()
    {
        _content = transform.Find<RectTransform>("EffectList/Viewport/Content", true);
        _note = transform.Find<Text>("Text/Text_note", true);

        Transform parent = transform.Find<Transform>("EffectList", true);
        _listView = ListView.Create<_CaptEquipMakingAccItem>(parent);
        // Stored in a field because RemoveListener in OnDestroy needs the same delegate instance.
        _onConstructingFinish = buildingInfo =>
        {
            if (buildingInfo.building_type == (int)BuildingType.CaptFactory)
            {
                OnShow();
            }
        };
        EventCenter.Instance.ConstructingFinish.AddListener(_onConstructingFinish);
        _scrollView = new SwichContentVertical(_content);
        _note.text = string.Format(Lang.Get("{0}等级及加成效果对照表"), Cfg.Building.GetBuildingName((int)BuildingType.CaptFactory));
    }

    public override void OnShow()
    {
        _listView.Clear();
        // The maximum level depends on both the building type and the place that
        // GetBuildingPlaceByPos reports for it.
        int maxLevel = Cfg.Building.GetMaxBuildingLv((int)BuildingType.CaptFactory,
                Cfg.Building.GetBuildingPlaceByPos((int)BuildingType.CaptFactory));
        int lv = Singleton<BuildingInfo>.Instance.GetBuildingLv((int)BuildingType.CaptFactory);
        for (int i = 0; i < maxLevel; i++)
        {
            // Levels are 1-based, so i = 0 builds the level 1 row.
            _listView.AddItem<_CaptEquipMakingAccItem>().OnShow(i + 1, lv);
        }

        // Row indices are 0-based, so a current level of 5 centres row 4.
        _scrollView.ShowIndexToMiddle(lv - 1, true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.Instance.ConstructingFinish.RemoveListener(_onConstructingFinish);
    }
}

public class _CaptEquipMakingAccItem : ListItem
{
    private GameObject _objImg1;
    private GameObject _objImg2;
    private GameObject _objImg3;
    private Text _txtLv;
    private Text _txtValue;

    public override void OnCreate()
    {
        _objImg1 = transform.Find("Image_01").gameObject;
        _objImg2 = transform.Find("Image_02").gameObject;
        _objImg3 = transform.Find("Image_03").gameObject;
        _txtLv = transform.Find<Text>("Lv", true);
        _txtValue = transform.Find<Text>("value", true);

    }
    public void OnShow(int blv, int nowLv)
    {
        int speedRate = Cfg.BuildingFunc.GetEquipSpeedRate(blv);
        // The current level uses Image_03. Other rows alternate: odd levels use Image_01 and even
        // levels use Image_02.
        if (blv == nowLv)
        {
            _objImg1.SetActive(false);
            _objImg2.SetActive(false);
            _objImg3.SetActive(true);
        }
        else
        {
            _objImg1.SetActive(blv % 2 != 0);
            _objImg2.SetActive(blv % 2 == 0);
            _objImg3.SetActive(false);
        }
        _txtLv.text = blv.ToString();
        string buildingName = Cfg.Building.GetBuildingName((int)BuildingType.CaptFactory);
        // The configured rate is divided by 100 for display; for example, 1500 is shown as 15.
        _txtValue.text = string.Format(Lang.Get("{0}打造速度增加{1}%"), buildingName, speedRate / 100f);
    }

}
