/*
 * Steps a content RectTransform through its children by moving its local position inside its
 * parent. The prev and next buttons call Show one index away from the stored _index. Show and
 * ShowIndexToMiddle both go through MoveTo, which clamps and stores the index, then moves the
 * content. Every item is measured by the first child.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 逐项翻看 content 的子节点：上一项/下一项按钮把 content 移动一项(animate 时用 0.3 秒动画)，
/// Show 把第 index 项移到视口开头，ShowIndexToMiddle 移到视口中间。项的尺寸取第一个子节点
/// </summary>
public abstract class SwichContent
{
    private readonly RectTransform _content;
    private readonly bool _vertical;
    private int _index;

    protected SwichContent(RectTransform content, Button prev, Button next, bool animate, bool vertical)
    {
        _content = content;
        _vertical = vertical;
        if (prev != null)
        {
            prev.onClick.AddListener(() => Show(_index - 1, animate));
        }
        if (next != null)
        {
            next.onClick.AddListener(() => Show(_index + 1, animate));
        }
    }

    float Length(Transform t)
    {
        Vector2 size = ((RectTransform)t).rect.size;
        return _vertical ? size.y : size.x;
    }

    public void Show(int index, bool animate)
    {
        MoveTo(index, animate, 0);
    }

    public void ShowIndexToMiddle(int index, bool animate)
    {
        // Example: a parent 800 long with items 200 long gives a space of 300, which leaves 300 on
        // either side of the item.
        MoveTo(index, animate, (Length(_content.parent) - Length(_content.GetChild(0))) / 2);
    }

    /// <summary>
    /// 让第 index 项离视口开头 space
    /// </summary>
    void MoveTo(int index, bool animate, float space)
    {
        // Clamping keeps prev on the first item and next on the last item once either end is
        // reached.
        _index = Mathf.Clamp(index, 0, Mathf.Max(_content.childCount - 1, 0));
        // Example: items 200 wide at index 3 with no space give an offset of 600, so x becomes
        // -600, or y becomes +600 when vertical.
        float offset = _index * Length(_content.GetChild(0)) - space;
        Vector3 pos = _content.localPosition;
        if (_vertical)
        {
            pos.y = offset;
        }
        else
        {
            pos.x = -offset;
        }
        if (animate)
        {
            _content.DOLocalMove(pos, 0.3f);
        }
        else
        {
            _content.localPosition = pos;
        }
    }
}

public class SwichContentVertical : SwichContent
{
    public SwichContentVertical(RectTransform content, Button up = null, Button down = null, bool animate = true)
        : base(content, up, down, animate, true)
    {
    }
}

public class SwichContentHorizontal : SwichContent
{
    public SwichContentHorizontal(RectTransform content, Button left = null, Button right = null, bool animate = true)
        : base(content, left, right, animate, false)
    {
    }
}
