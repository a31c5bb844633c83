/*
 * Tab button for the gilding page: its corner marker lights only for equipment with a zero
 * plating_id that has gilding available, and selecting swaps the label colour and button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class GildingTabBtn : TabBtnBase
{
    private GameObject _redPoint;

    public override void Awake()
    {
        base.Awake();
        _redPoint = UguiExtension.Find<GameObject>(transform, "corner", true);
    }

    public void RefreshRedPoint(P_ShipEquip equip)
    {
        // Null equipment or a nonzero plating_id hides the marker without consulting gilding info.
        if (equip != null && equip.plating_id == 0)
        {
            bool show = Singleton<GildingInfo>.Instance.HaveGildingToUse(equip);
            _redPoint.SetActive(show);
        }
        else
        {
            _redPoint.SetActive(false);
        }
    }

    public override void Select()
    {
        transform.GetComponentInChildren<Text>().color = Color.white;
        GetButton().image.sprite = JDResources.Load<Sprite>("Button/btn_12");
    }

    public override void Unselect()
    {
        transform.GetComponentInChildren<Text>().color = new Color(0.49411765f, 0.8980392f, 1);
        GetButton().image.sprite = JDResources.Load<Sprite>("Button/btn_13");
    }
}
