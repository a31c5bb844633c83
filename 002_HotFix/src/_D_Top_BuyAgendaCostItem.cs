/*
 * Shows a non-fullscreen dialog for one item, ItemId.DepartmentPass: a header with its icon, name
 * and owned count, two rows that sell items for gold from Cfg.Department.BuyData, and rows that
 * lead to an activity. InitRef attaches the row behaviours to fixed child objects. OnShow fills
 * the header and the rows. A buffered UpdatePlayerItem event redraws only the header when the bag
 * changes. Buy rows ask for confirmation in a yes/no alert before calling DepartmentInfo, and
 * activity rows close this dialog and open the activity calendar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class _D_Top_BuyAgendaCost : Dialog
{
    _BuyAgendaCostItem[] _buyItems;
    _GoActAgendaCostItem[] _gotoItems;
    Image _icon;
    JDText _textName;
    JDText _textCount;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _icon = transform.Find<Image>("Main/Inf/Icon");
        _textName = transform.Find<JDText>("Main/Inf/TextName");
        _textCount = transform.Find<JDText>("Main/Inf/TexNum");
        // Children 01 and 02 are buy rows and 03 and 04 are activity rows, and RefreshItems relies
        // on this order for its indexes.
        _buyItems = new _BuyAgendaCostItem[] {
            BehaviourExtensions.AddBehaviour<_BuyAgendaCostItem>(transform.Find("Main/List_01/Scorll View/ViewPort/Content/01").gameObject),
            BehaviourExtensions.AddBehaviour<_BuyAgendaCostItem>(transform.Find("Main/List_01/Scorll View/ViewPort/Content/02").gameObject)
        };
        _gotoItems = new _GoActAgendaCostItem[] {
            BehaviourExtensions.AddBehaviour<_GoActAgendaCostItem>(transform.Find("Main/List_01/Scorll View/ViewPort/Content/03").gameObject),
            BehaviourExtensions.AddBehaviour<_GoActAgendaCostItem>(transform.Find("Main/List_01/Scorll View/ViewPort/Content/04").gameObject)
        };
    }

    protected override void OnCreate()
    {
        // Only the header depends on bag contents, so bag changes rerun RefreshUI but not
        // RefreshItems.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, new Action(RefreshUI));
    }

    public void OnShow()
    {
        RefreshUI();
        RefreshItems();
    }

    void RefreshItems()
    {
        // Row i shows buyData[i], so BuyData must hold at least as many entries as there are buy
        // rows, or the index throws.
        List<cfg_department_buy> buyData = Cfg.Department.BuyData;
        for (int i = 0; i < _buyItems.Length; i++)
        {
            _buyItems[i].Refresh(buyData[i]);
        }
        _gotoItems[0].Refresh(ActivityID.PlanetContend);
    }

    void RefreshUI()
    {
        int itemId = ItemId.DepartmentPass;
        _icon.sprite = Cfg.Item.GetItemIcon(itemId);
        _textName.text = Cfg.Item.GetItemName(itemId);
        _textCount.text = Lang.Get("拥有数量: {0}", Singleton<BagInfo>.Instance.GetItemCount(itemId));
    }
}

class _BuyAgendaCostItem : JDBehaviour
{
    public override void Awake()
    {
        _icon = transform.Find<Image>("Image/Icon");
        _textName = transform.Find<JDText>("TextName");
        _textDesc = transform.Find<JDText>("TextDesc");
        _btnBuy = transform.Find<Button>("Button_QuickBuy");
        // The listener reads _data when clicked, so Refresh must have run first, and later Refresh
        // calls retarget the same button.
        _btnBuy.onClick.AddListener(()=> {
            // The gold check comes before the alert, so the confirmation only opens when the
            // player can pay.
            if(ItemHelper.IsCountEnoughWithFalseHandle(ItemId.Gold, _data.cost_gold))
            {
                var itemId = _data.ItemData.id;
                var itemCount = _data.ItemData.count;
                _AlertYesNo alert = Alert.YesNo(Lang.Get("是否花费{0}氪晶购买{1}x{2}", _data.cost_gold, Cfg.Item.GetItemName(itemId), itemCount));
                alert.SetYesCallback(delegate ()
                {
                    alert.Close();
                    // The purchase is identified by the config row id rather than by the item id.
                    Singleton<DepartmentInfo>.Instance.BuyDepartmentActiveItem(_data.id);
                });
            }
        });
    }

    Image _icon;
    JDText _textName;
    JDText _textDesc;
    Button _btnBuy;

    cfg_department_buy _data;
    public void Refresh(cfg_department_buy data)
    {
        _data = data;
        var itemId = _data.ItemData.id;
        var itemCount = _data.ItemData.count;
        _icon.sprite = Cfg.Item.GetItemIcon(itemId);
        _textName.text = Lang.Get("{0}x{1}", Cfg.Item.GetItemName(itemId), itemCount);
        _textDesc.text = Lang.Get("花费{0}氪晶购买", _data.cost_gold);
    }
}

public class _GoActAgendaCostItem:JDBehaviour
{
    public override void Awake()
    {
        _textBtn = transform.Find<JDText>("Button/Text");
        _btn = transform.Find<Button>("Button");
        _btn.onClick.AddListener(delegate ()
        {
            // This dialog is closed before the calendar opens, and the calendar is told which
            // activity to show.
            DialogManager.CloseDialog<_D_Top_BuyAgendaCost>();
            DialogManager.Show<_D_ActCalendar>().OnShow(_aid);
        });
    }

    JDText _textBtn;
    Button _btn;
    int _aid;
    public void Refresh(int aid)
    {
        _aid = aid;
        // The button is enabled with a go-to label only while the activity is running; otherwise
        // it is disabled and shows a not-open label.
        if (Singleton<ActivityManager>.Instance.IsActDuration(_aid))
        {
            _btn.interactable = true;
            _textBtn.text = Lang.Get("前往");
        }
        else {
            _btn.interactable = false;
            _textBtn.text = Lang.Get("未开启");
        }
    }
}
