/*
 * Small buff icon list item; Refresh loads the Skill sprite named by the buff's config icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StarTravelBuffIcon : ListItem
{
    private Image _imgIcon;
    public override void OnCreate()
    {
        _imgIcon = transform.Find<Image>("Image");
    }

    public void Refresh(int buffId)
    {
        var info = Cfg.StarTravel.GetBuffInfo(buffId);
        _imgIcon.sprite = JDResources.Load<Sprite>("Skill/" + info.icon);
    }
}
