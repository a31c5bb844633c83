/*
 * Draws one activity menu button: its title, text colours, icon and red-point reminder. `Refresh`
 * sets the activity id and look, then calls `Update`. `Update` can be called again later to
 * re-check the reminder. Ids 0 and 30000 have fixed titles in place of a config lookup. Any other
 * id takes its title from the `Cfg.Act` entry.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     活动按钮
/// </summary>
public class _ActMenuBtn : ListItem
{
    public int ActId { get; private set; }

    private Button _btn;
    private JDText _textName;
    private Image _icon;
    private GameObject _objFocus;
    private GameObject _objRemind;
    private GameObject _objLock;

    private EffectTextGradient _textGradient;
    private Outline _textOutine;

    #region virtual
    public override void OnCreate()
    {
        _btn = transform.GetComponent<Button>();
        _textName = transform.Find<JDText>("Text");
        _icon = transform.Find<Image>("Image");
        _objFocus = transform.Find("Focus").gameObject;
        _objRemind = transform.Find("RedPoint").gameObject;
        _textGradient = _textName.GetComponent<EffectTextGradient>();
        _textOutine = _textName.GetComponent<Outline>();
    }

    /// <summary>
    /// Returns this item so that calls can be chained after `Refresh`.
    /// </summary>
    public _ActMenuBtn Refresh(int aid)
    {
        ActId = aid;
        // Names the object after the activity id, so it can be found by id in the hierarchy.
        transform.name = aid.ToString();
        if (aid == 0)
        {
            _textName.text = Lang.Get("活动日历");
            _textGradient.colorTop = _ColorConfig.GetColorByRGBA(0xCBFFFFFF);
            _textGradient.colorBottom = Color.white;
            _textOutine.effectColor = _ColorConfig.GetColorByRGBA(0x274780FF);
        }
        else if (aid == 30000)
        {
            _textName.text = Lang.Get("敬请期待");
            _textGradient.colorTop = _ColorConfig.GetColorByRGBA(0x75A0ACFF);
            _textGradient.colorBottom = _ColorConfig.GetColorByRGBA(0xB4D8E2FF);
            _textOutine.effectColor = _ColorConfig.GetColorByRGBA(0x283E4DFF);
        }
        else
        {
            _textName.text = Cfg.Act.GetData(ActId).act_title;
            _textGradient.colorTop = _ColorConfig.GetColorByRGBA(0xCBFFFFFF);
            _textGradient.colorBottom = Color.white;
            _textOutine.effectColor = _ColorConfig.GetColorByRGBA(0x274780FF);
        }
        // The icon path is built from the id. For id 12 it is "Button/btnactivity_12".
        _icon.sprite = JDResources.Load<Sprite>(string.Format("Button/btnactivity_{0}", aid));
        SetFocus(false);
        Update();
        return this;
    }

    public void Update()
    {
        var info = ActivityManager.Instance.GetActivityInfo(ActId);
        // Shows the red point only when activity info exists and is either available or due a
        // daily reminder. Ids with no info, such as the fixed entries, get no red point.
        _objRemind.SetActive(info != null && (info.IsAvaliable() || info.DoDailyRemind()));
    }

    /// <summary>
    ///     设置是否选中状态
    /// </summary>
    public void SetFocus(bool focus)
    {
        _objFocus.SetActive(focus);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetCallback(UnityEngine.Events.UnityAction callback)
    {
        // Attaches the click action through `SetListener`.
        _btn.onClick.SetListener(callback);
    }
    #endregion
}
