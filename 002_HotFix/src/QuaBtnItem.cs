/*
 * A tab button that sets its inner icon from a quality number and its background sprite from the
 * selection state, loading each sprite through JDResources on every call.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 战术系统
/// </summary>
public class QuaBtnItem : TabBtnBase
{
    private Button _btn;
    private Image _img;

    public override void Awake()
    {
        _btn = transform.GetComponent<Button>();
        _img = transform.Find<Image>("Image");
    }

    /// <summary>
    /// Qualities 1 to 6 each pick one icon sprite, and any other number leaves the current sprite
    /// in place.
    /// </summary>
    public void RefreshSpId(int qua)
    {
        switch (qua)
        {
            case 1:
                _img.sprite = JDResources.Load<Sprite>("Button/icon_239_01");
                break;
            case 2:
                _img.sprite = JDResources.Load<Sprite>("Button/icon_239");
                break;
            case 3:
                _img.sprite = JDResources.Load<Sprite>("Button/icon_240");
                break;
            case 4:
                _img.sprite = JDResources.Load<Sprite>("Button/icon_241");
                break;
            case 5:
                _img.sprite = JDResources.Load<Sprite>("Button/icon_242");
                break;
            case 6:
                _img.sprite = JDResources.Load<Sprite>("Button/icon_243");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Select and Unselect change only the button's own image and leave the inner icon set by
    /// RefreshSpId as it is.
    /// </summary>
    public override void Select()
    {
        _btn.image.sprite = JDResources.Load<Sprite>("Button/btn_345");
    }

    public override void Unselect()
    {
        _btn.image.sprite = JDResources.Load<Sprite>("Button/btn_344");
    }
}
