/*
 * Shows a closable tip for a building at a given level. It sets a localized "Lv.x name" title and
 * the level description, then fills the level-up rows through an attached _buildingLvUpFunc in tip
 * mode, which hides next-level values. The description scroll is reset to the top, and clicking
 * the root button hides the tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class _buildingLvUpTip : JDBehaviour
{
    private JDText _textTitle;
    private _buildingLvUpFunc _lvUpFunc;
    private JDText _textDesc;
    private ScrollRect _scrollView;
    private Button _btnClose;

    public override void Awake()
    {
        _textTitle = transform.Find<JDText>("Text_Title", true);
        _textDesc = transform.Find<JDText>("Content/Func/Normal/BuildingFunc/ScrollDesc/Viewport/TextBuildingDesc", true);
        _scrollView = transform.Find<ScrollRect>("Content/Func/Normal/BuildingFunc/ScrollDesc", true);
        _btnClose = transform.GetComponent<Button>();

        _lvUpFunc = transform.Find("Content/Func").gameObject.AddBehaviour<_buildingLvUpFunc>();
        _btnClose.onClick.AddListener(Hide);
    }

    public void Show(int buildingPos, int buildingLv)
    {
        gameObject.SetActive(true);
        _textTitle.text = Lang.Get("Lv.{0} {1}", new object[] {buildingLv, Cfg.Building.GetBuildingName(buildingPos)});
        _textDesc.text = Cfg.Building.GetBuildingDesc3(buildingPos, buildingLv);
        _lvUpFunc.OnShow(buildingPos, buildingLv, true);
        // A vertical normalized position of 1 is the top of the ScrollRect.
        _scrollView.verticalNormalizedPosition = 1;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
