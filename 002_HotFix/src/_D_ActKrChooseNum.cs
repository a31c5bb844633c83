/*
 * Lets the player pick an amount to invest through a text field, a slider and plus/minus buttons,
 * always clamped to the lower and upper limits in RemainActKrInfo's info. Each control writes the
 * clamped value to _investNum and calls RefreshDesc, which writes it back to the field and slider
 * and shows the resulting gain. OnShow must run before the controls are used, because every
 * handler reads _info.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _D_ActKrChooseNum : Dialog
{
    private Image _itemIcon;
    private Image _quaImg;
    private Button _btnClose;
    private Button _btnUseItem;

    private InputField _textInput;
    private Button _btnReduce1;
    private Button _btnAdd1;
    private Slider _slider;
    private EventTrigger _eventTrigger;
    private Text _textTotalGet;
    /// <summary>
    /// This is not reset or re-clamped in OnShow, so reopening the dialog shows the last amount.
    /// </summary>
    private int _investNum = 1;
    private P_ActKr _info;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _itemIcon = transform.Find<Image>("Main/Icon/Img_icon", true);
        _textInput = transform.Find<InputField>("Main/UsePart/InputField", true);
        _btnReduce1 = transform.Find<Button>("Main/UsePart/Btn_reduce", true);
        _btnAdd1 = transform.Find<Button>("Main/UsePart/Btn_add", true);
        _slider = transform.Find<Slider>("Main/UsePart/Slider", true);
        _btnUseItem = transform.Find<Button>("Main/Button/Btn_use", true);
        _btnClose = transform.Find<Button>("Main/Button/Btn_close", true);
        _eventTrigger = transform.Find<EventTrigger>("Main/UsePart/InputField", true);
        _textTotalGet = transform.Find<Text>("Main/UsePart/Text_get", true);
        _quaImg = transform.Find<Image>("Main/Icon/Img_qua", true);
    }

    protected override void OnCreate()
    {
        // Selecting the field clears its text through ClearInput, so typing starts from empty.
        var entry = new EventTrigger.Entry {eventID = EventTriggerType.Select};
        _eventTrigger.triggers.Add(entry);
        entry.callback.AddListener(ClearInput);
        _textInput.onEndEdit.AddListener((value) =>{
            // Only digit strings under 10 characters are parsed, which keeps int.Parse within int
            // range; for example, 2500 with limits 10..1000 becomes 1000. Any other text keeps the
            // previous amount, and RefreshDesc rewrites the field with it.
            if (Regex.IsMatch(value, "^[0-9]+$") && value.Length < 10)
            {
                int inputAmount = int.Parse(value);
                _investNum = Mathf.Clamp(inputAmount, _info.invest_lower_limit, _info.invest_upper_limit);
            }
            // Moving selection to the use button takes focus off the field.
            _btnUseItem.Select();
            RefreshDesc();
        });
        // Surrogate characters are replaced with '\0', which InputField drops.
        _textInput.onValidateInput += (text, charIndex, addedChar) => char.GetUnicodeCategory(addedChar) != System.Globalization.UnicodeCategory.Surrogate ? addedChar : '\0';
        _slider.onValueChanged.AddListener(value =>
                {
                    // The slider value is truncated to int before clamping.
                    _investNum = Mathf.Clamp((int) value, _info.invest_lower_limit, _info.invest_upper_limit);
                    RefreshDesc();
                });
        _btnClose.onClick.AddListener(Close);
        _btnReduce1.onClick.AddListener(()=>
        {
            _investNum = Mathf.Clamp(_investNum - 1, _info.invest_lower_limit, _info.invest_upper_limit);
            RefreshDesc();
        });
        _btnAdd1.onClick.AddListener(() =>
        {
            _investNum = Mathf.Clamp(_investNum + 1, _info.invest_lower_limit, _info.invest_upper_limit);
            RefreshDesc();
        });
        _btnUseItem.onClick.AddListener(()=>
        {
            // The investment is sent only if the count of item 10 covers the amount; the dialog
            // closes in either case.
            if(ItemHelper.IsCountEnough(10, _investNum))
                Singleton<RemainActKrInfo>.Instance.InvestGold(_investNum);
            Close();
        });
    }

    public void OnShow()
    {
        _itemIcon.sprite = Cfg.Item.GetItemIcon(10);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(10));

        _info = Singleton<RemainActKrInfo>.Instance.Info;
        _slider.maxValue = _info.invest_upper_limit;
        _slider.minValue = _info.invest_lower_limit;
        RefreshDesc();
    }

    private void RefreshDesc()
    {
        _textInput.text = _investNum.ToString();
        // Gain is rate / 10000 times the amount, truncated; for example, rate 15000 with amount 7
        // gives 10.5, shown as 10.
        _textTotalGet.text = string.Format(Lang.Get("投资后可获得{0}氪晶"), (int)(_info.rate / 10000f * _investNum));
        _slider.value = _investNum;
    }

    public void ClearInput(BaseEventData eventData)
    {
        _textInput.text = "";
    }

}
