using UnityEngine;

/// <summary>
/// 用于计算显示N张战舰卡片位置
/// </summary>
public class CardPos
{
    /// <summary>
    /// 行展示的个数
    /// </summary>
    private int _rowCell = 3;

    /// <summary>
    /// 左右间距
    /// </summary>
    private int _distanceX = 133;

    /// <summary>
    /// 上下间距
    /// </summary>
    private int _distanceY = 161;

    /// <summary>
    /// 设置展示行列及间距
    /// </summary>
    public CardPos(int rowCell, int distanceX, int distanceY)
    {
        _rowCell = rowCell;
        _distanceX = distanceX;
        _distanceY = distanceY;
    }

    /// <summary>
    /// 获取卡片位置
    /// </summary>
    /// <param name="num">卡片张数</param>
    /// <param name="index">卡片位置索引</param>
    public Vector2 Get(int num, int index)
    {
        // Centres a row of up to _rowCell cards around x=0. With num=2, rowCell=3, dx=133, the x
        // values are -66.5 and 66.5.
        float x = -(Mathf.Min(num, _rowCell) - 1) * 0.5f * _distanceX + index % _rowCell * _distanceX;
        // Centres the rows vertically. The row count is (num-1)/rowCell+1, and y is flipped when
        // returned, so later rows go downward.
        float y = -((num - 1) / _rowCell + 1 - 1) * 0.5f * _distanceY + index / _rowCell * _distanceY;

        return new Vector2(x, -y);

    }

    /// <summary>
    /// 重设大小
    /// </summary>
    public void Resize(int rowCell, int distanceX, int distanceY)
    {
        _rowCell = rowCell;
        _distanceX = distanceX;
        _distanceY = distanceY;
    }
}
