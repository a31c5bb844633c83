/*
 * Shows a count as a row of ms point images cloned from the "Image" child, using the img_ms
 * sprites from the given ObjectGroup. SetMsNum redraws immediately. SetMsNumWithAnim records a
 * target that Update, run once per frame, approaches by one point every NumChangeInterval seconds.
 * InitUI has to be called first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsUI
{
	ObjectGroup objGroup;

	private int _showPointNum;
	private int _realPointNum;
	private int _pointCap;
	private const float DefaultInterval = 0.2f;
	/// <summary>
	/// Static, so a new interval applies to every MsUI at once until ResetNumChangeInterval
	/// restores 0.2.
	/// </summary>
	private static float NumChangeInterval = 0.2f;

	GameObject _pointModel;
	ListView _pointList;

	float _ts;

	Transform transform;

	public void InitUI(Transform transform, ObjectGroup objGroup)
	{
		this.transform = transform;
		this.objGroup = objGroup;
		_pointModel = transform.Find<GameObject>("Image", true);
		_pointList = ListView.Create<PointItem>(transform as RectTransform, _pointModel);
	}

	public static void SetNumChangeInterval(float intervalTs)
	{
		NumChangeInterval = intervalTs;
	}

	public static void ResetNumChangeInterval()
	{
		NumChangeInterval = DefaultInterval;
	}

	public void Update()
	{
		if (_showPointNum != _realPointNum)
		{
			_ts -= Time.deltaTime;
			// Only the first animated change can step on its first timed frame; after any step _ts
			// holds a full interval, so a later target waits that long before it starts moving.
			if (_ts < 0)
			{
				int change = (_realPointNum - _showPointNum);
				_showPointNum += (change / Mathf.Abs(change));
				SetPointUI(_showPointNum, _pointCap);
				_ts = NumChangeInterval;
			}
		}
	}

    private void SetPointUI(int curPoint, int maxPoint)
    {
        _pointList.Clear();
        int count = Math.Max(curPoint, maxPoint);
        // isFull compares against the cap, so lit slots switch to the full sprite once the count
        // reaches it: 4 of 4 shows four full points.
        bool isFull = curPoint >= maxPoint;
        for (int i = 0; i < count; i++)
        {
            var item = _pointList.AddItem<PointItem>();
            item.Refresh(objGroup, i + 1, curPoint, isFull);
        }
    }

	public void SetMsNum(int curPoint, int maxPoint)
	{
		_showPointNum = _realPointNum = curPoint;
		_pointCap = maxPoint;
		SetPointUI(_showPointNum, maxPoint);
	}
	
	public void SetMsNumWithAnim(int curPoint, int maxPoint)
	{
		_realPointNum = curPoint;
		_pointCap = maxPoint;
	}
	
	private class PointItem : ListItem
	{
		Image _image;

		public override void OnCreate()
		{
			_image = transform.GetComponent<Image>();
		}

		public void Refresh(ObjectGroup og, int index, int curPointNum, bool isFull)
		{
			if (index > curPointNum)
			{
				_image.sprite = og.Sprite("img_ms_bg");
			}
			else
			{
				if (isFull)
				{
					_image.sprite = og.Sprite("img_ms_full");
				}
				else
				{
					_image.sprite = og.Sprite("img_ms_normal");
				}
			}
		}
	}
}
