/*
 * Base for small dialogs that are neither full screen nor blur the background. Subclasses place
 * their tip with SetTipPos, which moves a point from an optional camera into the dialog camera's
 * space. It then offsets the tip by half its scaled size plus delta in the chosen direction and
 * clamps it to the dialog's own size.
 */
using UnityEngine;

/// <summary>
/// 提示框：不全屏、不模糊背景，用 SetTipPos 摆在某个点的旁边
/// </summary>
public abstract class TipDialog : Dialog
{
    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    /// <summary>
    /// 把 tip 放到 worldPos 的 direction 一侧，边缘离该点 delta，并限制在界面内。
    /// camera 不为空时 worldPos 是该相机下的坐标，先换到界面相机下的同一屏幕点
    /// </summary>
    protected void SetTipPos(Vector3 worldPos, RectTransform tip, Direction direction, Vector2 delta = default(Vector2), Camera camera = null)
    {
        if (camera != null)
        {
            worldPos = DialogManager.GetDialogCamera().ScreenToWorldPoint(camera.WorldToScreenPoint(worldPos));
        }
        // sizeDelta times localScale is the drawn size, so a scaled tip is offset and clamped by
        // how large it looks. Example: a 200x100 tip with delta (10, 0) placed Right moves 110 to
        // the right, which leaves its left edge 10 from the point.
        Vector2 tipSize = tip.sizeDelta * (Vector2)tip.localScale;
        float x = delta.x + tipSize.x / 2;
        float y = delta.y + tipSize.y / 2;
        Vector2 shift = Vector2.zero;
        switch (direction)
        {
            case Direction.Up: shift = new Vector2(0, y); break;
            case Direction.Down: shift = new Vector2(0, -y); break;
            case Direction.Left: shift = new Vector2(-x, 0); break;
            case Direction.Right: shift = new Vector2(x, 0); break;
            case Direction.LeftUp: shift = new Vector2(-x, y); break;
            case Direction.LeftDown: shift = new Vector2(-x, -y); break;
            case Direction.RightUp: shift = new Vector2(x, y); break;
            case Direction.RightDown: shift = new Vector2(x, -y); break;
        }
        Vector3 pos = tip.parent.InverseTransformPoint(worldPos);
        Vector2 rootSize = GetComponent<RectTransform>().sizeDelta;
        tip.localPosition = new Vector3(
            Mathf.Clamp(pos.x + shift.x, -rootSize.x / 2 + tipSize.x / 2, rootSize.x / 2 - tipSize.x / 2),
            Mathf.Clamp(pos.y + shift.y, -rootSize.y / 2 + tipSize.y / 2, rootSize.y / 2 - tipSize.y / 2),
            tip.localPosition.z);
    }
}
