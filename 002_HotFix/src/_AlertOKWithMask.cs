/*
 * A modal alert with one confirm button and a full-screen mask button. Awake finds its parts by
 * fixed child paths, places its canvas above other UI, wires both buttons and runs a static open
 * callback shared by every alert. SetText swaps the message and resizes the text, content, scroll
 * view and background to fit, up to a height taken from the screen. The confirm button runs the
 * stored callback and then destroys the alert; the mask destroys it only after SetMaskClick(true).
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class _AlertOKWithMask : JDBehaviour//其实是_AlertOK，只是其上挂有一个Mask按钮，名字比较奇怪，中途也找过策划，但是无果，所以就将错就错了
{
    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private Button _btn;
    [SerializeField]
    private Button _btnClose;//mask按钮
    [SerializeField]
    private Text _txtBtn;
    [SerializeField]
    private RectTransform _bgRect;
    [SerializeField]
    private RectTransform _textRect;
    [SerializeField]
    private RectTransform _textBgRect;
    [SerializeField]
    private RectTransform _content;

    [Tooltip("alert内容文本")]
    public JDText _alertText;

    /// <summary>
    /// Set through SetCallback and run by the confirm button just before the alert is destroyed;
    /// closing through the mask or Close does not run it.
    /// </summary>
    private Action _callback;

    /// <summary>
    /// 内容文本的最大高度，
    /// 如果超过此值就会显示背景儿滚动条
    /// </summary>
    private float _maxTextHeight;
    private void OnClick()
    {
        if (_callback != null)
        {
            _callback();
        }
        JDBehaviour.Destroy(gameObject);
    }
    //Mask按钮点击后会关闭消息弹出框
    public void Close()
    {
        if (gameObject)
        {
            JDBehaviour.Destroy(gameObject);
        }
    }
    /// <summary>
    /// 当文本显示发生改变的时候会尺寸会发生变化
    /// </summary>
    /// <param name="msg"></param>
    public void SetText(string msg)
    {
        //当文本播报打开时设置文本自动还有可能调用到该方法，这里设置判断为如果文本不为空，则需对文本更新
        if(_alertText.text != msg)
        {
            _alertText.text = msg;

            Resize();
        }

    }

    //设置是否能通过点击拓展出来的遮罩来退出我们的预制体
    private bool _isMaskClick = false;
    public void SetMaskClick(bool isMaskClick)
    {
        _isMaskClick = isMaskClick;
    }

    public override void Awake()
    {
        // Every serialized reference is looked up again here by path, so the paths must match the
        // prefab hierarchy; the text component and its RectTransform come from the same node.
        _alertText = UguiExtension.Find<JDText>(transform, "Main/Scroll View/Viewport/Content/Text", true);
        _canvas = GetComponent<Canvas>();
        _btn = UguiExtension.Find<Button>(transform, "Main/Button/Button", true);
        _txtBtn = UguiExtension.Find<JDText>(transform, "Main/Button/Button/Text_Button", true);

        //Main是背景文本框
        _bgRect = UguiExtension.Find<RectTransform>(transform, "Main", true);
        //Text是文本显示区域，然而数值也不是文本的实际高度
        _textRect = UguiExtension.Find<RectTransform>(transform, "Main/Scroll View/Viewport/Content/Text", true);
        _textBgRect = UguiExtension.Find<RectTransform>(transform, "Main/Scroll View", true);
        _content = UguiExtension.Find<RectTransform>(transform, "Main/Scroll View/Viewport/Content", true);

        _btnClose = UguiExtension.Find<Button>(transform, "Bg_InterfaceMask", true);

        // Example: a screen 1080 pixels high gives a cap of 880 for the visible text height.
        _maxTextHeight = Screen.height - 200;
        // 设置较高的层级，保证覆盖界面元素
        _canvas.sortingOrder = 500;

        // 确定按钮
        _btn.onClick.AddListener(OnClick);


        //Mask按钮，当点击事件触发时删除当前预制体对象
        _btnClose.onClick.AddListener(() =>
        {
            //当我们设置为可点击遮罩退出时
            if(_isMaskClick)
            {
                Close();
            }
        });

        //打开的时候的回调
        if (_openCallback != null)
        {
            // The static callback is read during Awake, so it must be set before the alert is
            // created; it stays set for later alerts until it is replaced.
            _openCallback();
        }

    }
    /// <summary>
    /// 使内容的Content尺寸自适应我们的Text，使外层View滚动框能够随着Content高度动态改变
    /// 原因是，如果Content和滚动框的高度完全一致且不滚动，那么当内容太大的时候会超出滚动框UI图片的的范围
    /// </summary>
    private void Resize()
    {
        // The text node and the content are both set to the text's preferred height, so the scroll
        // view can scroll over the whole message.
        Vector2 size = _textRect.sizeDelta;
        size.y = _alertText.preferredHeight;
        _textRect.sizeDelta = size;

        Vector2 contentSize = _content.sizeDelta;        
        contentSize.y = size.y;
        _content.sizeDelta = contentSize;

        //背景图片框，要根据Content的高度来进行自适应以期椭装下Content
        Vector2 bgSize = _textBgRect.sizeDelta;
        // The growth needed for the scroll view to be 40 units taller than the visible text.
        // Example: a preferred height of 300, a cap of 880 and a 200-high scroll view give dy =
        // 300 - 200 + 40 = 140, so the background and the scroll view each grow by 140.
        float dy = Mathf.Min(size.y, _maxTextHeight) - bgSize.y+40;
        // Sizes only grow here; a shorter message leaves the background at its current size.
        if (dy > 0)
        {
            Vector2 rectSize = _bgRect.sizeDelta;
            rectSize.y += dy;
            _bgRect.sizeDelta = rectSize;

            bgSize.y += dy;
            _textBgRect.sizeDelta = bgSize;
        }
    }

    /// <summary>
    /// Returns this so calls can be chained after the alert is created.
    /// </summary>
    public _AlertOKWithMask SetCallback(Action callback)
    {
        _callback = callback;
        return this;
    }

    public _AlertOKWithMask SetButtonText(string str)
    {
        _txtBtn.text = str; return this;
    }

    //为了解决二级菜单无法正确跟新时间的问题而添加的“打开该alert时的回调”
    private static System.Action _openCallback;
    /// <summary>
    /// Replaces the single callback shared by all alerts; passing null stops it from running.
    /// </summary>
    public static void SetOpenCallback(System.Action callback)
    {
        _openCallback = callback;
    }

}
