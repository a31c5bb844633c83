/*
 * Draws an energy meter as a row of point images cloned from the "Image" child. SetEnergyNum
 * redraws at once. SetEnergyNumWithAnim stores only a target, and Update, called each frame, moves
 * the shown count one point per interval and redraws. InitUI must run before the others.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnergyUI
{
	ObjectGroup objGroup;

	private int _showPointNum;
	private int _realPointNum;
	private int _pointCap;
	private const float DefaultInterval = 0.2f;
	/// <summary>
	/// Static, so one interval is shared by every meter.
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
			if (_ts < 0)
			{
				int change = (_realPointNum - _showPointNum);
				// change / |change| is +1 or -1: with 2 shown and a target of 5, the count rises
				// one point per interval and gets there in three steps.
				_showPointNum += (change / Mathf.Abs(change));
				SetPointUI(_showPointNum, _pointCap);
				_ts = NumChangeInterval;
			}
		}
	}

    private void SetPointUI(int curPoint, int maxPoint)
    {
        _pointList.Clear();
        // Current 3 with cap 5 gives five slots, three of them lit; current 6 with cap 5 gives six
        // slots, all with the full sprite.
        int count = Math.Max(curPoint, maxPoint);
        bool isFull = curPoint >= maxPoint;
        for (int i = 0; i < count; i++)
        {
            var item = _pointList.AddItem<PointItem>();
            item.Refresh(objGroup, i + 1, curPoint, isFull);
        }
    }

	public void SetEnergyNum(int curPoint, int maxPoint)
	{
		_showPointNum = _realPointNum = curPoint;
		_pointCap = maxPoint;
		SetPointUI(_showPointNum, maxPoint);
	}
	
	public void SetEnergyNumWithAnim(int curPoint, int maxPoint)
	{
		// A cap change on its own is drawn only when the shown count next steps.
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
				_image.sprite = og.Sprite("img_point_bg");
			}
			else
			{
				if (isFull)
				{
					_image.sprite = og.Sprite("img_point_full");
				}
				else
				{
					_image.sprite = og.Sprite("img_point_normal");
				}
			}
		}
	}
}
