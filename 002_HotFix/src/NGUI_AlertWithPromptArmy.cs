/*
 * Creates pop-up alerts from prefabs and keeps them all under one shared root that survives scene
 * loads. Each factory method instantiates a prefab, gets or adds its alert behaviour, sets the
 * text and options, and then hands the transform to SetRootForParent. SetRootForParent creates the
 * root on first use and gives each new alert a Canvas sorting order one above the last child, so
 * newer alerts draw on top. _AlertYesNoWithPrompt sizes its background to the text, and its Yes,
 * No and close buttons run callbacks that the caller sets by chaining.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/*--------------弹窗组件--------------*/
public static class _AlertWithPrompt
{
	/*------------------根节点------------------*/
	static UnityEngine.Transform _root;
	/// <summary>
	/// Shared parent of every open alert; null until the first alert is created, and null again
	/// after Destroy.
	/// </summary>
	public static UnityEngine.Transform root
	{
		get
		{
			return _root;
		}
	}
	/*---------------------------------------*/
	/*------------------OK弹窗------------------*/
	//OK
	public static _AlertOk Ok(string msg)
	{
		// The component is found by its type name as a string; if the prefab lacks it, null is
		// returned, but the instance is still parented under the root.
		var item = UnityEngine.Object.Instantiate(JDResources.Load<UnityEngine.GameObject>("AlertOK")) as UnityEngine.GameObject;
		var ret = item.GetComponent("_AlertOk") as _AlertOk;
		if (ret != null) ret.SetText(msg);
		SetRootForParent(item.transform);
		return ret;
	}
	/*------------------OK弹窗------------------*/
	//OK
	public static _AlertOk Ok(string msg, params object[] args)
	{
		// The message is a composite format string, so every placeholder in msg needs a matching
		// entry in args.
		return Ok(string.Format(msg, args));
	}
	/*--------------------------------------------------*/
	/*------------------红叉弹窗------------------*/
	//Error
	public static _AlertError Error(string msg)
	{
		// Follows the same pattern as Ok, using the error prefab and component.
		var item = UnityEngine.Object.Instantiate(JDResources.Load<UnityEngine.GameObject>("AlertError")) as UnityEngine.GameObject;
		var ret = item.GetComponent("_AlertError") as _AlertError;
		if (ret != null) ret.SetText(msg);
		SetRootForParent(item.transform);
		return ret;
	}
	/*--------------------------------------------------*/
	/*------------------仅“确定”按钮窗口------------------*/
	//OK
	public static _AlertOKWithMask AlertOk(string msg,bool isMaskClick = false)
	{
		var item = UnityEngine.Object.Instantiate(JDResources.Load<UnityEngine.GameObject>("AlertOKWithMask")) as UnityEngine.GameObject;
		// The behaviour is added when the prefab does not already carry one, so the later lookup
		// always has something to find.
		if (item.GetBehaviour<_AlertOKWithMask>() == null)
		{
			item.AddBehaviour<_AlertOKWithMask>();
		}
		_AlertOKWithMask ret = item.GetBehaviour<_AlertOKWithMask>();
		if (ret != null)
		{
			ret.SetText(msg);
			// The mask-click flag is passed through unchanged; only the alert decides what it
			// does.
			ret.SetMaskClick(isMaskClick);
		}
		SetRootForParent(item.transform);
		return ret;
	}
	/*--------------------------------------------------*/

	/*------------------设置Yes或No------------------*/
	//YesNo
	public static _AlertYesNoWithPrompt YesNo(string msg,float price = 0,bool prompt = true,int align = 0,bool onlyYes = false)
	{
		// Awake has already run when Instantiate returns, so the child references used below are
		// filled and sortingOrder is 500 before stacking changes it.
		var item = UnityEngine.Object.Instantiate(JDResources.Load<UnityEngine.GameObject>("AlertYesNoWithPrompt")) as UnityEngine.GameObject;
		if (item.GetBehaviour<_AlertYesNoWithPrompt>() == null)
		{
			item.AddBehaviour<_AlertYesNoWithPrompt>();
		}
		_AlertYesNoWithPrompt ret = item.GetBehaviour<_AlertYesNoWithPrompt>();
		if (ret != null)
		{
			ret.SetText(msg);
			//对齐方式
			switch (align)
			{
				// align 0 centres the text; -1 and 1 also shrink the text rect to the text's
				// preferred size; any other value keeps the prefab's alignment.
				case 0:
					ret.AlertText.alignment = TextAnchor.MiddleCenter;
					break;
				case -1:
					ret.AlertText.alignment = TextAnchor.MiddleLeft;
					ret.AlertText.rectTransform.sizeDelta = new Vector2(ret.AlertText.preferredWidth, ret.AlertText.preferredHeight) ;
					break;
				case 1:
					ret.AlertText.alignment = TextAnchor.MiddleRight;
					ret.AlertText.rectTransform.sizeDelta = new Vector2(ret.AlertText.preferredWidth, ret.AlertText.preferredHeight);
					break;
				default:
					break;
			}
			// When the price is zero or less, or prompt is false, SetPrompt is never called, so
			// the prompt stays hidden (Awake hides it) and setPrompt stays false.
			if (price > 0 && prompt == true)
			{
				ret.SetPrompt(price, prompt);
			}
			// For a single-button alert the No button is hidden, which also removes its path to
			// _noCallback.
			if (onlyYes) ret._btnNo.gameObject.SetActive(false);
		}
		SetRootForParent(item.transform);
		return ret;
	}
	/*--------------------------------------------------*/
	/*------------------加载转圈-------------------*/
	public static _AlertLoading Loading(string msg)
	{
		// The alert is parented before its component is read; GetComponent has no null check here,
		// so the prefab must carry _AlertLoading.
		var item = UnityEngine.Object.Instantiate(JDResources.Load<UnityEngine.GameObject>("AlertLoading")) as UnityEngine.GameObject;
		SetRootForParent(item.transform);
		var ret = item.GetComponent<_AlertLoading>();
		ret.SetText(msg);
		return ret;
	}
	/*--------------------------------------------------*/
	/*---------------------销毁问题---------------------*/
	//销毁问题处理
	public static void Destroy()
	{
		// Destroying the root also destroys every alert under it; the next alert creates a fresh
		// root.
		if (_root != null)
		{
			UnityEngine.Object.Destroy(_root.gameObject);
			_root = null;
		}
	}
	/*--------------------------------------------------*/
	/*--------------------销毁所有弹窗---------------------*/
	public static void DestroyAllAlerts()
	{
		if (_root != null)
		{
			// Unity defers Object.Destroy to the end of the frame, so childCount stays fixed
			// during the loop and each child is visited once.
			for (int i = 0; i < _root.childCount; ++i)
			{
				UnityEngine.Object.Destroy(_root.GetChild(i).gameObject);
			}
		}
	}
	/*--------------------------------------------------*/
	/*---------------确定弹窗节点及层级---------------*/
	//根
	static void SetRootForParent(UnityEngine.Transform t)
	{
		// The root is created lazily and marked DontDestroyOnLoad, so alerts survive scene
		// changes.
		if (_root == null)
		{
			var root = new GameObject("AlertRoot");
			_root = root.transform;
			UnityEngine.Object.DontDestroyOnLoad(root);
		}
		// Stacking rule: if the last child's order is 501, the new alert gets 502; the first alert
		// under an empty root keeps its own order. Both objects must have a Canvas.
		var childCount = _root.childCount;
		if (childCount > 0)
		{
			var prev = _root.GetChild(childCount - 1).GetComponent<Canvas>();
			t.GetComponent<Canvas>().sortingOrder =  prev.sortingOrder + 1;
		}
		// Parenting happens after the order is read, so the new alert is not compared with itself.
		t.SetParent(_root);
	}
	/*--------------------------------------------------*/
}

/*--------------带“Prompt”组件的 “YesNo”弹窗--------------*/
public class _AlertYesNoWithPrompt:JDBehaviour
{
	//提示文本
	[SerializeField]
	private GameObject _prompt;
	//单选按钮
	[SerializeField]
	private Button _btnPrompt;
	//取消单按钮
	[SerializeField]
	private Button _btnCancelrompt;
	//弹窗文本内容
	[Tooltip("alert内容文本")]
	public Text AlertText;
	//canvas节点
	[SerializeField]
	public Canvas _canvas;
	//YesBtn
	[SerializeField]
	public Button _btnYes;
	//YesText
	[SerializeField]
	public Text _textBtnYes;
	//NoBtn
	[SerializeField]
	public Button _btnNo;
	//NoText
	[SerializeField]
	public Text _textBtnNo;
	//关闭按钮
	[SerializeField]
	public Button _btnClose;
	//背景Rect
	[SerializeField]
	public RectTransform _bgRect;
	//文本内容节点
	[SerializeField]
	public RectTransform _textRect;
	//文本内容背景节点
	[SerializeField]
	public RectTransform _textBgRect;
	//滚动区域
	[SerializeField]
	public ScrollRect _scrollRect;
	//点击yes时触发的事件
	public System.Action _yesCallback;
	//最大文本高度
	public float _maxTextHeight;
	//点击no时触发的事件
	public System.Action _noCallback;
	//点击按钮回调
	public System.Action _buttonClickCallback;
	//打开弹窗回调
	public static System.Action _openCallback;
	//文本容器
	[SerializeField]
	public RectTransform _content;
	private int _code;

	//是否单选
	public bool setPrompt = false;
	/*----------------退出此弹窗方法----------------*/
	public void Close()
	{
		// The check skips Destroy when the object has already been destroyed.
		if (gameObject)
		{
			Destroy(gameObject);
		}
	}
	/*--------------------------------------------------*/
	/*----------------设置弹窗文本内容----------------*/
	public void SetText(string msg)
	{
		// The layout is recomputed only when the text actually changes; setting the same message
		// again skips Resize.
		if (AlertText.text != msg)
		{
			AlertText.text = msg;
			Resize();
		}
		// (0, 1) is the top of the scroll range, so each message starts out showing its first
		// line.
		_scrollRect.normalizedPosition = Vector2.up;
	}
	/*-------------------------------------------------*/

	/*----------------刷新文本层以及背景适应文本层级别----------------*/
	protected void Resize()
	{
		// The text and content heights follow the text's preferred height; the background grows by
		// the gap plus a 40 margin, with the height capped at _maxTextHeight.
		Vector2 size = _textRect.sizeDelta;
		size.y = AlertText.preferredHeight;
		_textRect.sizeDelta = size;
		Vector2 cSize = _content.sizeDelta;
		cSize.y = size.y;
		_content.sizeDelta = cSize;
		Vector2 tsize = _textBgRect.sizeDelta;
		// For example, preferred height 300, cap 880 and current background 200 give delta = 300 -
		// 200 + 40 = 140, so Main and the scroll view each grow by 140. A delta of zero or less
		// changes nothing, so the panels never shrink.
		float delta = Mathf.Min(size.y, _maxTextHeight) - tsize.y + 40;
		if (delta > 0)
		{
			Vector2 bgSize = _bgRect.sizeDelta;
			bgSize.y += delta;
			_bgRect.sizeDelta = bgSize;
			tsize.y += delta;
			_textBgRect.sizeDelta = tsize;
		}
	}
	/*-------------------------------------------------*/

	/*----------------设置单选组件是否显示并按入参控制坐标----------------*/
	public _AlertYesNoWithPrompt SetPrompt(float price,bool getValue = true)
	{
		// setPrompt becomes true even when the prompt row is hidden.
		setPrompt = true;
		if (price > 0 && getValue == true)
		{
			_prompt.gameObject.SetActive(true);
			SetPos(true);
		}
		else
		{
			_prompt.gameObject.SetActive(false);
			SetPos(false);
		}
		return this;
	}
	/*------------------------------------------------------------------*/

	/*----------------点击YES调用的回调----------------*/
	public _AlertYesNoWithPrompt SetYesCallbackWithPrompt(System.Action callback)
	{
		// Each setter returns this so calls can be chained after YesNo.
		_yesCallback = callback;
		return this;
	}
	//yes和no都调用的回调
	public _AlertYesNoWithPrompt SetButtonClickCallbackWithPrompt(System.Action callback)
	{
		_buttonClickCallback = callback;
		return this;
	}
	//点击NO调用的回调
	public _AlertYesNoWithPrompt SetNoCallbackWithPrompt(System.Action callback)
	{
		_noCallback = callback;
		return this;
	}
	/*---------------------------------------------------------*/


	/*----------------设置单选节点的位置----------------*/
	public void SetPos(bool prompt)
	{
		// The scroll view sits at y 48 with the prompt row shown and at 24 without it.
		float posY = prompt ? 48 : 24;
		_textBgRect.transform.localPosition = new Vector3(0, posY, 0);
	}
	/*------------------------------------------------*/



	/*-----------------生命周期方法-----------------*/
	public override void Awake()
	{
		// The paths are relative to the alert prefab; renaming a child there breaks these lookups.
		AlertText = transform.Find<Text>("Main/Scroll View/Viewport/Content/Text", true);
		_canvas = GetComponent<Canvas>();
		_btnYes = transform.Find<Button>("Main/Button/BtnYes", true);
		_textBtnYes = transform.Find<Text>("Main/Button/BtnYes/Text", true);
		_btnClose = transform.Find<Button>("Main/CloseBtn", true);
		_btnNo = transform.Find<Button>("Main/Button/BtnNo", true);
		_textBtnNo = transform.Find<Text>("Main/Button/BtnNo/Text", true);
		_bgRect = transform.Find<RectTransform>("Main", true);
		_textRect = transform.Find<RectTransform>("Main/Scroll View/Viewport/Content/Text", true);
		_textBgRect = transform.Find<RectTransform>("Main/Scroll View", true);
		_scrollRect = transform.Find<ScrollRect>("Main/Scroll View", true);
		_content = transform.Find<RectTransform>("Main/Scroll View/Viewport/Content", true);
		_prompt = transform.Find("Main/Prompt").gameObject;
		_btnPrompt = transform.Find<Button>("Main/Prompt/ButtonYes", true);
		_btnCancelrompt = transform.Find<Button>("Main/Prompt/ButtonNo", true);
		_noCallback = null;
		_yesCallback = null;
		// On a screen 1080 pixels tall the cap is 880, leaving 200 pixels for the buttons and
		// frame.
		_maxTextHeight = Screen.height - 200;
		// This order only holds when the alert is first in the root; SetRootForParent overrides it
		// otherwise.
		_canvas.sortingOrder = 500;

		//“单选组件”设置为不显示
		_prompt.gameObject.SetActive(false);
		//"No按钮"的点击事件
		_btnNo.onClick.AddListener(
			()=>{
				// No closes first and then runs _noCallback, followed by the shared click
				// callback.
				Close();
				 if (_noCallback != null)
				{
					_noCallback();
				}
				if(_buttonClickCallback != null)
				{
					_buttonClickCallback();
				}
			}
		);
		//"Yes按钮"的点击事件
		_btnYes.onClick.AddListener(
			()=>{
				// Yes runs its callbacks but never calls Close, so the yes callback or the caller
				// has to close the alert.
				if (_yesCallback !=null)
				{
					_yesCallback();
				}
				if(_buttonClickCallback != null)
				{
					_buttonClickCallback();
				}
			}
		);
		//"X按钮"的点击事件
		_btnClose.onClick.AddListener(
			()=>{
				// The close button runs only the shared callback, not _noCallback, and then closes
				// the alert.
				if(_buttonClickCallback != null)
				{
					_buttonClickCallback();
				}
				Close();
			}		
		);
		//“单选组件”的点击事件
		_btnPrompt.onClick.AddListener(
			()=>{
				// Pressing the prompt button shows the cancel button and clears setPrompt;
				// pressing cancel reverses both, so setPrompt is true only while the cancel button
				// is hidden.
				_btnCancelrompt.gameObject.SetActive(true);
				setPrompt = false;
			}
		);
		//“取消单选组件”的点击事件
		_btnCancelrompt.onClick.AddListener(
			()=>{
				_btnCancelrompt.gameObject.SetActive(false);
				setPrompt = true;
			}
		);
	}
	/*----------------------------------------------*/


	/*---------------关于Yes/No按钮的方法---------------*/
	//设置Yes按钮文本
	public _AlertYesNoWithPrompt SetYesButonTextwWithPrompt(string text)
	{
		// Both label setters return this, so they chain with the callback setters.
		_textBtnYes.text = text;
		return this;
	}
	//设置No按钮文本
	public _AlertYesNoWithPrompt SetNoButonTextWithPrompt(string text)
	{
		_textBtnNo.text = text;
		return this;
	}
	/*---------------------------------------------------*/
}
