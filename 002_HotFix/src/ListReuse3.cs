/*
 * Adds fixed-step layout to ListReuse: after the base refresh fills the rows, each row is placed
 * along the scroll axis at a step measured from the first row's size, and the content is sized to
 * fit. JumpTo clamps the target to the row range and moves the content so that row sits at the
 * viewport start or centre, tweened or set at once. MoveView moves relative to the last jumped
 * index.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 按方向等距排列的 ListReuse：第 i 行放在 padding 之后 i * (行尺寸 + spacing) 处，
/// 可跳到某一行(moveTime 秒内移动 content)
/// </summary>
public class ListReuse3<T> : ListReuse<T> where T : ListItem
{
    private int _spacing;
    private float _moveTime;
    private RectOffset _padding;
    private RectTransform _content;
    private int _count;
    private int _index;

    public static ListReuse3<T> Create(Transform scrollView, Action<ListItem, int> refreshItem,
        ScrollDirectionEnum direction = ScrollDirectionEnum.Vertical, int spacing = 0, float moveTime = 0, RectOffset padding = null)
    {
        var list = new ListReuse3<T>();
        list.Init(scrollView, refreshItem);
        list._direction = direction;
        list._spacing = spacing;
        list._moveTime = moveTime;
        list._padding = padding ?? new RectOffset(0, 0, 0, 0);
        list._content = ListView.ContentOf(list._scrollRect);
        return list;
    }

    bool Vertical
    {
        get { return _direction == ScrollDirectionEnum.Vertical; }
    }

    /// <summary>
    /// 行加间距的长度(沿滚动方向)
    /// </summary>
    float Step
    {
        get
        {
            // With no rows the step is just the spacing, so an empty list never reads
            // _listItems[0].
            if (_listView.ItemCount == 0)
            {
                return _spacing;
            }
            Vector2 size = ((RectTransform)_listView._listItems[0].transform).rect.size;
            return (Vertical ? size.y : size.x) + _spacing;
        }
    }

    public override void Refresh(int count)
    {
        base.Refresh(count);
        _count = count;
        float step = Step;
        for (int i = 0; i < count; i++)
        {
            var rect = (RectTransform)_listView._listItems[i].transform;
            rect.anchoredPosition = Vertical
                ? new Vector2(_padding.left, -_padding.top - i * step)
                : new Vector2(_padding.left + i * step, -_padding.top);
        }
        Vector2 size = _content.sizeDelta;
        if (Vertical)
        {
            // Example: padding top 10 and bottom 10 with 3 rows of 50 and spacing 5 gives step 55
            // and height 20+165-5 = 180, the last spacing dropped; 0 rows gives 15.
            size.y = _padding.top + _padding.bottom + count * step - _spacing;
        }
        else
        {
            size.x = _padding.left + _padding.right + count * step - _spacing;
        }
        _content.sizeDelta = size;
    }

    /// <summary>
    /// 刷新后让第 index 行出现在视口开头(alignStart 为 false 时居中)
    /// </summary>
    public void RefreshAndJumpTo(int count, int index, bool animate = false, bool alignStart = true)
    {
        Refresh(count);
        JumpTo(index, animate, alignStart);
    }

    /// <summary>
    /// 把 content 沿滚动方向移动 step 行：正数露出前面的行
    /// </summary>
    public void MoveView(int step)
    {
        JumpTo(_index - step, true, true);
    }

    private void JumpTo(int index, bool animate, bool alignStart)
    {
        // Example: 10 rows and index 12 clamp to 9; an empty list clamps to 0.
        _index = Mathf.Clamp(index, 0, Mathf.Max(_count - 1, 0));
        float offset = _index * Step;
        if (!alignStart)
        {
            // The content's parent is the viewport.
            Vector2 view = ((RectTransform)_content.parent).rect.size;
            // Centring subtracts half of the viewport minus one row: viewport 300, step 55 and
            // spacing 5 give (300-55+5)/2 = 125 off the start offset.
            offset -= ((Vertical ? view.y : view.x) - Step + _spacing) / 2;
        }
        Vector3 pos = _content.localPosition;
        if (Vertical)
        {
            pos.y = offset;
        }
        else
        {
            // Horizontal content moves left (negative x) to reveal later rows; vertical content
            // moves up (positive y).
            pos.x = -offset;
        }
        if (animate)
        {
            _content.DOLocalMove(pos, _moveTime);
        }
        else
        {
            _content.localPosition = pos;
        }
    }
}
