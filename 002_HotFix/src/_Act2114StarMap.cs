/*
 * Lights up points on a star map. Awake collects the Image children of Point and Line and places
 * ten glow effects, hidden, under Point. RefreshPoint turns a list of point numbers into a set of
 * 1-based slots and shows the glow for each slot. In special mode it lights every glow and line
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class _Act2114StarMap : JDBehaviour
{
    private List<Image> _points;
    private List<Image> _lines;
    private Transform _pointRoot;
    private List<GameObject> _effectList;

    public override void Awake()
    {
        _points = new List<Image>();
        _pointRoot = transform.Find("Point");
        for (int i = 0; i < _pointRoot.childCount; ++i)
        {
            Image img = _pointRoot.GetChild(i).GetComponent<Image>();
            if (img != null)
            {
                _points.Add(img);
            }
        }
        _lines = new List<Image>();
        Transform lineRoot = transform.Find("Line");
        for (int i = 0; i < lineRoot.childCount; ++i)
        {
            Image img = lineRoot.GetChild(i).GetComponent<Image>();
            if (img != null)
            {
                _lines.Add(img);
            }
        }
		_effectList = new List<GameObject>();
		// Effects are placed at the first ten children of Point. SetParent appends each effect
		// after the existing children, so GetChild(i) still returns an original point.
		// RefreshPoint indexes this list by _points.Count, so Point needs at least as many effects
		// as image children.
		for (int i = 0; i < 10; ++i)
		{
            var GO = GameObject.Instantiate<GameObject>(JDResources.Load<GameObject>("pfb_ArmedStages_glow"));
            GO.name = "Effect2";
            GO.transform.SetParent(_pointRoot);
            GO.gameObject.SetActive(false);
            GO.transform.localPosition = _pointRoot.GetChild(i).transform.localPosition;
            GO.transform.localScale = Vector3.one;
			_effectList.Add(GO);
		}
    }

    public void RefreshPoint(int roundCount, List<int> pointList, bool showSpecialLineMap = false)
    {
        // Sorts the caller's list in place, ascending, so duplicates end up next to each other.
        pointList.Sort((int a, int b) => {
            return a.CompareTo(b);
        });
        List<int> pinList2 = new List<int>();
        // Values above 10 map to slot 1. Any other value moves up to the next unused number.
        // Example: [2,2,5] gives 2,3,5, and [3,12] gives 3,1. A bumped value can pass 10, for
        // example [10,10] gives 10,11, and slot 11 has no glow to light.
        for (int i = 0; i < pointList.Count; ++i)
        {
            int j = pointList[i];
            if (j > 10)
            {
                pinList2.Add(1);
                continue;
            }
            while (pinList2.Contains(j))
            {
                j += 1;
            }
            pinList2.Add(j);
        }
        if (showSpecialLineMap)
        {
            for (int i = 0; i < _points.Count; ++i)
            {
                _effectList[i].SetActive(true);
                if (i > 0)
                {
                    _lines[i - 1].gameObject.SetActive(true);
                }
            }
            return;
        }
        for (int i = 0; i < _points.Count; ++i)
        {
            int index = i + 1;
            // Glow i matches slot i+1.
            _effectList[i].SetActive(pinList2.Contains(index));
        }
        // In normal mode every connecting line is hidden.
        for (int i = 0; i < _lines.Count; ++i)
        {
            _lines[i].gameObject.SetActive(false);
        }
    }
}
