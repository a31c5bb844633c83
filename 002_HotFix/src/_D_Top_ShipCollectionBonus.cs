/*
 * A small dialog that, on OnShow, fills its text with the total attribute bonus from ship
 * collection and closes from its single button.
 */
#region using

using UnityEngine;
using UnityEngine.UI;

#endregion

public class _D_Top_ShipCollectionBonus : Dialog
{
    private JDText _textAttri;
    private Button _btnOk;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textAttri = transform.Find<JDText>("Main/TextAttri");
        _btnOk = transform.Find<Button>("Main/Button");
    }

    protected override void OnCreate()
    {
        _btnOk.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        _textAttri.text = Singleton<ShipCollectInfo>.Instance.GetTotalAttributeAddDesc();
    }
}
