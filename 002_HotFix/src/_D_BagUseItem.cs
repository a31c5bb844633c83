/*
 * Lets the player use a chosen amount of one bag item. Show fills icon and texts and decides
 * whether the item is usable. For usable items it also computes a per-use cap and a starting
 * amount. _itemUseNum is the one amount shared by the input field, slider and plus/minus buttons.
 * Each control clamps it to [1, _oneUseMaxNum], then RefreshSliderAndDesc writes it back to every
 * control and recomputes the yield text. The use button passes the amount to ItemHelper.UseItem;
 * on response it calls the optional caller callback and closes the dialog on the next frame.
 */
using System.Text.RegularExpressions;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using UnityEngine.EventSystems;

public class _D_BagUseItem : Dialog
{
    #region Inspector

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
    private Text _textSpecialDetail;


    private Button _btnClose;
    private EventTrigger _eventTrigger;

    //非可使用物品隐藏部分内容
    GameObject _useGo;

    private Image _quaImg;

    #endregion

    #region 数据

    private int _itemId = 0;
    private const int MaxUseLimit = 1000; //单次物品数量使用上限
    /// <summary>
    /// Starts at 1; every handler keeps it within 1 to _oneUseMaxNum.
    /// </summary>
    private int _itemUseNum = 1;
    /// <summary>
    /// 一次最多使用数量，小于等于MaxUseLimit
    /// </summary>
    private int _oneUseMaxNum = 1;
    #endregion

    public override bool IsFullScreen()
    {
        return false;
    }

    #region InitUI

    protected override void InitRef()
    {
        _textName = transform.Find<Text>("Main/Text_name");
        _textDesc = transform.Find<Text>("Main/Text_desc");
        _textTotalCount = transform.Find<Text>("Main/Icon/Text_count");
        _itemIcon = transform.Find<Image>("Main/Icon/Img_icon");

        _textInput = transform.Find<InputField>("Main/UsePart/InputField");
        _textTotalGet = transform.Find<Text>("Main/UsePart/Text_get");
        _btnReduce1 = transform.Find<Button>("Main/UsePart/Btn_reduce");
        _btnAdd1 = transform.Find<Button>("Main/UsePart/Btn_add");
        _slider = transform.Find<Slider>("Main/UsePart/Slider");

        _btnUseItem = transform.Find<Button>("Main/Button/Btn_use");
        _useBtnText = transform.Find<Text>("Main/Button/Btn_use/Text");

        _captMatResolveNote = transform.Find<Text>("Main/Text_note");



        _btnClose = transform.Find<Button>("Main/Button/Btn_close");

        // The EventTrigger sits on the input field's object, so Select events on the field reach
        // ClearInput.
        _eventTrigger = transform.Find<EventTrigger>("Main/UsePart/InputField");

        _useGo = transform.Find<GameObject>("Main/UsePart");

        _quaImg = transform.Find<Image>("Main/Icon/Img_qua");

        _textSpecialDetail = transform.Find<Text>("Main/Text_sp_detail");
    }

    protected override void OnCreate()
    {
        // Selecting the field clears it, so typing starts empty instead of after the "amount/max"
        // rich text RefreshSliderAndDesc writes there.
        var item = new EventTrigger.Entry
        {
            eventID = EventTriggerType.Select
        };
        _eventTrigger.triggers.Add(item);

        item.callback.AddListener(ClearInput);
        _textInput.onEndEdit.AddListener(value =>
        {
            // Only all-digit text shorter than 10 characters is parsed, so int.Parse gets at most
            // 999999999 and cannot overflow. Anything else, including empty text, leaves the
            // amount unchanged; RefreshSliderAndDesc rewrites the field either way. Example with
            // max 50: typing 120 gives 50, typing 0 gives 1.
            if (Regex.IsMatch(value, "^[0-9]+$") && value.Length < 10)
            {
                _itemUseNum = Mathf.Clamp(int.Parse(value), 1, _oneUseMaxNum);
            }
            _btnUseItem.Select();
            RefreshSliderAndDesc();
        });
        _textInput.onValidateInput += (text, charIndex, addedChar) =>
        {
            // Returning '\0' from onValidateInput rejects the character; this drops UTF-16
            // surrogate halves, such as those of many emoji.
            return CharUnicodeInfo.GetUnicodeCategory(addedChar) == UnicodeCategory.Surrogate ? '\0' : addedChar;
        };

        _slider.onValueChanged.AddListener(value =>
        {
            // The cast truncates the slider's float value; the clamp still keeps the amount at
            // least 1.
            _itemUseNum = Mathf.Clamp((int)value, 1, _oneUseMaxNum);
            RefreshSliderAndDesc();
        });
        _btnClose.onClick.AddListener(() =>
        {
            Close();
        });
        _btnReduce1.onClick.AddListener(() =>
        {
            // The clamp keeps the minus button at 1 and the plus button at _oneUseMaxNum.
            _itemUseNum = Mathf.Clamp((_itemUseNum - 1), 1, _oneUseMaxNum);
            RefreshSliderAndDesc();
        });
        _btnAdd1.onClick.AddListener(() =>
        {
            _itemUseNum = Mathf.Clamp((_itemUseNum + 1), 1, _oneUseMaxNum);
            RefreshSliderAndDesc();
        });
        _btnUseItem.onClick.AddListener(() =>
        {
            // The caller callback receives _itemUseNum as read when the response arrives; Close is
            // deferred one frame through _Scheduler.
            ItemHelper.UseItem(_itemId, _itemUseNum, get =>
            {
                if(_useItemCallBack != null)
                {
                    _useItemCallBack(_itemUseNum);
                }
                _Scheduler.Instance.PerformInNextFrame(Close);
            });
        });
    }

    #endregion

    private Action<int> _useItemCallBack;

    #region 外部调用方法

    /// <summary>
    /// A defaultUseNum of zero or less means no preset amount; useItemCallBack may be null.
    /// </summary>
    public void Show(int itemId, int defaultUseNum = -1,Action<int> useItemCallBack = null)
    {
        _itemId = itemId;
        _useItemCallBack = useItemCallBack;
        int haveCount = (int)Uinfo.Instance.Bag.GetItemCount(itemId);
        // A count of zero or less shows an alert and calls Close.
        if (haveCount <= 0)
        {
            Alert.Ok(Lang.Get("该物品数量为0，不能使用"));
            Close();
        }
        RefreshIcon(itemId, haveCount);
        // Items that can't be used hide the amount controls and use button. They may still show a
        // resolve note, for items CaptMatResolveType accepts when the player level is at least
        // 150, or a gilding set-buff description.
        if (ItemCanUse(itemId) == false)
        {
            _useGo.SetActive(false);
            _btnUseItem.gameObject.SetActive(false);
            if (CaptMatResolveType(itemId) && Singleton<PlayerInfo>.Instance.Info.ulevel >= 150)
            {
                _captMatResolveNote.gameObject.SetActive(true);
            }
            else
            {
                _captMatResolveNote.gameObject.SetActive(false);
            }
            if (Cfg.Gilding.IsGildingMat(itemId))
            {
                _textSpecialDetail.gameObject.SetActive(true);
                _textSpecialDetail.text = Cfg.Gilding.GetSuitBuffDesc(itemId, -1);
            }
            else
            {
                _textSpecialDetail.gameObject.SetActive(false);
            }
        }
        else
        {
            _useGo.SetActive(true);
            _captMatResolveNote.gameObject.SetActive(false);
            _textSpecialDetail.gameObject.SetActive(false);

            _btnUseItem.gameObject.SetActive(true);

            // Order matters: SetUseLimit sets _oneUseMaxNum and the slider max, SetUseNum caps
            // against it, then RefreshSliderAndDesc writes both to the controls.
            SetUseLimit(haveCount);
            SetUseNum(defaultUseNum);
            SetBtnText();
            RefreshSliderAndDesc();
        }
    }

    /// <summary>
    /// A positive default is capped at _oneUseMaxNum. Otherwise, items that Cfg.Item.SelectItemType
    /// accepts start at the maximum, except two ids whose start comes from
    /// Cfg.Item.SetUseItemMaxNum. All others start at 1.
    /// </summary>
    private void SetUseNum(int defaultUseNum)
    {
        if (defaultUseNum > 0)
        {
            _itemUseNum = Mathf.Min(defaultUseNum, _oneUseMaxNum);
        }
        else if (Cfg.Item.SelectItemType(_itemId))
        {
            if (_itemId == 18001 || _itemId == 22106)
            {
                _itemUseNum = Cfg.Item.SetUseItemMaxNum(_itemId, _oneUseMaxNum);
            }
            else
            {
                _itemUseNum = _oneUseMaxNum;
            }
        }
        else
        {
            _itemUseNum = 1;
        }
    }

    /// <summary>
    /// With a positive use_num, int.MaxValue / use_num bounds the amount so that amount times
    /// use_num cannot exceed int.MaxValue. The bound is rounded down to a multiple of 100 above
    /// 100, or of 10 above 10. Example: use_num 110000 gives 19522, rounded to 19500; use_num
    /// 50000000 gives 42, rounded to 40. The cap is the smallest of 1000, the owned count and that
    /// bound.
    /// </summary>
    private void SetUseLimit(int haveCount)
    {
        var itemData = Cfg.Item.GetItemData(_itemId);
        if (itemData.use_num > 0)
        {
            int maxUseByLimit = int.MaxValue / itemData.use_num;
            if (maxUseByLimit > 100)
            {
                maxUseByLimit = (maxUseByLimit / 100) * 100; // 如：19485->19400
            }
            else if (maxUseByLimit > 10)
            {
                maxUseByLimit = (maxUseByLimit / 10) * 10;
            }
            _oneUseMaxNum = Mathf.Min(MaxUseLimit, haveCount, maxUseByLimit);
        }
        else
        {
            _oneUseMaxNum = Mathf.Min(MaxUseLimit, haveCount);
        }
        _slider.maxValue = _oneUseMaxNum;
    }

    /// <summary>
    /// CaptEquipMat items get a different label; the same type check in RefreshSliderAndDesc
    /// replaces the yield text.
    /// </summary>
    private void SetBtnText()
    {
        if (Cfg.Item.GetItemType(_itemId) == ItemType.CaptEquipMat)
        {
            _useBtnText.text = Lang.Get("分解");
        }
        else
        {
            _useBtnText.text = Lang.Get("使用");
        }
    }

    /// <summary>
    /// Items CaptMatResolveType accepts are usable only once CaptEquipInfo reports resolving
    /// unlocked; all others follow the item config.
    /// </summary>
    private bool ItemCanUse(int itemId)
    {
        if (CaptMatResolveType(itemId))
        {
            return Singleton<CaptEquipInfo>.Instance.ResolveMatUnlock();
        }
        return Cfg.Item.CanUse(itemId);
    }

    /// <summary>
    /// True for items IsCaptMat accepts, unless IsUniverseCube also accepts them.
    /// </summary>
    private bool CaptMatResolveType(int itemId)
    {
        if(Cfg.Item.IsCaptMat(itemId) && (!Cfg.Item.IsUniverseCube(itemId)))
        {
            return true;
        }
        return false;
    }

    private void RefreshIcon(int itemId, int haveCount)
    {
        _itemIcon.sprite = Cfg.Item.GetItemIcon(itemId);
        _textName.text = Cfg.Item.GetItemName(itemId);
        _textName.color = Cfg.Item.GetItemQuaColorById(itemId);
        _textDesc.text = Cfg.Item.GetItemDesc(itemId);

        _textTotalCount.text = "x" + GLobal.NumFormat_2(haveCount);
        var qua = Cfg.Item.GetItemQua(itemId);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
    }

    private void RefreshSliderAndDesc()
    {
        _slider.value = _itemUseNum;
        // The field shows "amount/max" with the max in a translucent colour, using Unity rich
        // text. That text fails the digit check in onEndEdit, so ending an edit without typing
        // keeps the amount.
        _textInput.text = string.Format("{0}<Color=#99ffffff>/{1}</Color>", _itemUseNum, _oneUseMaxNum);

        if (Cfg.Item.GetItemType(_itemId) == ItemType.CaptEquipMat)
        {
            _textTotalGet.gameObject.SetActive(true);
            _textTotalGet.text = Lang.Get("分解指挥官装备材料有一定几率获得魔方");
            return;
        }
        var useDesc = Cfg.Item.GetItemUseDesc(_itemId);
        if (string.IsNullOrEmpty(useDesc))
        {
            _textTotalGet.gameObject.SetActive(false);
            return;
        }
            // The product is taken in long, so a large amount times the base number cannot
            // overflow int. useDesc is a format string whose {0} gets the formatted total.
            // Example: 30 items with base 5000 pass 150000 to GLobal.NumFormat.
            var totalResult = GLobal.NumFormat((long)_itemUseNum * Cfg.Item.GetItemUseBaseNum(_itemId));
            _textTotalGet.gameObject.SetActive(true);
            _textTotalGet.text = string.Format(useDesc, totalResult);
    }

    /// <summary>
    /// Called on Select; an empty field at end of edit fails the digit check, so the amount is kept
    /// and rewritten.
    /// </summary>
    public void ClearInput(BaseEventData eventData)
    {
        _textInput.text = "";
    }
    #endregion
}
