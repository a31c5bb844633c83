/*
 * Shows short on-screen messages, reward popups and item-flight effects, all parented under one
 * root object that survives scene loads, and maps game ids and types to sprites. Most entry points
 * call Init on first use. Init builds the root, object pools for single-text hints, two-text hints
 * and effect objects, and one instance each of the attribute, tech, clone-tip, power and reward
 * widgets. Show and ShowMsg share _nextTime, so back-to-back messages of either kind appear 0.5s
 * apart instead of overlapping. Pooled hints hand themselves back through the destroy callback set
 * when they are created. Destroy tears the root down and resets the flags so the next call
 * initialises again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 消息管理器
/// </summary>
public static class MessageManager
{
	/// <summary>
	/// Hints handed out by Show, added when scheduled and removed by DestroyMessage when the hint
	/// fires its destroy callback. 16 is only the starting capacity.
	/// </summary>
	private static readonly List<_Hint> _showingList = new List<_Hint>(16);
	private static readonly List<_HintMultiple> _showingListMultiple = new List<_HintMultiple>(16);

	/// <summary>
	/// Parent of every object this class creates. It is null before Init and after Destroy.
	/// </summary>
	private static Transform _root;
	/// <summary>
	/// Set only on the last line of Init, so an Init that stops partway runs again on the next
	/// call.
	/// </summary>
	private static bool _hasInited = false;
	private const int DefaultPoolSize = 8;
	/// <summary>
	/// Built in Init by PoolFactory.Create with DefaultPoolSize as the size argument, and nulled by
	/// Destroy.
	/// </summary>
	private static Pool<_Hint> _pool;
	private static Pool<_HintMultiple> _poolMultiple;

	//定义更新属性显示的组件
	private static _HintAttrChange _attrChange;

	//奖励物品请求显示
	private static _HintReward2 _rewardListRoot;

	//科技克等级提示
	private static _HintShipTechCloneTips _techCloneTips;

	//科技提示
	private static _TechHint _techHint;

	//战力变化
	private static _HintShipPowerChange _powerChange;
	/// <summary>
	/// Removes the root's children and then the root itself, and clears the pools and widget
	/// fields. Afterwards _hasInited is false, so the next Show-style call rebuilds everything
	/// through Init.
	/// </summary>
	public static void Destroy()
	{
		if (_root == null) {
			return;
		}

		int count = _root.childCount;
		for (int i = 0; i < count; i++) {
			MonoBehaviour.Destroy(_root.GetChild(0).gameObject);
		}
		_showingList.Clear();
		if (_root != null) {
			MonoBehaviour.Destroy(_root.gameObject);
		}

		_root = null;
		// Resetting _nextTime to 0 lets the first hint after a rebuild appear with no delay.
		_hasInited = false;
		_nextTime = 0f;
		if (_pool != null) {
			_pool.Clear();
			_pool = null;
		}

		if (_effectPool != null) {
			_effectPool.Clear();
			_effectPool = null;
		}

		// Each widget field is nulled after its object is destroyed, so the null checks in Init
		// create a fresh one.
		if (_attrChange != null) {
			UnityEngine.Object.Destroy(_attrChange.gameObject);
			_attrChange = null;
		}

		if (_techHint != null) {
			UnityEngine.Object.Destroy(_techHint.gameObject);
			_techHint = null;
		}

		if (_techCloneTips != null) {
			UnityEngine.Object.Destroy(_techCloneTips.gameObject);
			_techCloneTips = null;
		}

		if (_powerChange != null) {
			UnityEngine.Object.Destroy(_powerChange.gameObject);
			_powerChange = null;
		}
	}

	/// <summary>
	/// Takes a hint from the pool, fills its text and schedules it in the shared stagger sequence.
	/// The hint is returned so the caller can adjust it further.
	/// </summary>
	public static _Hint Show(string msg, params object[] format)
	{
		if (!_hasInited) {
			Init();
		}

		_Hint hint = _pool.Get();

		//application format
		if (format.Length != 0) {
			// Formatting runs only when arguments are given, so a message with literal braces and
			// no arguments is shown verbatim instead of being parsed by string.Format.
			hint.Text.text = string.Format(msg, format);
		} else {
			hint.Text.text = msg;
		}


		//处理展现的延迟
		if (Time.time >= _nextTime) {
			// The slot is free, so the hint shows at once and the next slot is reserved _deltaTime
			// from now.
			hint.Show(0);
			_showingList.Add(hint);
			_nextTime = Time.time + _deltaTime;
		} else {
			// Queued behind earlier hints. Example: three calls at Time.time 10.0 get delays 0,
			// 0.5 and 1.0, and _nextTime ends at 11.5.
			hint.Show(_nextTime - Time.time);
			_showingList.Add(hint);
			_nextTime += _deltaTime;
		}

		return hint;
	}

	/// <summary>
	/// Converts seconds to whole minutes by integer division, e.g. 150 becomes 2. The localized
	/// string is passed to Show with no arguments, so it is used as is.
	/// </summary>
	public static _Hint ShowFreeSpeedUpTime(long time)
	{
		return Show(Lang.Get("免费加速{0}分钟完毕", time / 60L));
	}

	/// <summary>
	/// Works like Show but uses a two-text hint; color selects which object SetActiveObj enables.
	/// It advances the same _nextTime as Show, so both kinds of hint share one stagger sequence.
	/// </summary>
	public static _HintMultiple ShowMsg(string msg, string txtEct, int color = 1)
	{
		if (!_hasInited) {
			Init();
		}

		_HintMultiple hint = _poolMultiple.Get();
		hint.SetActiveObj(color);
		hint.SetText(msg, txtEct);


		//处理展现的延迟
		if (Time.time >= _nextTime) {
			hint.Show(0);
			_showingListMultiple.Add(hint);
			_nextTime = Time.time + _deltaTime;
		} else {
			hint.Show(_nextTime - Time.time);
			_showingListMultiple.Add(hint);
			_nextTime += _deltaTime;
		}

		return hint;
	}
	/// <summary>
	/// 销毁消息
	/// </summary>
	private static void DestroyMessage(_Hint hint)
	{
		// Registered on each hint by createFunc. The hint leaves the showing list before going
		// back to the pool, where putFunc deactivates it.
		_showingList.Remove(hint);
		_pool.Put(hint);
	}

	/// <summary>
	/// Overload registered by createFuncMultiple for two-text hints.
	/// </summary>
	private static void DestroyMessage(_HintMultiple hint)
	{
		_showingListMultiple.Remove(hint);
		_poolMultiple.Put(hint);
	}

	/// <summary>
	/// Does nothing once initialised. _root must exist before any pool factory runs, because every
	/// create lambda parents its object to it.
	/// </summary>
	public static void Init()
	{
		if (_hasInited) {
			return;
		}

		_root = new GameObject("MessageRoot").transform;
		// Keeps the root and all its children across scene loads, so only Destroy removes them.
		UnityEngine.Object.DontDestroyOnLoad(_root.gameObject);


		// Runs when the pool has no idle hint: it instantiates the prefab, parents it and hooks
		// the return-to-pool callback.
		Func<_Hint> createFunc = () => {
			GameObject go = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("HintWithBg"));
			_Hint hint = go.GetComponent<_Hint>();
			hint.transform.SetParent(_root);
			hint.SetDestroyCallback(DestroyMessage);
			return hint;
		};
		// Reused hints are reactivated and Reset so that state from a previous showing does not
		// carry over.
		Action<_Hint> getFunc = (hint) => {
			hint.gameObject.SetActive(true);
			hint.Reset();
		};
		Action<_Hint> putFunc = (hint) => {
			hint.gameObject.SetActive(false);
		};
		_pool = PoolFactory.Create(createFunc, getFunc, putFunc, DefaultPoolSize);

		//更新属性组件
		if (_attrChange == null) {
			// The null checks on the widgets keep any instance left from an earlier Init that did
			// not finish. This widget starts inactive.
			_attrChange = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("HintAttrChange")).AddBehaviour<_HintAttrChange>();
			_attrChange.transform.SetParent(_root);
			_attrChange.gameObject.SetActive(false);
		}

		if (_techCloneTips == null) {
			_techCloneTips = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("HintShipTechCloneTips")).AddBehaviour<_HintShipTechCloneTips>();
			_techCloneTips.transform.SetParent(_root);
		}

		// Unlike the other widgets, the reward list has no null check and is created on every Init
		// run.
		_rewardListRoot = JDResources.LoadInstance<GameObject>("HintReward2").AddBehaviour<_HintReward2>();
		_rewardListRoot.transform.SetParent(_root);

		if (_techHint == null) {
			_techHint = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("TechHint")).AddBehaviour<_TechHint>();
			_techHint.transform.SetParent(_root);
			_techHint.gameObject.SetActive(false);
		}

		if (_powerChange == null) {
			_powerChange = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("HintShipPowerChange")).AddBehaviour<_HintShipPowerChange>();
			_powerChange.transform.SetParent(_root);
			_powerChange.gameObject.SetActive(false);
		}


		// Mirrors the single-hint pool setup for two-text hints, including the same destroy
		// callback wiring.
		Func<_HintMultiple> createFuncMultiple = () => {
			_HintMultiple hint = JDResources.LoadInstance<GameObject>("HintMultiple").AddBehaviour<_HintMultiple>();
			hint.transform.SetParent(_root);
			hint.SetDestroyCallback(DestroyMessage);
			return hint;
		};
		Action<_HintMultiple> getFuncMultiple = (hint) => {
			hint.gameObject.SetActive(true);
			hint.Reset();
		};
		Action<_HintMultiple> putFuncMultiple = (hint) => {
			hint.gameObject.SetActive(false);
		};
		_poolMultiple = PoolFactory.Create(createFuncMultiple, getFuncMultiple, putFuncMultiple, DefaultPoolSize);

		// Effect objects get no reset on Get. DoAnim and DoAniEffect2 reset their scale and
		// position themselves.
		Func<GameObject> createFuncEffect = () => {
			GameObject go = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("AniEffect"));
			go.transform.SetParent(_root);
			return go;
		};
		Action<GameObject> getFuncEffect = (go) => {
			go.SetActive(true);
		};
		Action<GameObject> putFuncEffect = (go) => {
			go.SetActive(false);
		};
		_effectPool = PoolFactory.Create(createFuncEffect, getFuncEffect, putFuncEffect, 6);
		_hasInited = true;
	}

	/// <summary>
	/// Forwards straight to the single attribute widget, with no staggering.
	/// </summary>
	public static void Show(P_ShipAttrChange change)
	{
		if (!_hasInited) {
			Init();
		}

		_attrChange.Show(change);
	}

	/// <summary>
	/// 展示战舰科技克制树
	/// </summary>
	public static void ShowTechCloneTips(List<string> techCloneList)
	{
		if (!_hasInited) {
			Init();
		}

		_techCloneTips.Show(techCloneList);
	}

	/// <summary>
	/// 展示战力更变消息提示
	/// </summary>
	public static void ShowPowerChange(int from, int to, float totalTime, float rollingTime, float delayTime,
		bool isDoneComplete = true, float completeDelayTime = 0f, Action complete = null)
	{
		//个人资料开关，是否显示战力变化
		if (!GameSetting.GetShowBattlePointChangeMsg()) {
			return;
		}

		// The settings check comes first, so with the option off this call neither initialises nor
		// touches _powerChange.
		if (!_hasInited) {
			Init();
		}

		_powerChange.Change(from, to, totalTime, rollingTime, delayTime, isDoneComplete, completeDelayTime, complete);
	}

	/// <summary>
	/// 物品飞行特效
	/// </summary>
	/// <param name="spr"></param>
	/// <param name="fromPos"></param>
	/// <param name="toPos"></param>
	/// <param name="size"></param>
	/// <param name="delay"></param>
	/// <param name="callback"></param>
	public static Sequence DoAnim(Sprite spr, Vector3 fromPos, Vector3 toPos, Vector2 size, float delay = 0.2f, Action callback = null)
	{
		if (!_hasInited) {
			Init();
		}

		// The object's child named "Root" carries the Image that is moved and re-skinned. The
		// scale is reset because pooled objects keep whatever an earlier use left.
		GameObject aniGo = _effectPool.Get();
		aniGo.transform.localScale = Vector3.one;
		aniGo.SetActive(true);
		Transform itemGo = aniGo.transform.Find("Root");
		itemGo.transform.position = fromPos;
		var image = itemGo.GetComponentInChildren<Image>();
		image.sprite = spr;
		image.rectTransform.sizeDelta = size;
		float delayTime = 0.6f;
		float duration = 1.0f;
		// Order: a 50-unit upward punch lasting 0.6s after the given delay, then a 1s OutSine move
		// to toPos, then the caller's callback. The object goes back to _effectPool when the
		// sequence completes.
		Sequence tweenSeq = DOTween.Sequence();
		var tweenPunch = itemGo.DOPunchPosition(new Vector3(0, 50, 0), delayTime, 1).SetDelay(delay);
		var tweenMove = itemGo.DOMove(toPos, duration).SetDelay(0.1f).SetEase(Ease.OutSine);
		tweenSeq.Append(tweenPunch).Append(tweenMove).AppendCallback(delegate() {
			callback?.Invoke();
		}).OnComplete(delegate () {
			tweenSeq = null;
			_effectPool.Put(aniGo);
		});
		// The sequence is returned so callers can chain onto it or kill it.
		return tweenSeq;
	}

	private static Sequence DoAnimRotate(Sprite spr, Vector3 fromPos, Vector3 toPos, Vector2 size, float delay = 0.2f, Action callback = null)
	{
		// Unlike DoAnim, this instantiates a fresh AniReward object on each call and destroys it
		// on completion instead of pooling it.
		GameObject aniGo = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("AniReward"), _root);
		aniGo.SetActive(true);
		Transform itemGo = aniGo.transform.Find("Root");
		itemGo.transform.position = fromPos;
		var image = itemGo.GetComponentInChildren<Image>();
		image.sprite = spr;
		image.rectTransform.sizeDelta = size;
		float delayTime = 0.6f;
		float duration = 1.0f;
		Sequence tweenSeq = DOTween.Sequence();
		var tweenPunch = itemGo.DOPunchPosition(new Vector3(0, 50, 0), delayTime, 1).SetDelay(delay);
		var tweenMove = itemGo.DOMove(toPos, duration).SetDelay(0.1f).SetEase(Ease.OutSine);
		// A full turn around Y over the same 1s as the move; Join runs it alongside the move
		// instead of after it.
		var tweenRotate = itemGo.DORotate(new Vector3(0, 360, 0), duration, RotateMode.FastBeyond360);
		tweenSeq.Append(tweenPunch)
			.Append(tweenMove)
			.Join(tweenRotate)
			.AppendCallback(delegate() {
				callback?.Invoke();
			})
			.OnComplete(delegate () {
				tweenSeq.Kill();
				tweenSeq = null;
				MonoBehaviour.Destroy(aniGo);
			});
		return tweenSeq;
	}

	/// <summary>
	/// 特效分批次创建
	/// </summary>
	/// <param name="spr"></param>
	/// <param name="fromPos"></param>
	/// <param name="toPos"></param>
	/// <param name="size"></param>
	/// <param name="count"></param>
	public static Sequence DoAnimInBatches(Sprite spr, Vector3 fromPos, Vector3 toPos, Vector2 size, int count = 1, Action callback = null)
	{
		// Starts count copies staggered 0.2s apart, and only the last copy gets the callback.
		// Example: count 3 gives delays 0, 0.2 and 0.4. The last copy's sequence is returned; with
		// count 0 or less, the empty sequence created here is returned.
		Sequence tweenSeq = DOTween.Sequence();
		for (int i = 0; i < count; i++) {
			if (i + 1 == count) {
				tweenSeq = DoAnim(spr, fromPos, toPos, size, 0.2f * i, callback);
			} else {
				tweenSeq = DoAnim(spr, fromPos, toPos, size, 0.2f * i);
			}
		}

		return tweenSeq;
	}

	/// <summary>
	/// Like DoAnimInBatches but spinning, with offsets starting at 0.1, e.g. count 3 gives 0.1, 0.3
	/// and 0.5. Nothing is returned.
	/// </summary>
	public static void DoAnimRotateInBatches(Sprite spr, Vector3 fromPos, Vector3 toPos, Vector2 size, int count = 1, Action callback = null)
	{
		for (int i = 0; i < count; i++) {
			if (i + 1 == count) {
				MessageManager.DoAnimRotate(spr, fromPos, toPos, size, 0.1f + 0.2f * i, callback);
			} else {
				MessageManager.DoAnimRotate(spr, fromPos, toPos, size, 0.1f + 0.2f * i);
			}
		}
	}

	/// <summary>
	/// Shared by DoAnim and DoAniEffect2, and created in Init with size argument 6.
	/// </summary>
	private static Pool<GameObject> _effectPool;
	/// <summary>
	/// 贝塞尔曲线飞行特效
	/// </summary>
	/// <param name="fromPos"></param>
	/// <param name="endPos"></param>
	/// <param name="delta"></param>
	private static void DoAniEffect2(Sprite sprite, Vector3 fromPos, Vector3 endPos, Bezier2Type type, Vector3 delta, Vector3 size, float duration = 2f, Action callback = null)
	{
		if (!_hasInited) {
			Init();
		}

		GameObject aniGo = _effectPool.Get();
		aniGo.transform.localScale = Vector3.one;
		aniGo.SetActive(true);
		Transform itemGo = aniGo.transform.Find("Root");
		itemGo.transform.position = fromPos;
		var image = itemGo.GetComponentInChildren<Image>();
		image.sprite = sprite;
		image.rectTransform.sizeDelta = size;
		// First nudges the item by delta in local space over 0.2s, then flies it from there along
		// a 5-point curve to endPos. The object returns to the pool before the callback runs.
		itemGo.DOLocalMove(itemGo.localPosition + delta, 0.2f, false).OnComplete(delegate () {
			DoPathBezier(itemGo, endPos, type, duration, 5, delegate () {
				_effectPool.Put(aniGo);
				callback?.Invoke();
			});
		});
	}

	/// <summary>
	/// Chooses how DoPathBezier builds the control point. Define has no case there, so it keeps the
	/// midpoint default, the same as Linear.
	/// </summary>
	public enum Bezier2Type
	{
		In1 = 0,
		In2 = 1,
		In3 = 2,
		Out1 = 3,
		Out2 = 4,
		Out3 = 5,
		Linear = 6,
		Define = 7,
	}

	/// <summary>
	/// count only picks a formation of 2, 3 or 7 copies; it is not the number of copies. Flight
	/// time is distance / 10 / speed, e.g. distance 600 at speed 60 gives 1s.
	/// </summary>
	public static void DoAnimInBatches2(Sprite sprite, Vector3 fromPos, Vector3 endPos, Vector3 size, int count = 2, float speed = 60f, Action callback = null)
	{
		if (count <= 0) {
			return;
		}

		var distance = Vector3.Distance(fromPos, endPos);
		var time = distance / 10f / speed;

		// count 1–2 gives two copies, 3–5 gives three, and 6 or more gives seven. The delta
		// offsets fan the copies out before they fly, and only the last copy in each group gets
		// the callback.
		if (count <= 2) {
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out1, new Vector3(-20, 40, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out2, new Vector3(20, 40, 0), size, time, callback);
		} else if (count <= 5) {
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out1, new Vector3(0, 50, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out2, new Vector3(-30, 30, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out1, new Vector3(30, 30, 0), size, time, callback);
		} else {
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.In1, new Vector3(0, 66, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.In2, new Vector3(30, 54, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out1, new Vector3(-42, 40, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out2, new Vector3(60, -10, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out2, new Vector3(-50, -20, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Linear, new Vector3(0, 20, 0), size, time);
			DoAniEffect2(sprite, fromPos, endPos, Bezier2Type.Out1, new Vector3(0, -20, 0), size, time, callback);
		}
	}

	/// <summary>
	/// The control point starts at the midpoint of start and end. Each type swaps its x and/or y
	/// for the start's or end's value, and z always stays the midpoint.
	/// </summary>
	public static void DoPathBezier(Transform trans, Vector3 endPos, Bezier2Type type, float duration = 2, int countPoint = 5, Action callback = null)
	{
		var zendLocation = (trans.position.z + endPos.z) / 2f;
		var xendLocation = (trans.position.x + endPos.x) / 2f;
		var yendLocation = (trans.position.y + endPos.y) / 2f;

		Vector3 controllPos = new Vector3(xendLocation, yendLocation, zendLocation);
		switch (type) {
		// Example from (0,0) to (100,200): In1 gives (100,100), In2 gives (50,0), Out1 gives
		// (0,100) and Out2 gives (50,200).
		case Bezier2Type.In1: {
				controllPos = new Vector3(endPos.x, yendLocation, zendLocation);
			}
			break;
		case Bezier2Type.In2: {
				controllPos = new Vector3(xendLocation, trans.position.y, zendLocation);
			}
			break;
		case Bezier2Type.In3: {
				controllPos = new Vector3(endPos.x, trans.position.y, zendLocation);
			}
			break;
		case Bezier2Type.Out1: {
				controllPos = new Vector3(trans.position.x, yendLocation, zendLocation);
			}
			break;
		case Bezier2Type.Out2: {
				controllPos = new Vector3(xendLocation, endPos.y, zendLocation);
			}
			break;
		case Bezier2Type.Out3: {
				controllPos = new Vector3(trans.position.x, endPos.y, zendLocation);
			}
			break;
		case Bezier2Type.Linear: {
				controllPos = new Vector3(xendLocation, yendLocation, zendLocation);
			}
			break;
		}

		Tween tween;
		// When start and end share an exact x or y value, the item moves in a straight line
		// instead of along the curve.
		if (trans.position.y == endPos.y || trans.position.x == endPos.x) {
			tween = trans.DOMove(endPos, duration);
		} else {
			// The sampled path leaves out the start point, because DOPath begins from the current
			// position. PathType.Linear joins the samples with straight segments.
			Vector3[] path = Bezier2Path(trans.position, controllPos, endPos, countPoint);
			tween = trans.DOPath(path, duration, DG.Tweening.PathType.Linear);
		}
		// InQuad starts slowly and speeds up towards endPos.
		tween.SetEase(Ease.InQuad);
		tween.OnComplete(delegate () {
			callback?.Invoke();
		});
	}

	/// <summary>
	/// Samples GLobal.Bezier2 at t = i/pointCount for i from 1 to pointCount. For example, 5 points
	/// give t 0.2, 0.4, 0.6, 0.8 and 1.0, so the last point is the end. A pointCount of 0 yields an
	/// empty array.
	/// </summary>
	public static Vector3[] Bezier2Path(Vector3 startPos, Vector3 controlPos, Vector3 endPos, int pointCount = 5)
	{
		Vector3[] path = new Vector3[pointCount];
		for (int i = 1; i <= pointCount; i++) {
			float time = (float)i / pointCount;
			var pointPos = GLobal.Bezier2(startPos, controlPos, endPos, time);
			path[i - 1] = pointPos;
		}

		return path;
	}

	/// <summary>
	/// 展示获取物品物品
	/// 7个物品以上，展示弹窗物品获取
	/// 少于7个物品，tip显示
	/// </summary>
	/// <param name="itemList"></param>
	public static void ShowRewards<T>(List<T> itemList) where T : IItemData
	{
		// Copies entries into the shared list, keeping those with a non-zero Num plus id 501 even
		// at zero. An empty result shows nothing; 1–7 items go to the reward tip widget; more than
		// 7 open the rewards dialog.
		list.Clear();
		for (int i = 0; i < itemList.Count; i++) {
			var item = itemList[i];
			if (item.Num != 0 || item.Id == 501) {
				list.Add(item);
			}
		}

		if (list.Count <= 0) {
			return;
		}

		// The dialog path returns before Init, so it works without the root being built.
		if (list.Count > 7) {
			DialogManager.Show<_D_ShowRewards>().Show<IItemData>(list);
			return;
		}

		if (!_hasInited) {
			Init();
		}

		_rewardListRoot.Show(list);
	}

	/// <summary>
	/// Reusable buffer for ShowRewards&lt;T&gt;, cleared at the start of each call.
	/// </summary>
	static List<IItemData> list = new List<IItemData>(10);
	public static void ShowRewards(string rewards)
	{
		// Parses the reward string with GlobalUtils.ParseItem4 and sends the result through the
		// generic filter.
		ShowRewards(new List<P_Item2>(GlobalUtils.ParseItem4(rewards)));
	}

	public static void ShowArrayRewards(P_Item[] items)
	{
		ShowRewards(new List<P_Item>(items));
	}

	public static void ShowRewards(List<P_Item3> items)
	{
		// Converts each entry to P_Item from its itemid and count, then reuses the generic path.
		List<P_Item> rewards = new List<P_Item>(items.Count);
		for (int i = 0; i < items.Count; i++) {
			rewards.Add(new P_Item(items[i].itemid, items[i].count));
		}

		ShowRewards(rewards);
	}

	public static void ShowRewards(P_Item3[] items)
	{
		ShowRewards(new List<P_Item3>(items));
	}

	public static void ShowRewards(P_Item item)
	{
		ShowRewards(new List<P_Item>() { item });
	}

	public static void ShowTechTip(int tid)
	{
		if (!_hasInited) {
			Init();
		}
		// Looks up the tech config by id and passes the result to the tech widget.
		_techHint.OnShow(Cfg.Tech.GetTechData(tid));
	}

	/// <summary>
	/// Earliest time the next staggered hint may appear; 0 means the next one shows at once.
	/// _deltaTime is the 0.5s gap between hints.
	/// </summary>
	private static float _nextTime = 0;
	private static float _deltaTime = 0.5f;
}

/// <summary>
/// Stack-based pool. Get pops the most recently pushed element, or creates one when none is idle,
/// and runs actionOnGet on new and reused elements alike. count is the number of idle elements, not
/// the total created.
/// </summary>
class ObjectPool<T>
{
	public int count { get { return _stack.Count; } }
	private readonly Func<T> _createFunc;
	private readonly Action<T> _actionOnGet;
	private readonly Action<T> _actionOnPush;
	private readonly Stack<T> _stack = new Stack<T>();

	public ObjectPool(Func<T> onCreate, Action<T> actionOnGet, Action<T> actionOnPush)
	{
		_createFunc = onCreate;
		_actionOnGet = actionOnGet;
		_actionOnPush = actionOnPush;
	}

	public T Get()
	{
		T element;
		if (_stack.Count == 0) {
			element = _createFunc();
		} else {
			element = _stack.Pop();
		}

		if (_actionOnGet != null) {
			_actionOnGet(element);
		}
		return element;
	}

	public void Push(T element)
	{
		// The push action runs before the element is stored, so an element is already reset when a
		// later Get pops it.
		if (_actionOnPush != null) {
			_actionOnPush(element);
		}
		_stack.Push(element);
	}
}

/// <summary>
/// Resolves sprites by resource path. The two arrays are loaded on first access and cached; every
/// other method loads on each call.
/// </summary>
public static class SpriteConfig
{
	#region 战舰品质背景
	[Tooltip("按钮icon")]
	static Sprite[] _btnImg;

	/// <summary>
	/// Loaded once on first use and indexed by (int)BtnType, so GetBtnSprite accepts only values 0
	/// to 4.
	/// </summary>
	static Sprite[] BtnImg {
		get {
			return _btnImg ?? (_btnImg = new[]{
				 JDResources.Load<Sprite>("Button/btn_31"),
				 JDResources.Load<Sprite>("Button/btn_17"),
				 JDResources.Load<Sprite>("Button/btn_37"),
				 JDResources.Load<Sprite>("Button/btn_162"),
				 JDResources.Load<Sprite>("Button/btn_85"),
			 });
		}
	}

	public static Sprite GetBtnSprite(BtnType type)
	{
		return BtnImg[(int)type];
	}

	/// <summary>
	/// Only three backgrounds exist: id 0 maps to the first, the listed ids map to the second or
	/// third, and every other id falls to the third.
	/// </summary>
	public static Sprite LoadFrameBg(int itemId)
	{
		switch (itemId) {
		case 0:
			return JDResources.Load<Sprite>("item/img_122_04");
		case 13008:
			return JDResources.Load<Sprite>("item/img_122_05");
		case 13007:
			return JDResources.Load<Sprite>("item/img_122_06");
		case 13014:
			return JDResources.Load<Sprite>("item/img_122_05");
		case 13032:
			return JDResources.Load<Sprite>("item/img_122_06");
		case 13033:
			return JDResources.Load<Sprite>("item/img_122_06");
		default:
			return JDResources.Load<Sprite>("item/img_122_06");
		}
	}
	/// <summary>
	/// Id 0 gets a fixed sprite; any other id is looked up in the item config.
	/// </summary>
	public static Sprite LoadFrame(int itemId)
	{
		if (itemId == 0) {
			return JDResources.Load<Sprite>("item/20190");
		}

		return Cfg.Item.GetItemIcon(itemId);
	}

	/// <summary>
	/// Each of the six units has an inactive/active sprite pair. Any other value throws, so callers
	/// must pass one of these units.
	/// </summary>
	public static Sprite GetUnitSprit(int unit, bool active = false)
	{
		switch (unit) {
		case (int)Battlefield.Unit.B:
			if (active) {
				return JDResources.Load<Sprite>("Icon/icon_255");
			} else {
				return JDResources.Load<Sprite>("Icon/icon_254");
			}
		case (int)Battlefield.Unit.CV:
			if (active) {
				return JDResources.Load<Sprite>("Icon/icon_253");
			} else {
				return JDResources.Load<Sprite>("Icon/icon_252");
			}
		case (int)Battlefield.Unit.CA:
			if (active) {
				return JDResources.Load<Sprite>("Icon/icon_251");
			} else {
				return JDResources.Load<Sprite>("Icon/icon_250");
			}
		case (int)Battlefield.Unit.DD:
			if (active) {
				return JDResources.Load<Sprite>("Icon/icon_245");
			} else {
				return JDResources.Load<Sprite>("Icon/icon_244");
			}
		case (int)Battlefield.Unit.SS:
			if (active) {
				return JDResources.Load<Sprite>("Icon/icon_247");
			} else {
				return JDResources.Load<Sprite>("Icon/icon_246");
			}
		case (int)Battlefield.Unit.SY:
			if (active) {
				return JDResources.Load<Sprite>("Icon/icon_249");
			} else {
				return JDResources.Load<Sprite>("Icon/icon_248");
			}
		}

		throw new Exception("cant find unit sprite");
	}
	#endregion

	#region 舰种小图标
	[Tooltip("战舰类型图标")]
	static Sprite[] _shipTypeIcon;
	/// <summary>
	/// Index 0 holds null and entries 1 to 5 are loaded, so a lookup with 0 yields null.
	/// </summary>
	public static Sprite[] ShipTypeIcon {
		get {
			return _shipTypeIcon ?? (_shipTypeIcon = new[] {
				null,
				JDResources.Load<Sprite>("ShipTypeIcons/1_0_1"),//战列
				JDResources.Load<Sprite>("ShipTypeIcons/2_0_1"),//航母
				JDResources.Load<Sprite>("ShipTypeIcons/3_0_1"),//航巡
				JDResources.Load<Sprite>("ShipTypeIcons/4_0_1"),//驱逐
				JDResources.Load<Sprite>("ShipTypeIcons/5_0_1")//潜艇
			});
		}
	}
	#endregion

	public static Sprite GetStateBtnSprite(bool inLeague)
	{
		if (inLeague) {
			return JDResources.Load<Sprite>("State/btn_169");
		} else {
			return JDResources.Load<Sprite>("State/btn_484");
		}
	}

	#region 装备或者科技的标签
	/// <summary>
	/// Maps effect tags and ship-class tags to button sprite paths. A tag with no case here leaves
	/// name as the empty string set above.
	/// </summary>
	public static Sprite GetTagSprite(int tag)
	{
		var name = "";
		switch (tag) {
		case (int)Tag.进攻:
			name = "Button/btn_514";
			break;
		case (int)Tag.全面:
			name = "Button/btn_521";
			break;
		case (int)Tag.收割:
			name = "Button/btn_515";
			break;
		case (int)Tag.啃硬:
			name = "Button/btn_516";
			break;
		case (int)Tag.护卫:
			name = "Button/btn_522";
			break;
		case (int)Tag.支援:
			name = "Button/btn_526";
			break;
		case (int)Tag.延缓:
			name = "Button/btn_524";
			break;
		case (int)Tag.回合开始:
			name = "Button/btn_517";
			break;
		case (int)Tag.战斗开始:
			name = "Button/btn_518";
			break;
		case (int)Tag.回合结束:
			name = "Button/btn_519";
			break;
		case (int)Tag.遭遇:
			name = "Button/btn_523";
			break;
		case (int)Tag.攻击前:
			name = "Button/btn_525";
			break;
		case (int)Tag.被击前:
			name = "Button/btn_520";
			break;
		case (int)Tag.宽域:
			name = "Button/btn_744";
			break;
		//舰种
		case (int)Tag.战列:
			name = "Button/btn_532";
			break;
		case (int)Tag.驱逐:
			name = "Button/btn_533";
			break;
		case (int)Tag.航母:
			name = "Button/btn_534";
			break;
		case (int)Tag.巡洋:
			name = "Button/btn_535";
			break;
		case (int)Tag.潜艇:
			name = "Button/btn_536";
			break;
		}

		return JDResources.Load<Sprite>(name);
	}
	#endregion
}
