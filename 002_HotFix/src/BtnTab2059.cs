/*
 * Tab button that marks itself selected with white label text and the btn_12 sprite, and
 * unselected with RGB 126,229,255 text and btn_13.
 */
using UnityEngine;
using UnityEngine.UI;
public class BtnTab2059: TabBtnBase
{
    public override void Select() {
        transform.GetComponentInChildren<Text>().color = Color.white;
        GetButton().image.sprite = JDResources.Load<Sprite>("Button/btn_12");
    }

    public override void Unselect() {
        transform.GetComponentInChildren<Text>().color = new Color(126.0f / 255.0f, 229.0f / 255.0f, 1);
        GetButton().image.sprite = JDResources.Load<Sprite>("Button/btn_13");
    }
}
