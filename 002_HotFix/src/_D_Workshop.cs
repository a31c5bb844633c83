/*
 * Full-screen workshop dialog with three tabs. The fields are named one above the UI objects they
 * bind, so _btnTab3 is "Btn_Tab2". OnShow first checks whether the PerProduce function is active;
 * that shows or hides the middle tab button and moves the last one. It then selects a tab.
 * SwitchTab goes through TabHelper instead of the base class and calls each tab's own OnShow. A
 * GetNewFunc listener repeats the check when PerProduce unlocks, and OnTeamIncreased forwards to
 * the first tab for _D_WorkShopExtend.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Workshop : BuildingDialog
{
    private Button _btnTab3;
    private Button _btnTab4;
    private Button _btnTab5;

    private _WorkshopTab3 _tab3;
    public _WorkshopTab4 _tab4;
    public _WorkshopTab5 _tab5;

    public override bool IsFullScreen()
    {
        return true;

    }

    protected override void InitRef()
    {
        _btnTab3 = UIFinder.Button("Btn_Tab2");
        _btnTab4 = UIFinder.Button("Btn_Tab3");
        _btnTab5 = UIFinder.Button("Btn_Tab4");

        _tab3 = UIFinder.Transform("Tab_2").gameObject.AddBehaviour<_WorkshopTab3>();
        _tab4 = UIFinder.Transform("Tab_3").gameObject.AddBehaviour<_WorkshopTab4>();
        _tab5 = UIFinder.Transform("Tab_4").gameObject.AddBehaviour<_WorkshopTab5>();
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        RegisterTab(_tab3, _btnTab3);
        RegisterTab(_tab4, _btnTab4);
        RegisterTab(_tab5, _btnTab5);
        UpdateBuildingTitleLv();
        helpType = HelpType.MatFactory;
        EventCenter.Instance.GetNewFunc.AddListener(id =>
        {
            if (id == (int) RightIdDefine.PerProduce)
            {
                CheckPerProduce();
            }
        });
    }

    public override int GetBuildingType()
    {
        return (int) BuildingType.Workshop;
    }

    public override int GetBuildingPos()
    {
        // The position is the workshop building type value, the same number GetBuildingType
        // returns.
        return (int)BuildingType.Workshop;
    }

    public void OnShow(int tab = -1)
    {
        CheckPerProduce();
        // -1 and 0 open tab 0, 1 opens tab 1, and any other value opens tab 2; for example, 5
        // opens tab 2.
        if (tab == -1 || tab == 0)
        {
            SwitchTab(0);
        }
        else if (tab == 1)
        {
            SwitchTab(1);
        }
        else
        {
            SwitchTab(2);
        }
    }

    private void CheckPerProduce()
    {
        if (Singleton<VipShopInfo>.Instance.IsFuncStart((int)RightIdDefine.PerProduce))
        {
            _btnTab4.gameObject.SetActive(true);
            // When the middle button is hidden, the last button moves from x 458 to x 294 to fill
            // its slot.
            _btnTab5.GetComponent<RectTransform>().anchoredPosition = new Vector2(458, -28);
        }
        else
        {
            _btnTab4.gameObject.SetActive(false);
            _btnTab5.GetComponent<RectTransform>().anchoredPosition = new Vector2(294, -28);
        }
    }

    public override void SwitchTab(int tabIndex)
    {
        // The first two tabs are shown with the workshop building type and false; the third takes
        // no arguments.
        if(tabIndex == 0)
        {
            (TabHelper.SwitchTab(0) as _WorkshopTab3).OnShow((int) BuildingType.Workshop, false);
        }
        else if (tabIndex == 1)
        {
            (TabHelper.SwitchTab(1) as _WorkshopTab4).OnShow((int)BuildingType.Workshop, false);
        }
        else
        {
            (TabHelper.SwitchTab(2) as _WorkshopTab5).OnShow();
        }
    }

    public void OnTeamIncreased()
    {
        _tab3.OnTeamIncreased();
    }
}
