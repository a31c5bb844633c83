/*
 * Tooltip that shows the ship collection attribute bonus for a quality and level, plus the bonus
 * at the next level. Both come from ShipCollectInfo, and the tip is placed to the left and below
 * the anchor point with an offset of 40.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Tips_ShipCollectBonus : TipDialog
{
    private JDText _textAttri;
    private JDText _textNext;
    private RectTransform _TipTransform;
    protected override void InitRef()
    {
        _textAttri = transform.Find<JDText>("Tip/Text_desc");
        _textNext = transform.Find<JDText>("Tip/Text_next");
        _TipTransform = transform.Find<RectTransform>("Tip");
    }
    public void OnShow(int qua, int lv, Vector3 itemPos)
    {
        _textAttri.text = Singleton<ShipCollectInfo>.Instance.GetAttriAddDesc(qua, lv);

        _textNext.text = Singleton<ShipCollectInfo>.Instance.GetNextLvAttriAddDesc(qua, lv);

        Direction direct = Direction.LeftDown;
        SetTipPos(itemPos, _TipTransform, direct, new Vector2(0f, 40f));
    }
}
