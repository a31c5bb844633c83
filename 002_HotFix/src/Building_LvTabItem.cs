/*
 * One row of the level list. The row for the building's current level gets its own highlight
 * image, and the other rows alternate between two backgrounds. Each row shows its level number and
 * an effect line for building types 40 and 10. Every other type leaves the effect line blank.
 */
using UnityEngine;
using UnityEngine.UI;

public class Building_LvTabItem : ListItem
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
        _txtLv = transform.Find<Text>("Lv");
        _txtValue = transform.Find<Text>("value");
    }

    public void OnShow(int index, int buildingType, int buildingPos)
    {
        // The current-level row shows only Image_03. Other rows use parity, so odd levels show
        // Image_01 and even levels show Image_02.
        if (Uinfo.Instance.Building.GetBuildingLv(buildingPos) == index)
        {
            _objImg1.SetActive(false);
            _objImg2.SetActive(false);
            _objImg3.SetActive(true);
        }
        else
        {
            _objImg1.SetActive(index % 2 != 0);
            _objImg2.SetActive(index % 2 == 0);
            _objImg3.SetActive(false);
        }

        _txtLv.text = index.ToString();

        switch (buildingType)
        {
            case 15:
                _txtValue.text = "";
                break;
            case 40:
                // The configured speed rate is divided by 100 before it is shown.
                _txtValue.text = Lang.Get("本基地建造速度+{0}%", Cfg.BuildingFunc.GetMoonBuildingSpeedRate(index)/100);
                break;
            case 10:
                _txtValue.text = Lang.Get("单次建造科研最多接受{0}次帮助，造舰初始等级{1}级",
                    Cfg.BuildingFunc.GetSpeedUpHelpCount(index), Cfg.BuildingFunc.GetShipOriginLv(index));
                break;
            // Type 15 and any unlisted type show an empty effect line.
            default:
                _txtValue.text = "";
                break;
        }
    }
}
