/*
 * Draws a constellation from pooled star and line images and fades it. RefreshMap hides every
 * pooled image and asks Uinfo for the point lists of constellation cid. It then places a star at
 * each point and a line between each pair of consecutive points in a list. AddStar and AddLine
 * reuse any inactive pooled image before instantiating a new one, so images are hidden, never
 * destroyed. DoFade sets the alpha of the active images at once or through tweens held in _tweens,
 * which StopFade finishes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _ConstellationMap : JDBehaviour
{
	private List<List<Vector2>> _listStarMap;

	/// <summary>
	/// Positions that already hold a star in the current map, so a point shared by several lists
	/// gets one star.
	/// </summary>
	private readonly List<Vector2> _stars = new List<Vector2>();

	private readonly List<Image> _poolStars = new List<Image>();

	private readonly List<Image> _poolLines = new List<Image>();

	private Transform _starRoot;

	private Transform _lineRoot;

	/// <summary>
	/// Tweens from the latest timed fade, kept so StopFade can end them.
	/// </summary>
	private List<Tween> _tweens = new List<Tween>();

	public float Alpha { get; private set; }

	public override void Awake()
	{
		_starRoot = transform.Find("Star");
		_lineRoot = transform.Find("Line");
	}

	public void RefreshMap(int cid = 0)
	{
		Hide();
		_stars.Clear();
		// A cid of 0 leaves the map empty.
		if (cid != 0)
		{
			_listStarMap = Uinfo.Instance.Stage.GetConstellationStarPos(cid);
			Vector2 start = Vector2.zero;
			foreach (List<Vector2> listStar in _listStarMap)
			{
				// The first point of each list only places a star; each later point is joined to
				// the one before it, so each list forms its own polyline.
				bool isFirst = true;
				foreach (Vector2 item in listStar)
				{
					if (isFirst)
					{
						isFirst = false;
						AddStar(item);
						start = item;
						continue;
					}
					AddStar(item);
					AddLine(start, item);
					start = item;
				}
			}
		}
	}

	/// <summary>
	/// Hides the pooled images but keeps them; it doesn't clear _stars, which RefreshMap does after
	/// calling it.
	/// </summary>
	public void Hide()
	{
		foreach (Image poolStar in _poolStars)
		{
			poolStar.gameObject.gameObject.SetActive(false);
		}
		foreach (Image poolLine in _poolLines)
		{
			poolLine.gameObject.gameObject.SetActive(false);
		}
	}

	private void AddStar(Vector2 pos)
	{
		if (!_stars.Contains(pos))
		{
			foreach (Image poolStar in _poolStars)
			{
				if (!poolStar.gameObject.activeSelf)
				{
					poolStar.gameObject.SetActive(true);
					poolStar.transform.localPosition = pos;
					_stars.Add(pos);
					return;
				}
			}
			GameObject star = Object.Instantiate(JDResources.Load<GameObject>("Constellation_star"), _starRoot);
			_poolStars.Add(star.GetComponent<Image>());
			star.transform.localPosition = pos;
			_stars.Add(pos);
		}
	}

	private void AddLine(Vector2 start, Vector2 end)
	{
		Vector2 midpoint = (start + end) / 2f;
		// The line image is stretched along x to the length minus 19, in units of 24. Points (0,0)
		// and (0,67) give a scale of (67 - 19) / 24 = 2, an angle of 90 degrees and a centre at
		// (0,33.5). Lines are not deduplicated.
		float lineScale = ((end - start).magnitude - 19f) / 24f;
		float angle = Mathf.Atan2(end.y - start.y, end.x - start.x) / Mathf.PI * 180f;
		foreach (Image poolLine in _poolLines)
		{
			if (!poolLine.gameObject.activeSelf)
			{
				poolLine.gameObject.SetActive(true);
				poolLine.transform.localPosition = midpoint;
				poolLine.transform.localEulerAngles = new Vector3(0f, 0f, angle);
				poolLine.transform.localScale = new Vector3(lineScale, 1f, 1f);
				return;
			}
		}
		GameObject line = Object.Instantiate(JDResources.Load<GameObject>("Constellation_line"), _lineRoot);
		_poolLines.Add(line.GetComponent<Image>());
		line.transform.localPosition = midpoint;
		line.transform.localEulerAngles = new Vector3(0f, 0f, angle);
		line.transform.localScale = new Vector3(lineScale, 1f, 1f);
	}

	/// <summary>
	/// A nonzero delayTime is used as the tween duration, while zero applies the color at once.
	/// Either way the color is white with the given alpha, and only active images change.
	/// </summary>
	public void DoFade(float value, int delayTime = 0)
	{
		if (delayTime != 0)
		{
			DOfade(value, delayTime);
			return;
		}
		Alpha = value;
		Color color = new Color(1f, 1f, 1f, Alpha);
		foreach (Image poolStar in _poolStars)
		{
			if (poolStar.gameObject.activeSelf)
			{
				poolStar.color = color;
			}
		}
		foreach (Image poolLine in _poolLines)
		{
			if (poolLine.gameObject.activeSelf)
			{
				poolLine.color = color;
			}
		}
	}

	/// <summary>
	/// Kill(true) completes each playing tween, so it jumps to its end value and its OnComplete
	/// runs before the list is cleared.
	/// </summary>
	public void StopFade()
	{
		if (_tweens.Count != 0)
		{
			foreach (Tween tween in _tweens)
			{
				if (tween.IsPlaying())
				{
					tween.Kill(true);
				}
			}
			_tweens.Clear();
		}
	}

	/// <summary>
	/// Alpha is updated before the tweens finish. Earlier tweens are stopped first so two fades
	/// don't run at once, and each OnComplete then sets the exact white color.
	/// </summary>
	private void DOfade(float value, int delayTime)
	{
		Alpha = value;
		Color color = new Color(1f, 1f, 1f, Alpha);
		StopFade();
		foreach (Image poolStar in _poolStars)
		{
			if (poolStar.gameObject.activeSelf)
			{
				// Per-iteration copies give each callback its own image and color.
				Image star = poolStar;
				Color finalColor = color;
				Tweener tweener = poolStar.DOFade(value, delayTime).OnComplete(delegate
				{
					star.color = finalColor;
				});
				_tweens.Add(tweener);
			}
		}
		foreach (Image poolLine in _poolLines)
		{
			if (poolLine.gameObject.activeSelf)
			{
				Image line = poolLine;
				Color finalColor = color;
				Tweener tweener = poolLine.DOFade(value, delayTime).OnComplete(delegate
				{
					line.color = finalColor;
				});
				_tweens.Add(tweener);
			}
		}
	}
}
