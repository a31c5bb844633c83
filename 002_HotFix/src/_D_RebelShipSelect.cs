/*
 * Shows the ship reward of one rebel dungeon and lets the player claim it. UpdateUI reads the
 * dungeon and reward configs: a price of zero or less shows the free recovery button, otherwise
 * the repair button and the price. Both buttons request the ship through StageInfo, and
 * OnSearchShip shows the ship display only when the rebel state's get_first is 1, then closes.
 * OnShowPreview uses only a dungeon id and disables both buttons. On close, the callback given to
 * OnShow is invoked.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _D_RebelShipSelect : Dialog
{
    private Button _btnRepair;
    private Button _btnRecovery;
    private P_Rebel_state _rebelInfo;
    private bool _isFree;
    private int _price;
    private System.Action _callback;


    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.Delay;
        }
    }
    public override bool IsFullScreen()
    {
        return false;
    }
    /// <summary>
    /// Clears the price state and invokes the callback stored by OnShow.
    /// </summary>
    protected override void OnClose()
    {
        _isFree = false;
        _price = 0;

        _callback?.Invoke();
    }

    protected override void InitRef()
    {
        _btnRepair = cuh.Button("Btn_Main");
        _btnRecovery = cuh.Button("Btn_Main2");

        // Three ship slots are built, but UpdateUI only fills the first one.
        shipNodes = new _RebelShipItem[3] {
            new _RebelShipItem(ObjectGroup.AddOrGet(cuh["ShipNode_1"])),
            new _RebelShipItem(ObjectGroup.AddOrGet(cuh["ShipNode_2"])),
            new _RebelShipItem(ObjectGroup.AddOrGet(cuh["ShipNode_3"]))
        };

        _closeBtn = transform.Find<Button>("CloseButton");
    }

    protected override void OnCreate()
    {
        _btnRepair.onClick.AddListener(() =>
        {
            if (_rebelInfo == null) return;
            // The request is sent only when item 34 covers the price; otherwise the click does
            // nothing.
            if (ItemHelper.IsCountEnough(34, _price))
            {
                Singleton<StageInfo>.Instance.GetRebelShip(_rebelInfo, OnSearchShip);
            }

        });

        _btnRecovery.onClick.AddListener(() =>
        {
            if (_rebelInfo == null) return;
            // The free path plays a sound and requests the ship with no cost check.
            Game.Instance.AudioManager.PlaySound(AudioType.UI, 83);
            Singleton<StageInfo>.Instance.GetRebelShip(_rebelInfo, OnSearchShip);
        });

        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow(P_Rebel_state rebelInfo, Action callback = null)
    {
        _rebelInfo = rebelInfo;
        _callback = callback;

        _btnRecovery.interactable = true;
        _btnRepair.interactable = true;
        UpdateUI();
    }

    public void OnShowPreview(int mid)
    {
        // The preview state carries only the dungeon id, so UpdateUI can read configs while both
        // buttons stay disabled.
        _rebelInfo = new P_Rebel_state() { mid = mid };

        _btnRecovery.interactable = false;
        _btnRepair.interactable = false;
        UpdateUI();
    }

    private void OnSearchShip(P_GetRebelReward data)
    {
        var cfg = Cfg.Rebel.GetRebelDugeonData(_rebelInfo.mid);
        var map = Cfg.Rebel.GetRebelReward(cfg.mid);
        // The ship display opens and the dialog closes only when get_first is 1; otherwise the
        // dialog stays open.
        if (_rebelInfo.get_first == 1)
        {
            ShowShipDisplay(map.id, data);
            Close();
        }
    }

    private void PlayCardAnimation(int shipIndex, System.Action onFinish)
    {
        CloseInputEvent();

        Transform nodeTrans = null;
        // Index 1 animates ShipNode_2 and index 2 animates ShipNode_3; input is resumed when the
        // punch tween completes.
        switch (shipIndex)
        {
            case 1: nodeTrans = cuh["ShipNode_2"].transform; break;
            case 2: nodeTrans = cuh["ShipNode_3"].transform; break;
            default: return;
        }

        nodeTrans.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.5f, 1, 0).OnComplete(() =>
        {
            ResumeInputEvent();
            onFinish?.Invoke();
        });
    }

    private void ShowShipDisplay(int shipId, P_GetRebelReward data)
    {
        // A ship id of 0 shows the raw reward items instead of a ship display.
        if (shipId == 0)
        {
            MessageManager.ShowRewards(data.get_items);
            return;
        }
        var rewards = data.get_items;
        // No rewards, or a single reward that is itself a player ship, counts as a new ship: show
        // it, then the jump confirmation; otherwise the repeat display shows the first reward's
        // count.
        if (rewards == null || rewards.Count == 0 || (rewards.Count == 1 && Cfg.Ship.IsPlayerShip(rewards[0].itemid)))
        {
            DialogManager.Show<_D_ShipDisplay>().OnShow(shipId, false, () =>
            {
                DialogManager.Show<_D_JumpConfirm>().DoGetNewShip(shipId);
            });
        }
        else
        {
            DialogManager.Show<_D_ShipDisplay>().OnShowRepeat(shipId, rewards[0].count);
        }

    }
    private void UpdateUI()
    {
        var cfg = Cfg.Rebel.GetRebelDugeonData(_rebelInfo.mid);
        // A dungeon with no ship reward closes the dialog at once.
        if (string.IsNullOrEmpty(cfg.ship_reward))
        {
            Close();
            return;
        }
        var rebelrewards = Cfg.Rebel.GetRebelReward(cfg.mid);


        cuh.Get<GameObject>("Main_1").SetActive(true);
        cuh.Get<GameObject>("Main_2").SetActive(false);
        shipNodes[0].Show(rebelrewards, _rebelInfo);

        _price = rebelrewards.price;
        // Example: price 0 makes the reward free, hides the price icon and text, and shows only
        // the recovery button.
        _isFree = _price <= 0;

        cuh.Get<GameObject>("Icon_ShipSection").SetActive(!_isFree);
        cuh.Get<GameObject>("Text_Price").SetActive(!_isFree);
        cuh.Get<Text>("Text_Price").text = _price.ToString();

        if (_isFree)
        {
            _btnRepair.gameObject.SetActive(false);
            _btnRecovery.gameObject.SetActive(true);
            cuh.Get<Text>("Text_Desc_1").text = "";
        }
        else
        {
            _btnRepair.gameObject.SetActive(true);
            _btnRecovery.gameObject.SetActive(false);
            cuh.Get<Text>("Text_Desc_1").text = Lang.Get("消耗机体组件修复后进行回收"); 
        }
    }
_RebelShipItem[] shipNodes;
    private Button _closeBtn;
}
