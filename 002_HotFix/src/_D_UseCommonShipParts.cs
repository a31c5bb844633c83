/*
 * Lets the player choose how many of one bag item to use. Show reads the owned count, sets the
 * maximum _oneUseMaxNum, picks a default amount and refreshes. The input field, slider and ±1
 * buttons all write _itemUseNum clamped to [1, max] and then call RefreshSliderAndDesc, which
 * writes the value back to the slider and field and updates the total-gain text. The use button
 * passes the amount to the caller's callback and closes on the next frame.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class _D_UseCommonShipParts : Dialog
{
    private Text _textName;
    private Text _textDesc;
    private Text _textTotalCount;
    private Image _itemIcon;
    private InputField _textInput;
    private Text _textTotalGet;
    private Button _btnReduce1;
    private Button _btnAdd1;
    private Slider _slider;
    private Button _btnUseItem;
    private Text _useBtnText;
    private Text _captMatResolveNote;
    private Button _btnClose;
    private EventTrigger _eventTrigger;
    private GameObject _useGo;
    private Image _quaImg;

    private int _itemId;
    private int _itemUseNum = 1;
    private int _oneUseMaxNum = 1;
    /// <summary>
    /// Hard cap on the amount for one use, whatever the player owns.
    /// </summary>
    private const int MaxUseLimit = 1000;
    private Action<int> _useItemCallBack;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textName = UguiExtension.Find<Text>(transform, "Main/Text_name");
        _textDesc = UguiExtension.Find<Text>(transform, "Main/Text_desc");
        _textTotalCount = UguiExtension.Find<Text>(transform, "Main/Icon/Text_count");
        _itemIcon = UguiExtension.Find<Image>(transform, "Main/Icon/Img_icon");
        _textInput = UguiExtension.Find<InputField>(transform, "Main/UsePart/InputField");
        _textTotalGet = UguiExtension.Find<Text>(transform, "Main/UsePart/Text_get");
        _btnReduce1 = UguiExtension.Find<Button>(transform, "Main/UsePart/Btn_reduce");
        _btnAdd1 = UguiExtension.Find<Button>(transform, "Main/UsePart/Btn_add");
        _slider = UguiExtension.Find<Slider>(transform, "Main/UsePart/Slider");
        _btnUseItem = UguiExtension.Find<Button>(transform, "Main/Button/Btn_use");
        _useBtnText = UguiExtension.Find<Text>(transform, "Main/Button/Btn_use/Text");
        _captMatResolveNote = UguiExtension.Find<Text>(transform, "Main/Text_note");
        _btnClose = UguiExtension.Find<Button>(transform, "Main/Button/Btn_close");
        _eventTrigger = UguiExtension.Find<EventTrigger>(transform, "Main/UsePart/InputField");
        _useGo = UguiExtension.Find<GameObject>(transform, "Main/UsePart");
        _quaImg = UguiExtension.Find<Image>(transform, "Main/Icon/Img_qua");
        _useBtnText.text = Lang.Get("使用");
    }

    protected override void OnCreate()
    {
        // Selecting the field clears the "n/max" text so the player types into an empty field.
        var entry = new EventTrigger.Entry { eventID = EventTriggerType.Select };
        _eventTrigger.triggers.Add(entry);
        entry.callback.AddListener(ClearInput);
        //S文本编辑结束,取输入值
        _textInput.onEndEdit.AddListener(value =>
        {
            // Accepts only up to 9 digits, so int.Parse cannot overflow. Any other input keeps the
            // previous amount, and the refresh restores the text.
            if (Regex.IsMatch(value, "^[0-9]+$") && value.Length < 10)
            {
                var inputNum = int.Parse(value);
                _itemUseNum = Mathf.Clamp(inputNum, 1, _oneUseMaxNum);
            }
            _btnUseItem.Select();
            RefreshSliderAndDesc();
        });
        // Returning '\0' makes the InputField drop surrogate characters such as emoji halves.
        _textInput.onValidateInput += (string text, int charIndex, char addedChar) => 
            char.GetUnicodeCategory(addedChar) == UnicodeCategory.Surrogate ? '\0' : addedChar;
        _slider.onValueChanged.AddListener(value =>
        {
            // RefreshSliderAndDesc sets slider.value to this same clamped number, so the slider
            // raises no second change.
            _itemUseNum = Mathf.Clamp((int)value, 1, _oneUseMaxNum);
            RefreshSliderAndDesc();
        });
        _btnClose.onClick.AddListener(() => Close());
        _btnReduce1.onClick.AddListener(() =>
        {
            _itemUseNum = Mathf.Clamp(_itemUseNum - 1, 1, _oneUseMaxNum);
            RefreshSliderAndDesc();
        });
        _btnAdd1.onClick.AddListener(() =>
        {
            _itemUseNum = Mathf.Clamp(_itemUseNum + 1, 1, _oneUseMaxNum);
            RefreshSliderAndDesc();
        });
        _btnUseItem.onClick.AddListener(() =>
        {
            _useItemCallBack?.Invoke(_itemUseNum);
            //清除数据
            _Scheduler.Instance.PerformInNextFrame(Close);
        });
    }

    public void Show(int itemId, int defaultUseNum = -1, Action<int> useItemCallBack = null)
    {
        _itemId = itemId;
        _useItemCallBack = useItemCallBack;
        var haveCount = (int)Uinfo.Instance.Bag.GetItemCount(itemId);
        if (haveCount <= 0)
        {
            Alert.Ok(Lang.Get("该物品数量为0，不能使用"));
            Close();
        }

        RefreshIcon(itemId, haveCount);
        _useGo.SetActive(true);
        _captMatResolveNote.gameObject.SetActive(false);
        _btnUseItem.gameObject.SetActive(true);
        // The limit must be set before the amount, because SetUseNum caps to _oneUseMaxNum.
        SetUseLimit(haveCount);
        SetUseNum(defaultUseNum);
        RefreshSliderAndDesc();
    }

    private void SetUseNum(int defaultUseNum)
    {
        // A positive requested default is capped by the maximum. Items that fail SelectItemType
        // start at 1, the two listed ids take their value from Cfg, and every other item starts at
        // the maximum.
        if (defaultUseNum > 0)
        {
            _itemUseNum = Mathf.Min(defaultUseNum, _oneUseMaxNum);
            return;
        }
        if (!Cfg.Item.SelectItemType(_itemId, true))
        {
            _itemUseNum = 1;
            return;
        }
        if (_itemId == 18001 || _itemId == 22106)
        {
            _itemUseNum = Cfg.Item.SetUseItemMaxNum(_itemId, _oneUseMaxNum);
            return;
        }
        _itemUseNum = _oneUseMaxNum;
    }

    private void SetUseLimit(int haveCount)
    {
        // Bounds the amount so that amount × use_num stays within int, rounded down for display.
        // Example: use_num 3 gives 715,827,882 and then 715,827,800. Use_num 100,000,000 gives 21
        // and then 20. The result is then limited by 1000 and the owned count.
        var useNumPerItem = Cfg.Item.GetItemData(_itemId).use_num;
        if (useNumPerItem > 0)
        {
            var maxBy1 = int.MaxValue / useNumPerItem;
            if (maxBy1 > 100)
            {
                maxBy1 = (maxBy1 / 100) * 100;
            }
            else if (maxBy1 > 10)
            {
                maxBy1 = (maxBy1 / 10) * 10;
            }
            _oneUseMaxNum = Mathf.Min(MaxUseLimit, haveCount, maxBy1);
        }
        else
        {
            _oneUseMaxNum = Mathf.Min(MaxUseLimit, haveCount);
        }
        _slider.maxValue = _oneUseMaxNum;
    }

    private void RefreshIcon(int itemId, int haveCount)
    {
        _itemIcon.sprite = Cfg.Item.GetItemIcon(itemId);
        _textName.text = Cfg.Item.GetItemName(itemId);
        _textDesc.text = Cfg.Item.GetItemDesc(itemId);
        _textTotalCount.text = $"x{GLobal.NumFormat_2(haveCount)}";
        var qua = Cfg.Item.GetItemQua(itemId);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
    }

    private void RefreshSliderAndDesc()
    {
        _slider.value = _itemUseNum;
        // Shows "n/max" with max greyed through rich text. Because this text is not all digits,
        // ending an edit without typing keeps the current amount.
        _textInput.text = $"{_itemUseNum}<Color=#99ffffff>/{_oneUseMaxNum}</Color>";
        var itemUseDesc = Cfg.Item.GetItemUseDesc(_itemId);
        if (string.IsNullOrEmpty(itemUseDesc))
        {
            _textTotalGet.gameObject.SetActive(false);
            return;
        }
        // The long multiply avoids int overflow. Example: 5 used at a base of 200 gives 1000,
        // which fills {0} of the description format.
        var totalResource = GLobal.NumFormat((long)_itemUseNum * Cfg.Item.GetItemUseBaseNum(_itemId));
        _textTotalGet.gameObject.SetActive(true);
        _textTotalGet.text = string.Format(itemUseDesc, totalResource);
    }

    public void ClearInput(BaseEventData eventData)
    {
        _textInput.text = "";
    }
}
