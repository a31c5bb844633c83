/*
 * Fills one tab of a quick-get dialog for a ship part item, offering three routes to more parts:
 * building the ship in the factory, buying it in the part shop, and converting common ship parts.
 * The constructor caches child widgets by path and wires the fixed buttons once. OnShow must be
 * called with the item id before any button is pressed, because it sets _itemId, resolves _shipId
 * through SetShop and refreshes each row. The button handlers and the RPC reply read these fields,
 * so the latest OnShow decides what they act on.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuickGetPropTab3
{
    private Button _btnGoShipFac;
    private Image _imgIcon;
    private Button _btnToShop;
    private Image _imgBtn1;
    private Image _imgBtn3;
    private GameObject _tab1;
    private GameObject _tab3;
    private int _itemId;
    /// <summary>
    /// Set in SetShop from the item-to-ship map and stays 0 when the item maps to no ship. The
    /// factory button and the conversion reply both read it.
    /// </summary>
    private int _shipId;
    /// <summary>
    /// Caller's callback, run only after the factory route has opened its dialog.
    /// </summary>
    private Action _callback;
    private Transform transform;

    /// <summary>
    /// Reset to 0 on each show and only filled when the player holds common parts. It is passed as
    /// the amount to the conversion dialog.
    /// </summary>
    private long _needUniversalFragmentationNum = 0;
    private GameObject _universalPartsLine;
    private Button _useUniversalFragmentation;
    private Image _universalPartsImage;
    private Text _universalPartsName;
    private GameObject _remind;
    /// <summary>
    /// Item id of the common part for this ship's qua, derived in InitUniversalFragmentation and
    /// read by the conversion button.
    /// </summary>
    private int _currentCommonShipPartsId;

    public QuickGetPropTab3(Transform trs)
    {
        transform = trs;
        _btnGoShipFac = transform.Find<Button>("ScrollView/ViewPort/Content/01/Button");
        _imgBtn1 = transform.Find<Image>("ScrollView/ViewPort/Content/01/Button/BuyUseBg");
        _imgIcon = transform.Find<Image>("ScrollView/ViewPort/Content/03/ImageIcon/Image");
        _btnToShop = transform.FindButton("ScrollView/ViewPort/Content/03/Button");
        _imgBtn3 = transform.Find<Image>("ScrollView/ViewPort/Content/03/Button/CoinBg");
        _universalPartsLine = transform.Find("ScrollView/ViewPort/Content/00").gameObject;
        _useUniversalFragmentation = transform.Find<Button>("ScrollView/ViewPort/Content/00/Button");
        _universalPartsImage = transform.Find<Image>("ScrollView/ViewPort/Content/00/Icon/Image");
        _universalPartsName = transform.Find<Text>("ScrollView/ViewPort/Content/00/Text");
        // The reminder marker sits under the conversion button, so it is looked up from that
        // button rather than from the root.
        _remind = _useUniversalFragmentation.transform.Find("Remind").gameObject;

        _tab1 = transform.Find("ScrollView/ViewPort/Content/01").gameObject;
        _tab3 = transform.Find("ScrollView/ViewPort/Content/03").gameObject;
        InitButton();
    }

    private void InitButton()
    {
        _btnGoShipFac.onClick.AddListener(() =>
        {
            // The factory route only works when building 7 is active; otherwise a localized notice
            // is shown and nothing else happens.
            if (Singleton<BuildingInfo>.Instance.IsBuildingActive(7))
            {
                int way = Cfg.Ship.GetShipWayBase(_shipId);
                // The way value holds the base in its thousands, e.g. way 2005 gives base 2. The
                // scene is switched only when that base differs from the current one.
                BaseType needBase = (BaseType)(way / 1000);
                BaseType currentBase = _GameSceneManager.Instance.GetCurrentBaseType();
                if (needBase != currentBase)
                {
                    string sceneName = GameRules.BaseTypeToSceneName(needBase);
                    _GameSceneManager.Instance.SwitchScene(sceneName);
                }
                // All dialogs are closed before the factory dialog opens, so the quick-get dialog
                // goes away with them.
                DialogManager.CloseAllDialog();
                DialogManager.Show<_D_ShipFactory>().OnShow(way, 1234);
                if (_callback != null)
                {
                    _callback();
                }
            }
            else
            {
                MessageManager.Show(Lang.Get("战舰工厂未开启"));
            }
        });

        _useUniversalFragmentation.onClick.AddListener(delegate
        {
            // Opens the conversion dialog with the part id and the computed amount; Convert then
            // runs with the number the player confirms.
            DialogManager.Show<_D_UseCommonShipParts>().Show(_currentCommonShipPartsId, (int)_needUniversalFragmentationNum, Convert);
        });
    }

    public void OnShow(int itemID, Action callback)
    {
        _itemId = itemID;
        _callback = callback;
        // Order matters: SetShop fills _shipId, which the button handlers and Convert read later.
        SetExclusiveShips();
        SetShop();

        bool active = Singleton<BuildingInfo>.Instance.IsBuildingActive(7);
        // The tint is the same orange in both cases; only alpha changes, full when building 7 is
        // active and 127/255 (about 0.5) when it is not.
        _imgBtn1.color = new Color(1, 0.6666667f, 0, active ? 1 : 127.0f / 255);
        InitUniversalFragmentation(itemID);
    }

    /// <summary> 
    /// 专属战舰的零件获得界面处理
    /// </summary>
    private void SetExclusiveShips()
    {
        Dictionary<int, cfg_battle_ship> DicBaseInfo = Cfg.Ship.PlayerData;
        P_ShipInfo info = null;
        cfg_battle_ship baseInfo = null;
        foreach (var pair in DicBaseInfo)
        {
            // The loop checks every entry without stopping, so the last config with this item id
            // wins.
            if (pair.Value.itemid == _itemId)
            {
                baseInfo = pair.Value;
                info = Uinfo.Instance.ShipYard.FindShip(pair.Value.ship_id);
            }
        }

        // With no config or an unowned ship, tab visibility is left as the previous show set it.
        if (baseInfo == null || info == null)
            return;

        // The factory row (01) and the shop row (03) are hidden for ships whose special_tag is 1.
        _tab1.gameObject.SetActive(baseInfo.special_tag != 1);
        _tab3.gameObject.SetActive(baseInfo.special_tag != 1);
    }

    private void Convert(int num)
    {
        // The quick-get dialog closes at once, before the server replies.
        _D_QuickGetProp.instance.Close();
        Rpc.Send<OverflowPropConversion>("useAllTypeShipChip",
            Json.ToJsonString(_itemId, num),
            dropJson =>
            {
                // On reply, the gained items are added and shown, the cost string is applied
                // without display, and the ship dialog opens for the ship found by _shipId.
                Uinfo.Instance.AddItemAndShow(dropJson.get_item);
                Uinfo.Instance.AddItem(dropJson.cost, false);
                P_ShipInfo info = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
                DialogManager.Show<_D_Airship>().OnShow(info, 2);
            });
    }

    private void InitUniversalFragmentation(int itemId)
    {
        _needUniversalFragmentationNum = 0;

        Dictionary<int, cfg_battle_ship> DicBaseInfo = Cfg.Ship.PlayerData;
        P_ShipInfo info = null;
        cfg_battle_ship baseInfo = null;
        foreach (var pair in DicBaseInfo)
        {
            if (pair.Value.itemid == itemId)
            {
                baseInfo = pair.Value;
                info = Uinfo.Instance.ShipYard.FindShip(pair.Value.ship_id);
            }
        }

        // The common-part row needs both a config and an owned ship; otherwise it is hidden.
        if (baseInfo == null || info == null)
        {
            _universalPartsLine.SetActive(false);
            return;
        }

        // Only qua above 1 gets the common-part row; qua 1 or lower hides it.
        if (baseInfo.qua > 1)
        {
            _universalPartsLine.SetActive(true);
            _remind.gameObject.SetActive(true);
            _currentCommonShipPartsId = 100298 + baseInfo.qua;
            _universalPartsImage.sprite = Cfg.Item.GetItemIcon(_currentCommonShipPartsId);
            _universalPartsName.text = Cfg.Item.GetItemName(_currentCommonShipPartsId);
            if (Singleton<BagInfo>.Instance.GetItemCount(_currentCommonShipPartsId) > 0)
            {
                _useUniversalFragmentation.gameObject.SetActive(true);
                var needNum = Cfg.Ship.GetNextLvPickNum(baseInfo.ship_id, info.star_lv);
                var nowNum = Singleton<BagInfo>.Instance.GetItemCount(itemId);
                var usableNum = Singleton<BagInfo>.Instance.GetItemCount(_currentCommonShipPartsId);
                // The amount is what the next star level still needs, capped by the common parts
                // held. For example, need 30, own 12 and hold 50 gives 18. If the owned parts
                // already reach the need, the result is zero or below.
                _needUniversalFragmentationNum = Math.Min(needNum - nowNum, usableNum);
            }
            else
            {
                // Without common parts, the row stays visible with its icon and name, but the
                // button and reminder are hidden.
                _remind.gameObject.SetActive(false);
                _useUniversalFragmentation.gameObject.SetActive(false);
            }
        }
        else
        {
            _universalPartsLine.SetActive(false);
        }
    }

    private void SetShop()
    {
        int shopLv = Singleton<ShipPartShopInfo>.Instance.GetShipPartsLv();

        // TryGetValue sets _shipId to 0 when the item has no ship.
        Cfg.Ship.ItemRefShip.TryGetValue(_itemId, out _shipId);
        _imgIcon.sprite = Cfg.Item.GetItemIcon(_itemId);
        int qua = Cfg.Ship.GetShipQua(_shipId);
        int qua2 = Singleton<ShipPartShopInfo>.Instance.GetShipPartsLv() + 3;
        // Each shop level sells two qualities: qua2 is the level plus 3, and qua must be qua2-1 or
        // qua2. For example, level 1 gives 4, so qua 3 or 4 is open. A level of 0 or less locks
        // everything.
        bool lockShop = shopLv <= 0 || qua < qua2 - 1 || qua > qua2;
        _imgBtn3.color = new Color(1, 0.6666667f, 0, lockShop ? 127.0f / 255 : 1);
        // The listener is set on every show so the closure uses this show's lockShop and shopLv.
        _btnToShop.onClick.SetListener(() =>
        {
            if (!lockShop)
            {
                DialogManager.Show<_D_ShipFactory>().OnShow(7, 1235);
                _D_QuickGetProp.instance.Close();
            }
            else
            {
                // The locked message tells a shop that is not yet unlocked apart from a ship part
                // that is not sold at this level.
                string msg = shopLv <= 0 ? Lang.Get("战舰工厂暂未解锁零件商店") : Lang.Get("暂无该战舰零件出售");
                MessageManager.Show(msg);
            }
        });
    }
}

/// <summary>
/// Reply body of the conversion RPC; both strings are handed to Uinfo as item data.
/// </summary>
public class OverflowPropConversion
{
    public string cost;
    public string get_item;
}
