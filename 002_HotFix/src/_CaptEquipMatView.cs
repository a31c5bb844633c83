/*
 * Shows the captain-equipment materials held in the bag, grouped by equipment suit. On show,
 * SetLeftBtns builds the left tab column: a fixed 10000 tab first, then one tab per unlocked suit
 * type that at least one bag material belongs to. Picking a tab, or a bag update while the factory
 * dialog is open, calls RefreshRightView. That method fills the right-hand grid with the matching
 * materials in item-sequence order, then pads it with empty slots in multiples of three. The suit
 * set is rebuilt on every show, and the tab helper and the item-update listener are wired in
 * InitEventListener and unwired in ClearEventListener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _CaptEquipMatView : TabViewBase
{
    RectTransform _content;
    TabBtnHelper _leftBtns;

    Button _btnUp;
    Button _btnDown;

    ListView _list;
    ScrollRect _scrollRect;

    public override void Awake()
    {
        base.Awake();

        _btnUp = transform.Find<Button>("Main/Left_view/ButtonUp");
        _btnDown = transform.Find<Button>("Main/Left_view/ButtonDown");

        _content = transform.Find<RectTransform>("Main/Left_view/Scroll View/Viewport/Content");
        GameObject btnTemplate = transform.Find("Main/Left_view/Scroll View/Viewport/Content/Button").gameObject;
        // The button found under Content is handed to TabBtnHelper as the template it uses to
        // create each tab.
        _leftBtns = new TabBtnHelper(_content, btnTemplate);
        new SwichContentVertical(_content, _btnUp,_btnDown);
        
        _scrollRect = transform.Find<ScrollRect>("Main/Right_view/Scroll View");
        _list = ListView.Create<_CaptBagItem>(_scrollRect.transform);
    }
    public override void InitEventListener()
    {
        base.InitEventListener();

        // Each subscription here has a matching removal in ClearEventListener, so the two methods
        // must stay paired.
        _leftBtns.OnTabSwitch += SwitchTab;
        EventCenter.Instance.UpdatePlayerItem.AddListener(OnItemUpdate);
    }

    public void SwitchTab(int oldSuitType, int newSuitType)
    {
        // Only the new tab id is used, and the list is always rebuilt from scratch.
        RefreshRightView(newSuitType);
    }

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        _leftBtns.OnTabSwitch -= SwitchTab;
        EventCenter.Instance.UpdatePlayerItem.RemoveListener(OnItemUpdate);
    }
    
    public override void OnShow()
    {
        base.OnShow();
        SetLeftBtns();
    }

    void SetLeftBtns()
    {
        // Clearing first keeps the 10000 tab at the top. Its label comes from
        // _CaptMatBtnItem.Refresh, which gives 10000 a localized label in place of a suit type
        // name.
        _leftBtns.Clear();
        _leftBtns.AddTab<_CaptMatBtnItem>(10000).Refresh(10000);

        List<int> suitTypes = Cfg.CaptEquip.SuitTypes;
        List<P_ItemInBag> items = Singleton<BagInfo>.Instance.GetListByTab(BagTab.CaptEquip);

        // The set is rebuilt on every show, so a suit whose materials have all been used up loses
        // its tab. A material's Id is divided by ten (integer division) before the lookup, e.g. Id
        // 12345 is checked as 1234.
        _suitSet.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            int itemId = items[i].Id;
            for (int j = 0; j < suitTypes.Count; j++)
            {
                if (Cfg.CaptEquip.GetSuitNeedMat(suitTypes[j]).Contains(itemId / 10))
                {
                    _suitSet.Add(suitTypes[j]);
                }
            }
        }


        // Tabs follow the order of the configured suit types, not the order of the bag items. A
        // suit needs both an unlock and at least one owned material to get a tab.
        for (int i = 0; i < suitTypes.Count; i++)
        {
            int suitType = suitTypes[i];
            if (!Singleton<CaptEquipInfo>.Instance.IsSuitTypeUnlock(suitType))
                continue;
            
            if(!_suitSet.Contains(suitType))
                continue;

            _leftBtns.AddTab<_CaptMatBtnItem>(suitType).Refresh(suitType);
           
        }
        _leftBtns.Finish();
    }

    void OnItemUpdate()
    {
        // Bag updates arrive even while this view is not visible, so they are ignored unless the
        // equipment factory dialog is open and showing.
        _D_CaptEquipFactory d = DialogManager.GetInstanceOfDialog<_D_CaptEquipFactory>();
        if (d == null || !d.IsShowing)
            return;

        int suitType = _leftBtns.GetCurrentSpId();

        RefreshRightView(suitType);
    }

    /// <summary>
    /// Suit types that at least one bag material belongs to, filled by SetLeftBtns.
    /// </summary>
    HashSet<int> _suitSet = new HashSet<int>();

    void RefreshRightView(int suitType)
    {
        // Scrolls back to the top so a newly chosen tab starts at its first row.
        _scrollRect.verticalNormalizedPosition = 1f;


        HashSet<int> suitNeedMat = Cfg.CaptEquip.GetSuitNeedMat(suitType);
        List<P_ItemInBag> orderedSuitMat = Uinfo.Instance.Bag.GetListByTab(BagTab.CaptEquip);
        // Sorts ascending by configured item sequence. The comparison subtracts the two sequence
        // numbers.
        orderedSuitMat.Sort((a, b) => Cfg.Item.GetItemSeq(a.itemid) - Cfg.Item.GetItemSeq(b.itemid));
        _list.Clear();

        int containCount = 0;
        for (int i = 0; i < orderedSuitMat.Count; i++)
        {
            // Uses the same Id / 10 match as SetLeftBtns, so a tab's grid shows exactly the
            // materials that gave it the tab.
            if (suitNeedMat.Contains(orderedSuitMat[i].Id/10))
            {
                containCount++;
                _list.AddItem<_CaptBagItem>().Refresh(orderedSuitMat[i]);
            }
        }

        // Pads the grid with empty slots. None found gives 3 slots. Four found gives 4 % 3 = 1, so
        // 2 empties and 6 cells in all. Three found gives 3 - 0 = 3 empties, so a whole empty row
        // is still added.
        int emptyCount = containCount == 0? 3: 3-containCount %3;
        for (int i = 0; i < emptyCount; i++)
        {
            _list.AddItem<_CaptBagItem>().Refresh();
        }
    }

    public class _CaptBagItem : ListItem
    {
        Transform _emptyTran;
        Transform _propTran;

        Image _iconImg;
        Text _nameText;
        Image _quaImg;
        Button _btn;

        /// <summary>
        /// Each cell has an Empty child and a Prop child, and the two Refresh overloads show one
        /// and hide the other.
        /// </summary>
        public override void OnCreate()
        {
            _emptyTran = transform.Find("Empty");
            _propTran = transform.Find("Prop");
            _iconImg = _propTran.Find<Image>("ImageIcon");
            _quaImg = _propTran.Find<Image>("ImageQua");
            _nameText = _propTran.Find<Text>("CountText");
            _btn = _propTran.GetComponent<Button>();
        }

        public void Refresh(P_ItemInBag item)
        {
            _emptyTran.gameObject.SetActive(false);
            _propTran.gameObject.SetActive(true);

            // Display and click use itemid, while the grid's filtering in the outer view matches
            // on Id.
            int itemId = item.itemid;
            int count = item.count;
            _nameText.text = "x" + GLobal.NumFormat(count);
            _iconImg.sprite = Cfg.Item.GetItemIcon(itemId);

            int qua = Cfg.Item.GetItemQua(itemId);
            // The quality frame is tinted from the item's configured quality.
            _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);

            // The click handler is set again on every refresh and captures this item's id, so
            // clicking opens the use-item dialog for the item the cell currently shows.
            _btn.onClick.SetListener(() =>
             {
                 AudioManager.Instace.PlaySound(AudioType.SFX, 71, 1f, 0f, 0f, 1f, true);
                 DialogManager.Show<_D_BagUseItem>().Show(itemId);
             });


        }

        /// <summary>
        /// The overload with no argument turns the cell into an empty padding slot.
        /// </summary>
        public void Refresh()
        {
            _emptyTran.gameObject.SetActive(true);
            _propTran.gameObject.SetActive(false);
        }
    }

    public class _CaptMatBtnItem : TabBtnBase
    {
        Text _name;
        Button _btn;

        public override void Awake()
        {
            _name = transform.Find<Text>("Text_name");
            _btn = transform.GetComponent<Button>();
        }

        public void Refresh(int suitType)
        {
            // 10000 is the fixed first tab added by SetLeftBtns and gets its own localized label.
            // Every other value is treated as a suit type.
            if (suitType == 10000)
            {
                _name.text = Lang.Get("全部");
                return;
            }

            _name.text = Cfg.CaptEquip.GetTypeName(suitType);
        }

        /// <summary>
        /// Selection state is shown only by swapping the button sprite between the two named button
        /// images.
        /// </summary>
        public override void Select()
        {
            _btn.image.sprite = JDResources.Load<Sprite>("Button/btn_343");
        }

        public override void Unselect()
        {
            _btn.image.sprite = JDResources.Load<Sprite>("Button/btn_342");
        }
    }
}
