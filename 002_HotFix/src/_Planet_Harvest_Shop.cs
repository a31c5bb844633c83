/*
 * Shows a planet shop in two grids: items exchangeable at the current build level, and items that
 * unlock at later levels. OnShow stores the planet data, then updates texts, rebuilds both item
 * lists and resizes the grids, in that order, because the layout uses the counts the list step
 * records. Item views come from one pool: ClearItems moves every shown view back to the pool, and
 * AddOrCreateShopItem reuses a pooled view or clones the hidden model. The contribution text also
 * updates on the player-item event, but only while the harvest top dialog is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _Planet_Harvest_Shop : JDBehaviour
{
    private GameObject _itemModel;

    private RectTransform _itemContentCur;

    private RectTransform _itemContentNext;

    private RectTransform _totalContent;

    private JDText _textCurBuildLv;
    private JDText _textContribution;
    
    private JDText _textNextBuildLv;

    /// <summary>
    /// Hidden, detached views ready for reuse; _listItemShow holds the ones currently placed in
    /// either grid.
    /// </summary>
    private List<_PlanetHarvestShopItem> _listItemPool = new List<_PlanetHarvestShopItem>();

    private List<_PlanetHarvestShopItem> _listItemShow = new List<_PlanetHarvestShopItem>();

    private P_WorldUnitInfo _planetInfo;

    private P_NpcPlanetParams _planetParams;

    private P_getUserCastleBuildInfo _buildInfo;

    /// <summary>
    /// Row height read once from the model in Awake and used to size both grids.
    /// </summary>
    private float _itemHeight;
    /// <summary>
    /// Set by UpdateItemList and read by UpdateLayout.
    /// </summary>
    private int _curListCount = 0;
    private int _futureListCount = 0;

    private Button _btnTips;
    public override void Awake()
    {
        _textCurBuildLv = transform.Find<JDText>("Scroll View/Viewport/Content/TitleCurrent/TextBuildLv");
        _textContribution = transform.Find<JDText>("Scroll View/Viewport/Content/TitleCurrent/TextContribution");
        _textNextBuildLv = transform.Find<JDText>("Scroll View/Viewport/Content/TitleNext/TextTips");

        _itemModel = transform.Find("Scroll View/Viewport/Content/ItemList/ListItemModel").gameObject;
        _itemHeight = _itemModel.GetComponent<RectTransform>().rect.height;
        // The model stays inactive, so clones start inactive until AddOrCreateShopItem activates
        // them.
        _itemModel.SetActive(false);
        _itemContentCur = transform.Find<RectTransform>("Scroll View/Viewport/Content/ItemList");
        _itemContentNext = transform.Find<RectTransform>("Scroll View/Viewport/Content/ItemList2");
        _totalContent = transform.Find<RectTransform>("Scroll View/Viewport/Content");
        
        _btnTips = transform.Find<Button>("Scroll View/Viewport/Content/TitleCurrent/TextBuildLv/Button");
        _btnTips.onClick.AddListener((() =>
        {
            // The tip opens only when build info exists with a level above 0.
            if (_buildInfo != null && _buildInfo.level > 0)
            {
                DialogManager.Show<_D_Tips_PlanetBuild>().OnShow(_buildInfo, _btnTips.transform.position);
            }
        }));
        EventCenter.Instance.UpdatePlayerItem.AddListener(UpdateContribution);
    }
    public void OnShow(P_WorldUnitInfo planetInfo, P_NpcPlanetParams planetParams, P_getUserCastleBuildInfo buildInfo)
    {
        gameObject.SetActive(true);

        _planetInfo = planetInfo;
        _planetParams = planetParams;
        _buildInfo = buildInfo;

        UpdateText();
        UpdateItemList();

        UpdateLayout();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Three items per row: rows = (count + 2) / 3, so 7 items give 3 rows and a height of 3 ×
    /// (item height + 15) + 10; no items leave 10.
    /// </summary>
    private void UpdateLayout()
    {
        int curRow = (_curListCount + 2) / 3;
        _itemContentCur.sizeDelta = new Vector2(_itemContentCur.sizeDelta.x, curRow * (_itemHeight+15f) + 10f);
        int futureRow = (_futureListCount + 2) / 3;
        _itemContentNext.sizeDelta = new Vector2(_itemContentNext.sizeDelta.x, futureRow * (_itemHeight+15f) + 10f);

        LayoutRebuilder.ForceRebuildLayoutImmediate(_totalContent);
    }

    private void UpdateItemList()
    {
        ClearItems();
        // No build info counts as build level 0.
        int build_level = _buildInfo == null ? 0 : _buildInfo.level;
        List<P_Item2> shopOutput = Cfg.DataNpcCastleOutput.GetPlanetShopOutput(_planetInfo.planet_id, _planetInfo.land_lv, build_level);
        _curListCount = shopOutput.Count;
        for (int i = 0; i < shopOutput.Count; i++)
        {
            var info = shopOutput[i];
            AddOrCreateShopItem(_itemContentCur).Refresh(_planetInfo, build_level, info);
        }

        List<P_Item2> futureShopOutput = Cfg.DataNpcCastleOutput.GetPlanetShopFutureOutput(_planetInfo.planet_id, build_level);
        _futureListCount = futureShopOutput.Count;
        // With no future items, the "next level" title is hidden even if UpdateText showed it, and
        // the future grid is left empty.
        if (_futureListCount == 0)
        {
            _textNextBuildLv.transform.parent.gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < futureShopOutput.Count; i++)
        {
            var info = futureShopOutput[i];
            AddOrCreateShopItem(_itemContentNext).Refresh(_planetInfo, build_level, info, false);
        }
    }

    private void UpdateText()
    {
        UpdateContribution();
        // The current-level title and next-level hint need build info with a level above 0; at
        // MaxBuildLv the next-level hint is hidden.
        if (_buildInfo != null &&  _buildInfo.level > 0)
        {
            _textCurBuildLv.gameObject.SetActive(true);
            _textCurBuildLv.text = Lang.Get("当前建设等级: {0}", _buildInfo.level);
            if (_buildInfo.level >= Cfg.DataNpcCastleOutput.MaxBuildLv)
            {
                _textNextBuildLv.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _textNextBuildLv.transform.parent.gameObject.SetActive(true);
                _textNextBuildLv.text = Lang.Get("建设等级达到<Color=#00ff00ff>{0}级</Color>后开启兑换", _buildInfo.level + 1);
            }
        }
        else
        {
            _textCurBuildLv.gameObject.SetActive(false);
            _textNextBuildLv.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the bag count of item 65 only while the harvest top dialog is open.
    /// </summary>
    private void UpdateContribution()
    {
        if (DialogManager.IsDialogShown<_D_Top_Planet_Harvest>())
        {
            _textContribution.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(65));
        }
    }

    private _PlanetHarvestShopItem AddOrCreateShopItem(Transform parent)
    {
        _PlanetHarvestShopItem item = null;
        int poolCount = _listItemPool.Count;
        if (poolCount > 0)
        {
            // Takes from the end of the pool and reparents the view; otherwise a new clone is
            // made, and either way the scale is reset and the view activated.
            item = _listItemPool[poolCount - 1];
            _listItemPool.Remove(item);
            _listItemShow.Add(item);

            item.transform.SetParent(parent);
        }

        if (item == null)
        {
            item = CreateShopItem(_itemModel, parent);
        }

        item.transform.localScale = Vector3.one;
        item.gameObject.SetActive(true);
        return item;
    }

    private _PlanetHarvestShopItem CreateShopItem(GameObject obj, Transform parent)
    {
        Transform trans = GameObject.Instantiate(obj).transform;
        trans.SetParent(parent, false);

        _PlanetHarvestShopItem listItem =trans.gameObject.AddBehaviour<_PlanetHarvestShopItem>();
        _listItemShow.Add(listItem);

        return listItem;
    }

    /// <summary>
    /// Views not in the shown list are ignored, so removing one twice does nothing.
    /// </summary>
    private void RemoveShopItem(_PlanetHarvestShopItem item)
    {
        if (_listItemShow.Contains(item))
        {
            item.transform.SetParent(null);
            item.gameObject.SetActive(false);
            _listItemShow.Remove(item);
            _listItemPool.Add(item);
        }
    }

    private void ClearItems()
    {
        // Iterates backwards because RemoveShopItem removes each entry from _listItemShow.
        for (int i = _listItemShow.Count - 1; i >= 0; i--)
        {
            RemoveShopItem(_listItemShow[i]);
        }
    }
}
