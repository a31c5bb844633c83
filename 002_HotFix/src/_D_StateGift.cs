/*
 * Shows the player's gift list with a batch action button and a two-option sort dropdown. Refresh
 * reads the gift list from StateGiftInfo, asks it to sort, updates the two limit labels, refills
 * the reused list and resets the batch button; the list then calls RefreshIndexInfo for each
 * visible row. The sort choice is kept in StateGiftInfo.statetype, shared state rather than a
 * dialog field. The list-update event refreshes the dialog and the league-close event can close
 * it, but only while the dialog is showing.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_StateGift : Dialog
{
    private Text _numLimit;
    private Text _getLimit;
    private ListReuse<StateGiftItem> _list;
    private Button _btn;
    private Tween _tween;
    private ScrollRect _scroll;
    private List<P_StateGiftItem> _giftList;
    /// <summary>
    /// Base daily cap; Refresh adds the BuffInfo bonus on top of it.
    /// </summary>
    private int _dayLimit = 300;

    Text _text;
    Button _btnSort;  //sort button to show up
    JDText _currentStateText;  //给DropDown做显示当前状态text
    Canvas canvas;
    GameObject _sortViewport;  //开关sort滚动框
    GameObject _arrow;  //箭头图片
    string[] _btnName;
    JDText[] _showText;
    GameObject[] _marks;
    GameObject[] _textTip;

    Button[] _btnSortArray;

    Color _checked = new Color(0, 1, 1, 1);
    Color _unChecked = new Color(0, 0.8f, 1, 1);

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    protected override void InitRef()
    {
        _numLimit = transform.Find<Text>("Main/Inf/Text_numLimit");
        _getLimit = transform.Find<Text>("Main/Inf/Text_getLimit");
        _btn = transform.Find<Button>("Main/Button/Btn");
        _text = transform.Find<Text>("Main/Button/Btn/Text");
        _scroll = transform.Find<ScrollRect>("Main/ScrollView");
        _list = ListReuse<StateGiftItem>.Create(_scroll.transform, RefreshIndexInfo);
        canvas = transform.GetComponent<Canvas>();  //为了设置Canvas -> Add Component -> OverrideSorting

        _btnSort = transform.Find<Button>("Main/ButtonSort/Button");
        _currentStateText = transform.Find<JDText>("Main/ButtonSort/Button/Text");
        _sortViewport = transform.Find<GameObject>("Main/ButtonSort/Viewport");
        _arrow = transform.Find<GameObject>("Main/ButtonSort/Button/Arrow");
        _btnSortArray = new Button[] { transform.Find<Button>("Main/ButtonSort/Viewport/BtnTime"),
                                   transform.Find<Button>("Main/ButtonSort/Viewport/BtnQua")};
        _showText = new JDText[2] { transform.Find<JDText>("Main/ButtonSort/Viewport/BtnTime/Text"),
                                   transform.Find<JDText>("Main/ButtonSort/Viewport/BtnQua/Text")};
        _btnName = new string[2] { Lang.Get("时间升序"), Lang.Get("品质降序") };

        _marks = new GameObject[2] { transform.Find<GameObject>("Main/ButtonSort/Viewport/BtnTime/Mark"),
                                   transform.Find<GameObject>("Main/ButtonSort/Viewport/BtnQua/Mark")};
        _textTip = new GameObject[2] { transform.Find<GameObject>("Main/ButtonSort/Text_01"),
                                   transform.Find<GameObject>("Main/ButtonSort/Text_02")};
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
         // The help button type is set only when _blockHelp does not contain 36.
         if(!GlobalUtils._blockHelp.Contains(36)){
            helpType = HelpType.StateGift;  //设置help按钮
        }
        _btn.onClick.AddListener(() =>
        {
            // Clicks during the scroll-to-top tween are ignored, so the batch open runs once per
            // tween.
            if (_tween != null && _tween.IsPlaying())
            {
                return;
            }
            // Deletion comes first: while any gift is deletable, the button deletes all of them,
            // matching the label SetBtnState gives it.
            if (Uinfo.Instance.StateGift.ExistDelete())
            {
                Uinfo.Instance.StateGift.DeleteAllStateGift();
            }
            else if (Uinfo.Instance.StateGift.Info.gifts.Count <= 0)
            {
                MessageManager.Show(Lang.Get("暂无礼包可领取"));
            }
            else
            {
                // Scrolling stops and the content moves back to the origin over 0.5 s;
                // OpenFiveStateGift runs only in the completion callback.
                _scroll.StopMovement();
                _tween = _scroll.content.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
                {
                    Uinfo.Instance.StateGift.OpenFiveStateGift();
                });
            }
        });

        _btnSort.onClick.AddListener(() =>
        {
            _sortViewport.SetActive(!_sortViewport.activeSelf);
            SetArrowDir(_sortViewport.activeSelf);
        });

        //排序按钮基础设置
        for (int i = 0; i < _btnSortArray.Length; i++)  //Length代表size，不是index
        {
            // The copy gives each listener its own index. A for-loop variable is shared across
            // iterations, so without the copy every button would see 2 and index past the two-item
            // arrays.
            int index = i;
            _showText[i].text = _btnName[i];
            _btnSortArray[i].onClick.AddListener(() =>
            {
                ValueChangedMethod(index);
            });
        }
        //对Viewport的显示开关调整
        _sortViewport.SetActive(false);
        //对dropdown text设置
        _currentStateText.text = _btnName[0];

        InitEventListener();
    }

    private void InitEventListener()
    {
        // Both handlers act only while the dialog is showing; a league-close event closes it once
        // the player is no longer in a league.
        AddEvent(EventCenter.Instance.StateGiftList, () =>
        {
            if (IsShowing)
            {
                Refresh(false);
            }
        });

        AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () =>
        {
            if (!IsShowing)
            {
                return;
            }
            if (!Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                Close();
            }
        });
    }

    private void SetArrowDir(bool isShow)
    {
        // An open dropdown sets the arrow to 0 degrees, and a closed one rotates it 180 degrees
        // around z.
        if (isShow)
        {
            _arrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            _arrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
        }
    }

    private void ValueChangedMethod(int stateType)
    {
        // Picking the already active option skips sorting and highlighting, and both paths close
        // the dropdown. Example: choosing 1 while statetype is 0 stores 1, re-sorts with isSort
        // true and highlights the BtnQua text, mark and tip.
        if ((int)Singleton<StateGiftInfo>.Instance.statetype != stateType)
        {
            _currentStateText.text = _btnName[stateType];
            Singleton<StateGiftInfo>.Instance.statetype = (DropDownType)stateType;
            Refresh(false, true);

            for (int i = 0; i < _btnSortArray.Length; i++)
            {
                if (i == stateType)
                {
                    _showText[i].color = _checked;
                    _marks[i].SetActive(true);
                    _textTip[i].SetActive(true);
                }
                else
                {
                    _showText[i].color = _unChecked;
                    _marks[i].SetActive(false);
                    _textTip[i].SetActive(false);
                }
            }
        }
        _sortViewport.SetActive(false);
        SetArrowDir(false);
    }

    public void OnShow()
    {
        Refresh(true);
    }

    public void Refresh(bool onShow, bool isSort = false)
    {
        // RefreshIndexInfo indexes _giftList, so it must be set before the list refresh below uses
        // its Count.
        _giftList = Singleton<StateGiftInfo>.Instance.Info.gifts;
        Singleton<StateGiftInfo>.Instance.SortOrder(isSort);  //刷新当前列表样式
        int gotNum = Uinfo.Instance.StateGift.Info.daily_got_reward;

        // Both labels share one cap: with a buff of 50 they read "count/350" and "got/350".
        float limit = _dayLimit + Singleton<BuffInfo>.Instance.GetStateGiftLimit();
        _numLimit.text = string.Format(Lang.Get("礼包数量上限：<Color=#00ff00ff>{0}</Color>/{1}"), _giftList.Count, limit);
        _getLimit.text = string.Format(Lang.Get("领取上限：<Color=#00ff00ff>{0}</Color>/{1}"), gotNum, limit);
        // OnShow passes true and uses SetBeginAndRefresh, while event and sort refreshes use
        // Refresh, both with the same item count.
        if (onShow)
        {
            _list.SetBeginAndRefresh(_giftList.Count);
        }
        else
        {
            _list.Refresh(_giftList.Count);
        }
        SetBtnState();
    }

    private void SetBtnState()
    {
        // There are three states: yellow delete-all while any gift is deletable, green collect
        // while gifts remain, and otherwise gray and not clickable.
        if (Uinfo.Instance.StateGift.ExistDelete())
        {
            _btn.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Yellow);
            _btn.interactable = true;
            _text.text = Lang.Get("批量删除");
        }
        else
        {
            if (Singleton<StateGiftInfo>.Instance.Info.gifts.Count > 0)
            {
                _btn.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
                _btn.interactable = true;
            }
            else
            {
                _btn.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Gray);
                _btn.interactable = false;
            }
            _text.text = Lang.Get("批量领取");
        }
    }

    public void RefreshIndexInfo(ListItem item, int index)
    {
        var gift = (StateGiftItem)item;
        // Passing the dialog lets each row skip its per-second countdown text while this dialog is
        // hidden.
        gift.Refresh(_giftList[index], this);
    }
}
