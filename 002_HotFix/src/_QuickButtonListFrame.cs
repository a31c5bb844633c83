/*
 * Stacks the active children of a list root vertically, and restacks them whenever one is shown or
 * hidden. The constructor captures the children, last child first, and registers for per-frame
 * updates. Update compares each button's active state with the recorded one. On the first change
 * it calls SortButtons, which places the active buttons and records the new states.
 */
using System.Collections.Generic;
using UnityEngine;

public class _QuickButtonListFrame : IUpdate
{
    List<RectTransform> _buttonList;

    Transform _listRoot;
    public GameObject gameObject
    {
        get
        {
            if (_listRoot == null)
            {
                return null;
            }
            return _listRoot.gameObject;
        }
    }
    int _spacing;

    Dictionary<RectTransform, bool> _buttonSelfActive;

    Vector3 _v3 = Vector3.zero;

    public _QuickButtonListFrame(Transform transform, int spacing)
    {
        _listRoot = transform;
        _spacing = spacing;
        _buttonList = new List<RectTransform>();
        _buttonSelfActive = new Dictionary<RectTransform, bool>();
        // Every recorded state starts as false, so any child active at start triggers a sort on
        // the first update.
        for (int i = _listRoot.childCount - 1; i >= 0; i--)
        {
            RectTransform item = _listRoot.GetChild(i).GetComponent<RectTransform>();
            _buttonList.Add(item);
            _buttonSelfActive.Add(item, false);
        }
        JDBehaviourManager.RegisterUpdateBehaviour(this);
    }

    public void SortButtons()
    {
        RectTransform item;
        for (int i = 0; i < _buttonList.Count; i++)
        {
            item = _buttonList[i];
            if (item != null && item.gameObject.activeSelf)
            {
                _step += (int)item.sizeDelta.y;
                // SortButtons relies on Update having zeroed _count and _step. With spacing 10 and
                // heights 80 then 100, y is 80 for the first active button and 10 + 180 = 190 for
                // the second. A 120-wide button gets x = (750 - 120 - 30) / 2 = 300.
                _v3.y = (_count * _spacing + _step);
                _v3.x = (750 - item.sizeDelta.x - 30) / 2;
                item.transform.localPosition = _v3;
                _count = _count + 1;
            }
            _buttonSelfActive[item] = item.gameObject.activeSelf;
        }
    }

    int _count;
    int _step;
    public void Update()
    {
        _count = 0;
        _step = 0;
        RectTransform item;
        for (int i = 0; i < _buttonList.Count; i++)
        {
            item = _buttonList[i];
            if (item != null)
            {
                if (item.gameObject.activeSelf != _buttonSelfActive[item])
                {
                    SortButtons();
                    return;
                }
            }
        }
    }
}
