using UnityEngine;

public partial class _CityTouchMove
{
    /// <summary>
    /// pos with x kept within the drag bound.
    /// </summary>
    public Vector3 GetMoveFinalPos(Vector3 pos)
    {
        pos.x = Mathf.Clamp(pos.x, _boundRect.xMin, _boundRect.xMax);
        return pos;
    }
}
