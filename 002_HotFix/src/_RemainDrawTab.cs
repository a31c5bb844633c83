/*
 * Tab that lists the card pool of the current remain display and offers single, ten-times and free
 * draws. Refresh rebuilds the list, reads both gold costs from config and swaps the paid buttons
 * for the free one; it runs on show and on remains events, but only while the draw dialog is
 * showing. Draw clicks send ExtractRemain and show the reward dialog for the display id stored by
 * the last Refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _RemainDrawTab : TabViewBase
{
    ListView _list;
    Button _one;
    Text _oneText;
    Text _tenText;
    Button _multi;
    Button _free;
    GameObject _freeObj;
    cfg_remain_display _data;
    ScrollRect _scroll;

    int _drawOneCost;
    int _drawTenCost;

    public override void OnCreate()
    {
        _one = transform.Find<Button>("Btns/Btn_one");
        _oneText = transform.Find<Text>("Btns/Btn_one/Price/Text_price");
        _tenText = transform.Find<Text>("Btns/Btn_multi/Price/Text_price");
        _multi = transform.Find<Button>("Btns/Btn_multi");
        _free = transform.Find<Button>("Btns/Btn_free/Btn_free");
        _freeObj = transform.Find("Btns/Btn_free").gameObject;
        _scroll = transform.Find<ScrollRect>("List");
        _list = ListView.Create<CardPreview>(_scroll.transform);
        base.OnCreate();
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        // Both events rebuild the tab; ClearEventListener removes the same two handlers so a
        // hidden tab stops refreshing.
        EventCenter.Instance.RemainsUpdate.AddListener(Refresh);
        EventCenter.Instance.RemainsShopChange.AddListener(Refresh);
        _one.onClick.AddListener(() =>
        {
            // The cost is checked against id 10 before sending; no request is sent otherwise. The
            // ten-draw button follows the same rule with its own cost.
            if (ItemHelper.IsCountEnough(10, _drawOneCost))
            {
                Singleton<RemainShopInfo>.Instance.ExtractRemain(2, 1, _drawOneCost, (P_ExtractRemain data) =>
                {
                    DialogManager.Show<_D_RemainBoxReward>().OnShow(_data.id, data);
                });
            }
        });

        _multi.onClick.AddListener(() =>
        {
            if (ItemHelper.IsCountEnough(10, _drawTenCost))
            {
                Singleton<RemainShopInfo>.Instance.ExtractRemain(2, 10, _drawTenCost, (P_ExtractRemain data) =>
                {
                    DialogManager.Show<_D_RemainBoxReward>().OnShow(_data.id, data);
                });
            }
        });

        _free.onClick.AddListener(() =>
        {
            // The free draw sends a cost of 0 and skips the balance check.
            Singleton<RemainShopInfo>.Instance.ExtractRemain(1, 1, 0, (P_ExtractRemain data) =>
            {
                DialogManager.Show<_D_RemainBoxReward>().OnShow(_data.id, data);
            });
        });
    }

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.RemainsUpdate.RemoveListener(Refresh);
        EventCenter.Instance.RemainsShopChange.RemoveListener(Refresh);
    }

    public override void OnShow()
    {
        base.OnShow();
        // 1.0 is the top of a vertical ScrollRect, so each showing starts at the first card.
        _scroll.verticalNormalizedPosition = 1.0f;
        Refresh();
    }

    void Refresh()
    {
        _D_RemainsDraw drawDlg = DialogManager.GetInstanceOfDialog<_D_RemainsDraw>();
        // Events can arrive while the draw dialog is closed; returning leaves the tab untouched
        // until it is shown again.
        if (drawDlg == null || !drawDlg.IsShowing)
        {
            return;
        }
        P_RemainDraw drawInfo = Singleton<RemainShopInfo>.Instance.GetDrawInfo();
        _data = Cfg.Remains.GetDisplayDataById(drawInfo.display_id); 
        // Cleared before refilling so the list matches the current pool, with one CardPreview per
        // mtid in pool order.
        _list.Clear();

        _drawOneCost = Cfg.FuncAttr.GetIntAttrByName("remain_extract_gold");
        _drawTenCost = Cfg.FuncAttr.GetIntAttrByName("remain_extract_gold_ten");
        _oneText.text = _drawOneCost.ToString();
        _tenText.text = _drawTenCost.ToString();

        List<int> list = _data.mtidsPool;
        for (int i = 0; i < list.Count; i++)
        {
            _list.AddItem<CardPreview>().Refresh(list[i]);
        }

        // Free and paid buttons are exclusive: when a free draw is available only the free button
        // shows.
        bool isFree = Singleton<RemainShopInfo>.Instance.IsDrawFree();
        _freeObj.SetActive(isFree);
        _one.gameObject.SetActive(!isFree);
        _multi.gameObject.SetActive(!isFree);
    }
}
