/*
 * A small overlay dialog that previews a remain at level 1 and at level 10, chosen by its mtid.
 * mtid 30057 gets only the first tip, with no level text. Each tip's height is the larger of the
 * description's preferred height plus 120 and 170.
 */
using UnityEngine.UI;
using UnityEngine;
public class _D_RemainsPreview : Dialog
{
    Text _name;
    Text _desc;

    Text _nameMax;
    Text _descMax;

    RectTransform _tip;
    RectTransform _tipMax;

    /// <summary>
    /// The two tips share the same child names under the Tip and TipMax roots.
    /// </summary>
    protected override void InitRef()
    {
        _name = Find<Text>("Tip/Text_name");
        _desc = Find<Text>("Tip/Text_desc");
        _tip = Find<RectTransform>("Tip");

        _nameMax = Find<Text>("TipMax/Text_name");
        _descMax = Find<Text>("TipMax/Text_desc");
        _tipMax = Find<RectTransform>("TipMax");
    }

    /// <summary>
    /// Shown as an overlay, without full-screen mode or a blurred background.
    /// </summary>
    public override bool IsFullScreen() => false;
    public override bool NeedBlurBackground() => false;

    protected override void OnCreate()
    {
    }

    /// <summary>
    /// Example: a description with a preferred height of 40 gives a tip of 170, and one of 80 gives
    /// 200.
    /// </summary>
    public void OnShow(int mtid)
    {
        ItemForShow itemForShow = ItemForShow.Create(600, mtid, 1);
        if (mtid == 30057)
        {
            _name.text = string.Format(Lang.Get("{0}"), itemForShow.GetName());
        }
        else
        {
            _name.text = string.Format(Lang.Get("{0} Lv.{1}"), itemForShow.GetName(), 1);
        }
        _name.color = _ColorConfig.GetQuaColor(itemForShow.GetQua());
        _desc.text = itemForShow.GetDesc();

        _tip.sizeDelta = new Vector2(_tip.sizeDelta.x, Mathf.Max(_desc.preferredHeight + 120, 170));

        // The level-10 tip is hidden for 30057 and is filled only for other mtids.
        _tipMax.gameObject.SetActive(mtid != 30057);

        if (mtid != 30057)
        {
            ItemForShow itemForShow2 = ItemForShow.Create(600, mtid, 10);
            _nameMax.text = string.Format(Lang.Get("{0} Lv.{1}"), itemForShow2.GetName(), 10);
            _nameMax.color = _ColorConfig.GetQuaColor(itemForShow2.GetQua());
            _descMax.text = itemForShow2.GetDesc();

            _tipMax.sizeDelta = new Vector2(_tip.sizeDelta.x, Mathf.Max(_descMax.preferredHeight + 120, 170));
        }
    }
}
