/*
 * A six-slot page where equipment is queued for breakdown. `OnCreate` binds the slots and buttons,
 * takes the item-break dialog and calls `InitEvents`. `InitEvents` fetches the queued list and the
 * candidate list once and keeps them, so later changes act on those same list objects. Place-all
 * copies up to six candidates into the queue, and each slot button opens the equipment chooser.
 * `ChooseEquipFinish` and place-all both lead to `Refresh`, which draws the queue into the slots.
 * After a successful breakdown, `OnShow` clears every slot and the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 仓库拆解“降级”
public class _PageEquipBreak : TabViewBase
{
    private _BagResolveItem[] _resolveItem;
    private Button _placeAll;
    private Button _resolveBtn;
    private P_ShipEquip _equip;
    private List<P_ShipEquip> _resolveList;
    private List<P_ShipEquip> _equipList;

    private GameObject tips;
    private Dialog _dialog;
    /// <summary>
    /// VIP level checked to decide whether the tips text is shown.
    /// </summary>
    const int VIPLV = 6;

    public override void OnCreate()
    {
        _placeAll = transform.Find<Button>("Btn_place");
        _resolveBtn = transform.Find<Button>("Btn_resolve");
        _resolveItem = new _BagResolveItem[]
        {
            new _BagResolveItem(transform.Find("01")),
            new _BagResolveItem(transform.Find("02")),
            new _BagResolveItem(transform.Find("03")),
            new _BagResolveItem(transform.Find("04")),
            new _BagResolveItem(transform.Find("05")),
            new _BagResolveItem(transform.Find("06")),
        };

        tips = transform.Find<GameObject>("TextTips");
        // `Refresh` is registered through this dialog's `AddEvent` in `InitEvents`.
        _dialog = DialogManager.GetInstanceOfDialog<_D_Top_ItemBreak>();
        InitEvents();
    }

    private void InitEvents()
    {
        _resolveList = Uinfo.Instance.ShipEquip.GetResolveList();
        _equipList = Uinfo.Instance.ShipEquip.GetFreeEquipsResolve();

        _placeAll.onClick.AddListener(AddEquips);

        _dialog.AddEvent(EventCenter.Instance.ChooseEquipFinish, Refresh);

        for (int i = 0; i < _resolveItem.Length; i++)
        {
            // Every slot opens the same chooser; the lambda captures no slot index.
            _resolveItem[i]._equip.onClick.AddListener(() =>
            {
                DialogManager.Show<_D_EquipChoose>().OnShow();
            });
        }

        _resolveBtn.onClick.AddListener(() =>
        {
            //点击拆解按钮后，服务器会将装备从list中移除
            for (int i = 0; i < _resolveList.Count; i++)
            {
                // Before any request is sent, this throws if a queued equipment has a non-zero
                // `uship_id`.
                if (_resolveList[i].uship_id != 0) throw new Exception($"_equip uship_id should =0");
            }
            Singleton<ShipEquipInfo>.Instance.ResolveEquip((reward) =>
            {
                // Sound, reset and the reward popup happen only when the reply has non-empty
                // `get_items`.
                if (!string.IsNullOrEmpty(reward.get_items))
                {
                    AudioManager.Instace.PlaySound(AudioType.BTN, 107);
                    OnShow();//重新刷新界面
                    DialogManager.Show<_D_ShowRewards>().OnShowEquipResolve(new P_UseItem { get_items = reward.get_items, cost_items = reward.cost_items });
                }
            });
        });
    }

    public override void OnShow()
    {
        ClearAll();
        // The tips text is visible only when the VIP gift for level 6 is held.
        tips.SetActive(Singleton<GiftManager>.Instance.HasVipGiftByLv(VIPLV));
    }

    public override void OnClose()
    {
        ClearAll();
    }

    private void ClearAll()
    {
        for (int i = 0; i < _resolveItem.Length; i++)
        {
            _resolveItem[i].Clear();
        }
        // Emptying the queue means the next `Refresh` draws all six slots as empty.
        _resolveList.Clear();
    }

    private void AddEquips()
    {
        // With no candidates an alert is shown and the current queue is left untouched.
        if (_equipList.Count == 0)
        {
            Alert.Ok(Lang.Get("暂无装备可拆解"));
            return;
        }
        _resolveList.Clear();
        // Copies at most six candidates, in order. With 9 candidates the first 6 are queued; with
        // 4, slots 5 and 6 are cleared by `Refresh`.
        for (int i = 0; i < 6 && i < _equipList.Count; i++)
        {
            _resolveList.Add(_equipList[i]);
        }
        Refresh();
    }

    public void Refresh()
    {
        var _total = _resolveList.Count;
        for (int i = 0; i < _resolveItem.Length; i++)
        {
            // Slots past the queue length are reset to empty.
            if (i >= _total)
            {
                _resolveItem[i].Clear();
            }
            else
            {
                var _equip = _resolveList[i];
                _resolveItem[i].Refresh(_equip);
            }
        }
    }
}
