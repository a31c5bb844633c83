/*
 * Fills one row of the dock's speed-bonus table: OnShow receives a building level, marks the row
 * as current when the dock at the dialog's building position is at exactly that level, and prints
 * the configured speed bonus for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipStudyItem : ListItem
{

    private GameObject _objImg1, _objImg2, _objImg3;
    private Text _txtLv, _txtValue;

    public override void OnCreate()
    {
        _objImg1 = transform.Find("Image_01").gameObject;
        _objImg2 = transform.Find("Image_02").gameObject;
        _objImg3 = transform.Find("Image_03").gameObject;
        _txtLv = transform.Find<Text>("Lv");
        _txtValue = transform.Find<Text>("value");
    }

    public void OnShow(int index)
    {
        int buildingLv = BuildingInfo.Instance.GetBuildingLv(_D_Dock._instance.GetBuildingPos());
        int value = Cfg.BuildingFunc.GetSpeedBuff(index);
        if (buildingLv == index)
        {
            _objImg1.SetActive(false);
            _objImg2.SetActive(false);
            _objImg3.SetActive(true);
        }
        else
        {
            // Rows that are not current alternate backgrounds, with Image_01 for odd levels and
            // Image_02 for even ones.
            _objImg1.SetActive(index % 2 != 0);
            _objImg2.SetActive(index % 2 == 0);
            _objImg3.SetActive(false);
        }

        _txtLv.text = index.ToString();
        // The bonus is divided by 100 before printing, so a configured 250 shows as 2.5%.
        _txtValue.text = string.Format(Lang.Get("本基地舰队航行速度增加{0}%"), value / 100f);
    }
}
