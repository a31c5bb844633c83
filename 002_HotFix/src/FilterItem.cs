/*
 * Tab button that shows a localized label carrying a one-based number and swaps its background
 * sprite between two button images on select and unselect.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterItem : TabBtnBase
{
    private Image _bg;
    private Text _text;

    public override void Create()
    {
        base.Create();
        _bg = transform.GetComponent<Image>();
        _text = transform.Find<Text>("Text");
    }

    public void Refresh(int index)
    {
        // The index is zero-based but shown one-based, so index 0 reads as 1.
        _text.text = Lang.Get("推荐阵容{0}", index + 1);
    }

    public override void Select()
    {
        _bg.sprite = JDResources.Load<Sprite>("Button/btn_489");
    }

    public override void Unselect()
    {
        _bg.sprite = JDResources.Load<Sprite>("Button/btn_490");
    }
}
