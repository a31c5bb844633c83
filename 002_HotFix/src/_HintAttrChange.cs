/*
 * Shows a short floating text that lists a ship's attribute changes. The text rises, pauses and
 * then hides itself by deactivating the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//舰船属性改变提示
public class _HintAttrChange : JDBehaviour
{
    //提示文本
    Text _text;
    //动画
    Sequence _seq;

    public override void Awake()
    {
        _text = transform.Find<Text>("Text", true);
    }

    //显示提示信息
    public void Show(P_ShipAttrChange change)
    {
        // The object is activated because the previous sequence hid it.
        gameObject.SetActive(true);

        _text.text = GetAttrDesc(change);
        // Killing the running sequence lets a new change restart the animation instead of
        // overlapping it.
        if (_seq != null)
            _seq.Kill();

        _seq = DOTween.Sequence();
        // The text rises from y -40 to 40 over 0.6 s, then waits 0.5 s, so the hint disappears
        // after 1.1 s.
        _text.transform.localPosition = new Vector3(0f, -40f, 0f);
        _seq.Append(_text.transform.DOLocalMoveY(40f, 0.6f).SetEase(Ease.Linear));
        _seq.AppendInterval(0.5f);
        _seq.OnComplete(() => gameObject.SetActive(false));
    }

    //获取属性改变描述
    public string GetAttrDesc(P_ShipAttrChange change)
    {
        string ret = string.Empty;
        // Each non-zero field adds one line: green with an explicit '+' for gains, red for losses,
        // where ToString already supplies the '-'. Zero fields are left out, so no changes give an
        // empty string, and every line, including the last, ends in a newline.
        if (change.laser > 0)
            ret += "<Color=#00ff33ff>"+Lang.Get("激光秒伤")+ " +" + change.laser.ToString() + "</Color>\n";
        else if (change.laser < 0)
            ret += "<Color=#ff3333ff>"+Lang.Get("激光秒伤")+ " " + change.laser.ToString() + "</Color>\n";

        if (change.aircraft > 0)
            ret += "<Color=#00ff33ff>"+Lang.Get("制空秒伤")+ " +" + change.aircraft.ToString() + "</Color>\n";
        else if (change.aircraft < 0)
            ret += "<Color=#ff3333ff>"+Lang.Get("制空秒伤")+ " " + change.aircraft.ToString() + "</Color>\n";

        if (change.shield > 0)
            ret += "<Color=#00ff33ff>"+Lang.Get("激光防御")+ " +" + change.shield.ToString() + "</Color>\n";
        else if (change.shield < 0)
            ret += "<Color=#ff3333ff>"+Lang.Get("激光防御")+ " " + change.shield.ToString() + "</Color>\n";

        if (change.anti_aircraft > 0)
            ret += "<Color=#00ff33ff>"+Lang.Get("制空防御")+ " +" + change.anti_aircraft.ToString() + "</Color>\n";
        else if (change.anti_aircraft < 0)
            ret += "<Color=#ff3333ff>"+Lang.Get("制空防御")+ " " + change.anti_aircraft.ToString() + "</Color>\n";

        if (change.hp_change > 0)
            ret += "<Color=#00ff33ff>"+Lang.Get("士兵载量")+ " +" + change.hp_change.ToString() + "</Color>\n";
        else if (change.hp_change < 0)
            ret += "<Color=#ff3333ff>"+Lang.Get("士兵载量")+ " " + change.hp_change.ToString() + "</Color>\n";

        return ret;
    }


}
