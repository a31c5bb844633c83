/*
 * Builds a full-screen dialog with three tabbed views, each paired with a menu button, and keeps
 * one view shown at a time. OnCreate creates the views from the child objects Main3, Main1 and
 * Main4. It wraps each view in a MenuButton bound by list position to Btn_Tab1 through Btn_Tab3,
 * and subscribes to server-state, key-count and activity-overdue events. Each of those events runs
 * UpdateMenuVisible, which shows or hides buttons by each view's CheckMenuShow and moves the
 * selection off a tab that has just disappeared. _curtViewIndex is shared state that OnMenuSelect,
 * Reshow, OnClose and UpdateMenuVisible all read or set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_SW_Season : Dialog
{
    /// <summary>
    /// Wraps one tab button; Index is its position in both _cswView and _menuBtns, and OnClick
    /// passes that index back to the dialog's OnMenuSelect.
    /// </summary>
    class MenuButton
    {
        public Action<int> OnClick;
        public int Index;
        public GameObject gameObject;
        Transform _transform;
        public CrossServerWarView View;

        public Text MenuText;
        public Button Button;
        public Image RedPoint;
        public Image LockImage;
        public Image ButtonBg;
        /// <summary>
        /// Caches the button's child components, labels it from the view's MenuButtonName and
        /// starts with the Remind and Lock images disabled; the click listener reads OnClick and
        /// Index only at click time.
        /// </summary>
        public void Init(GameObject menu, CrossServerWarView view)
        {
            gameObject = menu;
            _transform = gameObject.transform;
            View = view;
            MenuText = menu.GetComponentInChildren<Text>();
            MenuText.text = view.MenuButtonName;

            ButtonBg = _transform.GetComponent<Image>();
            Button = menu.GetComponent<Button>();
            Button.onClick.SetListener(OnMenuSelect);

            RedPoint = _transform.Find<Image>("Remind", true);
            LockImage = _transform.Find<Image>("Lock", true);
            RedPoint.enabled = false;
            LockImage.enabled = false;
        }

        void OnMenuSelect()
        {
            OnClick?.Invoke(Index);
        }

        public void OnSelect()
        {
            ButtonBg.sprite = JDResources.Load<Sprite>("Button/btn_12");
            MenuText.color = UnityEngine.Color.white;
        }

        public void UnSelect()
        {
            ButtonBg.sprite = JDResources.Load<Sprite>("Button/btn_13");
            MenuText.color = new UnityEngine.Color(0.495f, 0.9f, 1f);
        }

        /// <summary>
        /// Visibility follows the view's own CheckMenuShow; UpdateMenuVisible reads activeSelf
        /// straight after this call.
        /// </summary>
        public void CheckShow()
        {
            gameObject.SetActive(View.CheckMenuShow());
        }

        public void SetRemind(bool remind)
        {
            RedPoint.enabled = remind;
        }
    }

    /// <summary>
    /// Index of the selected view in _cswView; -1 after creation means no view has been selected
    /// yet.
    /// </summary>
    private int _curtViewIndex;

    HorizontalLayoutGroup _menuGroup;

    List<CrossServerWarView> _cswView;
    List<MenuButton> _menuBtns;

    CSW_SecretKeySearch _keyTab;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _menuGroup = cuh.Get<HorizontalLayoutGroup>("Btn_Tap");
    }

    protected override void OnCreate()
    {
        helpType = HelpType.ServerWar;
        _curtViewIndex = -1;
        _cswView = new List<CrossServerWarView>();
        _menuBtns = new List<MenuButton>();
        InitEvent();
        InitData();
        InitMenus();
    }

    /// <summary>
    /// Selects the first view whose CheckMenuShow is true; if no view qualifies, nothing is
    /// selected and only the button visibility is refreshed.
    /// </summary>
    public void OnShow()
    {
        for (int i = 0; i < _cswView.Count; i++)
        {
            if (_cswView[i].CheckMenuShow())
            {
                OnMenuSelect(i);
                break;
            }
        }
        UpdateMenuVisible();
    }

    /// <summary>
    /// Keeps the key-search tab when it was the selection and is still allowed; every other case
    /// falls back to OnShow, which picks the first visible tab. Example: the key tab sits at index
    /// 2, so with _curtViewIndex 2 and CheckMenuShow true it is simply re-shown.
    /// </summary>
    public override void Reshow()
    {
        int index = _cswView.IndexOf(_keyTab);
        if (_curtViewIndex == index && _cswView[_curtViewIndex].CheckMenuShow())
        {
            OnMenuSelect(_curtViewIndex);
            UpdateMenuVisible();
        }
        else
        {
            OnShow();
        }
    }

    /// <summary>
    /// Hides every view but highlights the first button and sets _curtViewIndex to 0, so a later
    /// OnMenuSelect(0) takes the early branch and re-shows view 0 without touching the others.
    /// </summary>
    protected override void OnClose()
    {
        _curtViewIndex = 0;
        for (int i = 0, imax = _cswView.Count; i < imax; i++)
        {
            CrossServerWarView view = _cswView[i];
            MenuButton menuBtn = _menuBtns[i];
            if (i == _curtViewIndex)
            {
                view.Hide();
                menuBtn.OnSelect();
            }
            else
            {
                view.Hide();
                menuBtn.UnSelect();
            }
        }
    }

    /// <summary>
    /// 菜单按钮示响应
    /// </summary>
    /// <param name="selectIndex"></param>
    void OnMenuSelect(int selectIndex)
    {
        // Out-of-range indices, including -1, throw rather than being clamped.
        if (selectIndex < 0 || selectIndex >= _cswView.Count)
        {
            throw new ArgumentOutOfRangeException("selectIndex", selectIndex.ToString());
        }

        // Re-selecting the current tab re-shows it and leaves the other tabs as they are.
        if (selectIndex == _curtViewIndex)
        {
            _cswView[selectIndex].Show();
            _menuBtns[selectIndex].OnSelect();
            return;
        }

        for (int i = 0; i < _cswView.Count; i++)
        {
            if (i == selectIndex)
            {
                _cswView[i].Show();
                _menuBtns[i].OnSelect();
            }
            else
            {
                _cswView[i].Hide();
                _menuBtns[i].UnSelect();
            }
        }

        // Stored only after the loop, so Reshow and UpdateMenuVisible see the new selection from
        // here on.
        _curtViewIndex = selectIndex;
    }

    void InitEvent()
    {
        // Every subscription only redraws the buttons; the opcode passed with the activity-overdue
        // event is ignored.
        this.AddEvent(Singleton<ServerStateList>.Instance.NextStateMergeInfoEvent, UpdateMenuVisible);
        this.AddEvent(Singleton<ServerStateList>.Instance.NextSeasonInfoEvent, UpdateMenuVisible);
        this.AddEvent(EventCenter.Instance.Update2109KeyNum, UpdateMenuVisible);
        this.AddEvent<int>(EventCenter.Instance.ActivityOverdue, (opcode) =>
        {
            this.UpdateMenuVisible();
        });
    }

    void InitData()
    {
        // Kept in its own field so that Reshow can find the key-search tab in _cswView by
        // reference.
        _keyTab = (CSW_SecretKeySearch)new CSW_SecretKeySearch().Create(transform.Find("Main4").gameObject);

        // List order fixes tab order: Main3 becomes tab 0, Main1 tab 1, and the key tab, added
        // last, tab 2.
        _cswView.Add(new CSW_SeasonForeshow().Create(transform.Find("Main3").gameObject));
        _cswView.Add(new CSW_WanderingEarth().Create(transform.Find("Main1").gameObject));

        _cswView.Add(_keyTab);

        _cswView.ForEach(view => view.InitData());
    }

    void InitMenus()
    {
        Transform menuGroup = _menuGroup.transform;
        // Button i comes from the child Btn_Tab(i+1), so view 0 uses Btn_Tab1; InitData must
        // already have filled _cswView.
        for (int i = 0, max = _cswView.Count; i < max; i++)
        {
            CrossServerWarView view = _cswView[i];
            MenuButton menu = new MenuButton();
            menu.Index = i;
            menu.OnClick = OnMenuSelect;
            menu.Init(menuGroup.Find("Btn_Tab" + (i + 1)).gameObject, view);
            _menuBtns.Add(menu);
        }
    }

    void UpdateMenuVisible()
    {
        int max = _menuBtns.Count;

        // Stays true while nothing is selected (_curtViewIndex -1), so no automatic selection
        // happens in that case.
        bool ShowCurrentSelect = true;
        for (int i = 0; i < max; i++)
        {
            _menuBtns[i].CheckShow();
            if (i == _curtViewIndex && !_menuBtns[i].gameObject.activeSelf)
            {
                ShowCurrentSelect = false;
            }
        }

        if (!ShowCurrentSelect)
        {
            for (int i = 0; i < _cswView.Count; i++)
            {
                if (_cswView[i].CheckMenuShow())
                {
                    OnMenuSelect(i);
                    break;
                }
            }
        }

        // Index 2 is the key-search tab added last in InitData; its red point shows when
        // ActInfo_2109 reports an unclaimed reward or a free key.
        if (_menuBtns[2].gameObject.activeSelf)
        {
            _menuBtns[2].SetRemind(ActInfo_2109.Instance.CheckUnGetReward() || ActInfo_2109.Instance.HaveFreeKeyToGet());
        }
    }
}
