/*
 * Lets the player convert surplus items into a goal item, either in two tabs (ship parts and
 * captain parts) or as a single list with the tab buttons hidden. The two OnShow overloads fill
 * the parallel lists _itemlists and _goalItemList, which _tab indexes, then select tab 0 and call
 * Refresh. Refresh rebuilds the item rows and the goal display for the current tab, or shows an
 * empty-state tip instead. The OK button chooses the conversion call from the goal item's id:
 * activity 2097 for 70061, the ship part shop for drive parts, and the entrust shop otherwise.
 * Each call receives _buyCallBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_ItemOverflow : Dialog
{
    Button _cancelBtn;
    Button _okBtn;

    GameObject _objBtns;

    GameObject _objExchange;
    Button _btnShipPart;
    Button _btnCaptainPart;
    Button[] _tabBtns;
    Image       _goalIcon;
    Image       _goalQua;
    Text        _goalNameText;
    Text        _goalCountText;

    ListView          _listView;
    GameObject   _objEmptyTips;

    Sprite[]    _btnSprites;

    private List<List<P_Item>>  _itemlists = new List<List<P_Item>>();
    List<P_Item> _goalItemList = new List<P_Item>();
    /// <summary>
    /// Starts at -1 so the first SetTabBtnSelect(0) is not treated as already selected.
    /// </summary>
    int     _tab = -1;

    Action _buyCallBack;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _cancelBtn = transform.Find<Button>("Main/ButtonCancel");
        _okBtn = transform.Find<Button>("Main/ButtonOk");
        _goalIcon = transform.Find<Image>("Main/Content/Exchange/Goal/Icon");
        _goalQua = transform.Find<Image>("Main/Content/Exchange/Goal/ImageQua");
        _goalNameText = transform.Find<JDText>("Main/Content/Exchange/Goal/TextName");
        _goalCountText = transform.Find<JDText>("Main/Content/Exchange/Goal/TextCount");

        _listView = ListView.Create<ItemOverflow>(transform.Find("Main/Content/Scroll View"));
        _objBtns = transform.Find("Main/Content/Btn").gameObject;
        _objExchange = transform.Find("Main/Content/Exchange").gameObject;
        _btnShipPart = transform.Find<Button>("Main/Content/Btn/ButtonShipPart");
        _btnCaptainPart = transform.Find<Button>("Main/Content/Btn/ButtonCaptainPart");

        _objEmptyTips = transform.Find("Main/Content/EmptyTips").gameObject;

        _tabBtns = new Button[] { _btnShipPart, _btnCaptainPart };
        _btnSprites = new Sprite[] { cuh.Sprite("BtnSelect"), cuh.Sprite("BtnUnSelect") };
    }

    protected override void OnCreate()
    {
        _okBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            // Conversion is refused when the current tab has no surplus items.
            if (_itemlists[_tab].Count == 0)
            {
                Alert.Ok(Lang.Get("没有溢出道具可用来兑换"));
                return;
            }
            var goalItem = _goalItemList[_tab];
            if (goalItem.Id == 70061)
            {
                var overflowActivity2097 = (ActInfo_2097)(Singleton<ActivityManager>.Instance.GetActivityInfo(2097));
                // If the activity lookup gives null, the click does nothing beyond its sound.
                if (overflowActivity2097 != null)
                {
                    // The activity takes a 1-based tab number, so tab 0 is sent as 1.
                    overflowActivity2097.ConvertItems(_tab + 1,_buyCallBack);
                }
            }
            else if(goalItem.Id == ItemId.DriveParts)
            {
                Singleton<ShipPartShopInfo>.Instance.OverflowPartConvert(_buyCallBack);
            }
            else
            {
                Singleton<EntrustShopInfo>.Instance.OverflowPartConversion(() =>
                {
                    _buyCallBack?.Invoke();
                });
            }
        });
        _cancelBtn.onClick.SetListener(Close);

        // A tab click refreshes only when SetTabBtnSelect reports an actual change.
        _btnShipPart.onClick.AddListener(() =>
        {
            if (SetTabBtnSelect(0)) Refresh();
        });
        _btnCaptainPart.onClick.AddListener(() =>
        {
            if (SetTabBtnSelect(1)) Refresh();
        });
    }

    /// <summary>
    /// Assumes exactly two tab buttons: last = 1 - tab maps tab 0 to 1 and tab 1 to 0. Sprite 0
    /// marks the selected tab and sprite 1 the other.
    /// </summary>
    bool SetTabBtnSelect(int tab)
    {
        if (_tab == tab) return false;
        var last = 1 - tab;
        _tab = tab;

        _tabBtns[_tab].image.sprite = _btnSprites[0];
        _tabBtns[last].image.sprite = _btnSprites[1];
        return true;
    }

    public void OnShow(List<P_Item> shipItemlist, List<P_Item> captainItemlist, P_Item goalItem1, P_Item goalItem2, Action buyCallBack)
    {
        _buyCallBack = buyCallBack;

        _goalItemList.Clear();
        _itemlists.Clear();

        _goalItemList.Add(goalItem1);
        _goalItemList.Add(goalItem2);
        _itemlists.Add(shipItemlist);
        _itemlists.Add(captainItemlist);

        // If _tab was already 0 from an earlier showing, this returns false, so Refresh is called
        // below regardless.
        SetTabBtnSelect(0);
        _objBtns.SetActive(true);
        Refresh();
    }

    public void OnShow(List<P_Item> itemlist, P_Item goalItem, Action buyCallBack)
    {
        _buyCallBack = buyCallBack;

        _goalItemList.Clear();
        _itemlists.Clear();

        _goalItemList.Add(goalItem);
        _itemlists.Add(itemlist);
        // Forces _tab back to 0, which matters here because _itemlists has only one entry after a
        // possible earlier two-tab showing.
        SetTabBtnSelect(0);
        _objBtns.SetActive(false);
        Refresh();
    }

    public void Refresh()
    {
        _listView.Clear();

        // When the tab's list is empty, the tip text depends only on the tab index, so single-list
        // mode shows the tab-0 text. The method returns before the goal display is touched.
        List<P_Item> _itemlist = _itemlists[_tab];
        if (_itemlist.Count == 0)
        {
            _objEmptyTips.SetActive(true);
            _objEmptyTips.GetComponent<Text>().text = _tab == 0
                    ? Lang.Get("暂无可转化的战舰碎片")
                    : Lang.Get("暂无可转化的舰长勋章");
            _listView.ScrollRect.gameObject.SetActive(false);
            _objExchange.SetActive(false);
            return;
        }
        else
        {
            _objEmptyTips.SetActive(false);
            _listView.ScrollRect.gameObject.SetActive(true);
            _objExchange.SetActive(true);
        }


        for (int i = 0; i < _itemlist.Count; ++i)
        {
            _listView.AddItem<ItemOverflow>().Refresh(_itemlist[i]);
        }

        // goalItem is captured for the tip closure below, so the tip shows this tab's goal even
        // after later changes.
        P_Item goalItem = _goalItemList[_tab];
        ItemForShow ifs = new ItemForShow(goalItem.id, goalItem.count);
        _goalIcon.sprite = ifs.GetIcon();
        _goalNameText.text = ifs.GetName();
        _goalCountText.text = GLobal.NumFormat(ifs.GetCount());
        _goalQua.color = _ColorConfig.GetQuaColorHSV(ifs.GetQua());
        _goalIcon.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            DialogManager.Show<_D_ItemTip>().OnShow(goalItem.id, goalItem.count, _goalIcon.transform.position);
        });
    }
}
