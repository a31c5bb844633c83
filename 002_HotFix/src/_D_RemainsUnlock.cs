/*
 * Popup announcing that the shop (type 1) or the draw pool (any other type) has moved up a tier.
 * It names the previous and current display entries and lists the remains the new tier adds;
 * clicking a row opens an item tip. The callback given to OnShow is stored and invoked from
 * OnClose, so the caller's follow-up runs however the popup is closed. OnShow throws if the
 * current id is still the minimum, because then there is no earlier tier to name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_RemainsUnlock: Dialog
{
    private Button _close;
    private Text _tip;
    private ListView _list;
    private Action _ac;

    protected override void InitRef()
    {
        _tip   = this.Find<Text>("Main/Text/Text_tip");
        _close = this.Find<Button>("CloseButton");
        _list  = ListView.Create<_RemainsNewItem>(transform.Find("Main/Scroll View"));
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _close.onClick.AddListener(Close);
    }

    public void OnShow(int type, Action callback)
    {
        _ac = callback;
        int id;
        if (type == 1)
        {
            var info = Singleton<RemainShopInfo>.Instance.GetShopInfo();
            id = info.type;
            // At ShopIdMin there is no previous tier for GetPreviousId to name, so the
            // inconsistent state is raised as an exception.
            if (id == Cfg.Remains.ShopIdMin)
            {
                throw new Exception("shop_info upgrade but shop_info.type = " + info.type);
            }
        }
        else
        {
            var info = Singleton<RemainShopInfo>.Instance.GetDrawInfo();
            id = info.display_id;
            if (id == Cfg.Remains.DrawIdMin)
            {
                throw new Exception("pool_info upgrade but pool_info.display_id = " + info.display_id);
            }
        }

        var data = Cfg.Remains.GetDisplayDataById(id);
        var old = Cfg.Remains.GetPreviousId(id);
        // show_open_remain is parsed into P_Item entries, one row per entry.
        var items = GlobalUtils.ParseItem(data.show_open_remain);
        // The old and new tier names come from the previous and current display entries.
        _tip.text = string.Format(Lang.Get("{0}探索进阶至{1}\n探索范围新增以下遗迹"), old.name, data.name);
        _list.Clear();
        for (int i = 0; i < items.Length; i++)
        {
            _list.AddItem<_RemainsNewItem>().Refresh(items[i]);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        _ac?.Invoke();
    }

    private class _RemainsNewItem: ListItem
    {
        private Image _img;
        private Image _qua;
        private Text _name;
        private Button _detail;
        private P_Item _item;

        public override void OnCreate()
        {
            _img    = transform.Find<Image>("Img_icon");
            _name   = transform.Find<Text>("Text_name");
            _qua    = transform.Find<Image>("Img_qua");
            _detail = transform.Find<Button>("Img_bg");
            _detail.onClick.AddListener(() =>
            {
                // The item tip opens at the clicked background, using the row's stored item.
                ItemHelper.ShowTip(_item.id, _item.count, _detail.transform);
            });
        }

        public void Refresh(P_Item item)
        {
            _item = item;
            var fake = ItemForShow.Create(item.id, item.count);
            _img.sprite = fake.GetIcon();
            _name.text = fake.GetName();
            _qua.color = _ColorConfig.GetQuaColorHSV(fake.GetQua());
        }
    }
}
