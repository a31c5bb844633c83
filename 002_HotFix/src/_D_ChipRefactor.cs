/*
 * Runs the full-screen chip dialog with two tabs, transform at Inf/01 and refactor at Inf/02, that
 * share one list panel at Bag1. ShowTab restyles both tab buttons, activates one tab and calls its
 * OnShow with the shared panel. That call resets the selection and re-filters the list for the
 * tab's mode. OnShow always opens the transform tab.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 芯片变构界面
/// </summary>
public class _D_ChipRefactor : Dialog
{

    Button _tabBtn1;

    Button _tabBtn2;

    /********Tab按钮文字******/
    Text _textBtnTab1;
    Text _textBtnTab2;

    /********Tab***********/
    _ChipTransformTab _transformTab;
    _ChipRefactorTab _refactorTab;

    private _ChipRefactorSelectItemPanel _bagPanel;



    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _transformTab = transform.Find("Inf/01").AddBehaviour<_ChipTransformTab>();
        _refactorTab = transform.Find("Inf/02").AddBehaviour<_ChipRefactorTab>();

        _tabBtn1 = transform.Find<Button>("Btn_Tab/Btn_Tab1");
        _tabBtn2 = transform.Find<Button>("Btn_Tab/Btn_Tab2");

        _textBtnTab1 = _tabBtn1.transform.Find<Text>("Text_Tab1");
        _textBtnTab2 = _tabBtn2.transform.Find<Text>("Text_Tab2");

        _bagPanel = transform.Find("Bag1").AddBehaviour<_ChipRefactorSelectItemPanel>();

        // The starting sprites act as styles: Btn_Tab1's sprite is the active look and Btn_Tab2's
        // is the inactive look. Text colors follow the same pattern: white when active, light blue
        // when inactive.
        BtnSp1 = _tabBtn1.image.sprite;
        BtnSp2 = _tabBtn2.image.sprite;

        _tabBtnColor = new Color[] { Color.white, new Color(0.4f, 0.8f, 1f) };
    }

    protected override void OnCreate()
    {
        _tabBtn1.onClick.AddListener(() => ShowTab(0));
        _tabBtn2.onClick.AddListener(() => ShowTab(1));
    }



    Sprite BtnSp1;
    Sprite BtnSp2;

    Color[] _tabBtnColor;

    public void OnShow()
    {
        ShowTab(0);
    }

    void ShowTab(int index)
    {
        _tabBtn1.image.sprite = index == 0 ? BtnSp1 : BtnSp2;
        _tabBtn2.image.sprite = index == 1 ? BtnSp1 : BtnSp2;

        _textBtnTab1.color = index == 0 ? _tabBtnColor[0] : _tabBtnColor[1];
        _textBtnTab2.color = index == 1 ? _tabBtnColor[0] : _tabBtnColor[1];

        // The tab is activated before its OnShow, so the panel's refresh callback redraws a tab
        // that is already visible.
        if (index == 0)
        {
            _transformTab.gameObject.SetActive(true);
            _refactorTab.gameObject.SetActive(false);
            _transformTab.OnShow(_bagPanel);
        }
        else
        {
            _transformTab.gameObject.SetActive(false);
            _refactorTab.gameObject.SetActive(true);
            _refactorTab.OnShow(_bagPanel);
        }
    }
}
