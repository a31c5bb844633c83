/*
 * Shows a rebel dungeon's enemy fleets, rewards, action-point cost and title with recommended
 * power, and launches the attack on it. OnShow must run before anything else is used, because it
 * stores the dungeon config and state, loads the monster pages and then fills every panel. The
 * left and right buttons move _page and redraw the ship slots. The attack button may first go
 * through a radar confirmation, then checks the cost, requests the battle, plays it back and
 * closes the dialog. StageDetailItem renders one reward entry in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class _D_StageDetail : Dialog
{
    private Text _tittle;
    private Text _fleetNameText;
    private Text _tiliText;
    private Button _deBtn;
    private Button _addBtn;
    private Button _setBtn;
    private Button _attackBtn;
    private ListView _listView;
    private Text _rewardText;
    private int _costTili;
    private P_Rebel_state _rebel_state;
    private cfg_rebel_dungeon _rebel_detail;
    private List<_RebelDetailShipItem> _listShipItems;
    /// <summary>
    /// The cost while win_count is 0. RefreshTili copies it or _costTiliSweep into _costTili, which
    /// CallAttack then checks.
    /// </summary>
    private readonly int _costTiliFirst = 20;
    private readonly int _costTiliSweep = 10;
    private int _page;
    /// <summary>
    /// Enemy fleet pages keyed by page index. RefreshShips reads _monsters[_page], and the paging
    /// code treats Count - 1 as the last page, so the keys must run from 0 upward with no gaps.
    /// </summary>
    private Dictionary<int, List<cfg_dungeon_monst>> _monsters;
    /// <summary>
    /// RefreshPower adds the recommended power to the title only for unwon dungeons whose mid is at
    /// most this value.
    /// </summary>
    private readonly int _tipMid = 240;
    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void InitRef()
    {
        _tittle = UguiExtension.Find<JDText>(transform, "Monst_rebel/Bg/Text_Title", true);
        _fleetNameText = UguiExtension.Find<JDText>(transform, "Monst_rebel/Main/Title/TextName", true);
        _tiliText = UguiExtension.Find<JDText>(transform, "Monst_rebel/BottomButton/ButtonAttack/Text_Desc_Tili", true);
        _deBtn = UguiExtension.Find<Button>(transform, "Monst_rebel/Main/ButtonLeft", true);
        _addBtn = UguiExtension.Find<Button>(transform, "Monst_rebel/Main/ButtonRight", true);
        _setBtn = UguiExtension.Find<Button>(transform, "Monst_rebel/Main/SetFleet/_btnChangeFleetIndex", true);
        _attackBtn = UguiExtension.Find<Button>(transform, "Monst_rebel/BottomButton/ButtonAttack", true);
        _rewardText = UguiExtension.Find<JDText>(transform, "Monst_rebel/Main/RewardShow/Text", true);
        var fleet = transform.Find("Monst_rebel/Main/Fleet/Viewport/Content");
        _listShipItems = new List<_RebelDetailShipItem>();
        // Creates one ship slot per child of the fleet content, so the prefab fixes how many ships
        // a page can show.
        for (int i = 0, j = fleet.childCount; i < j; i++)
        {
            var item = new _RebelDetailShipItem(fleet.GetChild(i));
            _listShipItems.Add(item);
        }
        _listView = ListView.Create<StageDetailItem>(transform.Find("Monst_rebel/Main/RewardShow/Scroll View"));
    }
    protected override void OnCreate()
    {
        _setBtn.onClick.AddListener(() => { DialogManager.Show<_D_SetPirateFleet>().OnShow(FleetOrderType.Stage, null); });
        // The attack always passes through CheckFreeRadar, which may defer CallAttack behind a
        // confirmation dialog.
        _attackBtn.onClick.AddListener(() => { CheckFreeRadar(CallAttack); });
        _deBtn.onClick.AddListener(() =>
        {
            if (_page > 0)
            {
                _page--;
                RefreshShips();
                RefreshButtonState();
            }
        });
        _addBtn.onClick.AddListener(() =>
        {
            if (_page < _monsters.Count - 1)
            {
                _page++;
                RefreshShips();
                RefreshButtonState();
            }
        });
        // Action-point updates can arrive while the dialog is hidden. RefreshTili returns early in
        // that case.
        AddEvent(EventCenter.Instance.UpdatePlayerTili, RefreshTili);
    }
    public void OnShow(cfg_rebel_dungeon info, P_Rebel_state detail)
    {
        _rebel_detail = info;
        _rebel_state = detail;
        // The fleet-setup button only appears when the main base can field more than one fleet.
        _setBtn.gameObject.SetActive(Uinfo.Instance.ShipYard.GetBaseMaxFleetCount(BaseType.MainBase) > 1);
        // This title is provisional: RefreshPower, called at the end of OnShow, overwrites it.
        _tittle.text = Cfg.Rebel.GetRebelDugeonName(_rebel_detail.mid);
        _monsters = Cfg.Rebel.GetRebelMonster(info.mid);
        // The page is reset before the refreshes because RefreshShips indexes _monsters with it.
        _page = 0;
        RefreshButtonState();
        RefreshShips();
        RefreshTili();
        RefreshRewards();
        RefreshPower();
        ExposedUI.Expose(new S_RebelAtkButton(_attackBtn, info.mid));
    }
    private void RefreshButtonState()
    {
        // With zero or one page there is nothing to page through, so both arrows are hidden.
        if (_monsters.Count <= 1)
        {
            _deBtn.gameObject.SetActive(false);
            _addBtn.gameObject.SetActive(false);
            return;
        }
        // Example: with 3 pages, page 0 hides the left arrow and shows the right one, and page 2
        // does the reverse.
        _deBtn.gameObject.SetActive(_page > 0);
        _addBtn.gameObject.SetActive(_page < _monsters.Count - 1);
    }
    private void RefreshShips()
    {
        _fleetNameText.text = Lang.Get("关卡阵容-舰队{0}", _page + 1);
        // For a boss stage that has not been won, the fleet label is replaced by a note. The ships
        // are still drawn below it.
        if (Cfg.RebelSchedule.IsBossMid(_rebel_state.mid) && _rebel_state.win_count < 1)
        {
            _fleetNameText.text = Lang.Get("本关卡战斗胜利后扫荡效率将会提高");
        }
        var monsters = _monsters[_page];
        for (int i = 0, j = _listShipItems.Count; i < j; i++)
        {
            // Slots past the page's monster count get null. For example, with 5 slots and 3
            // monsters, slots 3 and 4 are refreshed with null.
            if (monsters.Count > i)
            {
                _listShipItems[i].Refresh(monsters[i]);
            }
            else
            {
                _listShipItems[i].Refresh(null);
            }
        }
    }
    private void RefreshPower()
    {
        string tip = "";
        // The recommended power is shown only before the first win and only for mid up to _tipMid.
        // Otherwise the plain dungeon name is used.
        if (_rebel_state.win_count <= 0 && _rebel_detail.mid <= _tipMid)
        {
            var latestPower = Singleton<StageInfo>.Instance.GetLatestRebelCombatPower();
            // When the player's upower is below the recommended power, the recommendation is shown
            // in the highlight colour.
            if (Uinfo.Instance.Player.Info.upower < latestPower)
            {
                tip = Lang.Get("{0} <Color=#FFCC00>(推荐战力:{1})</Color>", Cfg.Rebel.GetRebelDugeonName(_rebel_detail.mid),
                    Singleton<StageInfo>.Instance.GetLatestRebelCombatPower());
            }
            else
            {
                tip = Lang.Get("{0} (推荐战力:{1})", Cfg.Rebel.GetRebelDugeonName(_rebel_detail.mid),
                    Singleton<StageInfo>.Instance.GetLatestRebelCombatPower());
            }
        }
        else
        {
            tip = Cfg.Rebel.GetRebelDugeonName(_rebel_detail.mid);
        }
        _tittle.text = tip;
    }
    private void RefreshRewards()
    {
        P_Item[] rewards = null;
        _listView.Clear();
        bool isSweep;
        // After a win the schedule rewards are shown and flagged as sweep, which changes how
        // StageDetailItem formats counts. Before that, the first-clear rewards are shown.
        if (_rebel_state.win_count > 0)
        {
            rewards = Cfg.RebelSchedule.GetRewards(_rebel_detail.mid);
            _rewardText.text = Lang.Get("奖励");
            isSweep = true;
        }
        else
        {
            rewards = Cfg.Rebel.GetFirstReward(_rebel_detail.mid);
            _rewardText.text = Lang.Get("首通奖励");
            isSweep = false;
        }
        // If there are no rewards, the list stays empty because it was already cleared above.
        if (rewards == null) return;
        for (int i = 0; i < rewards.Length; i++)
        {
            _listView.AddItem<StageDetailItem>().Refresh(rewards[i], isSweep);
        }
    }
    private void CheckFreeRadar(Action callback)
    {
        var count = Singleton<RadarInfo>.Instance.GetFreeRadarCount();
        // At 120 or more free radars, the jump-confirm dialog receives the callback instead of
        // running it here.
        if (count >= 120)
        {
            DialogManager
                .Show<_D_JumpConfirm>()
                .OnShow(JumpType.CheckRadar, 0, callback, BaseType.MainBase, "");
            return;
        }
        callback();
    }
    private void CallAttack()
    {
        Game.Instance.AudioManager.PlaySound(AudioType.Ui, 92, 1f, 0f, 0f, 1f, true);
        // The sound plays before this check. When item 13 cannot cover _costTili, the attack stops
        // at this point.
        if (!ItemHelper.IsCountEnough(13, _costTili))
        {
            return;
        }
        EventCenter.Instance.TryEnterBattle.Broadcast();
        // Level-up messages are held back for the whole request and are re-enabled in the callback
        // after the battle is shown and the dialog closed.
        _GameSceneManager.Instance.CanShowPlayerLvUpMessage = false;
        Singleton<StageInfo>.Instance.AtkDugeon(_rebel_detail.mid, (P_Battle battle, string prize) =>
        {
            DisplayBattle(battle, prize);
            Close();
            _GameSceneManager.Instance.CanShowPlayerLvUpMessage = true;
        });
    }
    private void RefreshTili()
    {
        if (!DialogManager.IsDialogShown<_D_StageDetail>())
        {
            return;
        }
        var info = Uinfo.Instance.Player.Info;
        var tili = info.u_tili;
        // Example: with win_count 0 the cost is 20. With 15 points the text shows 15/20 in red,
        // and with 25 points it shows 25/20 in yellow.
        _costTili = _rebel_state.win_count == 0 ? _costTiliFirst : _costTiliSweep;
        if (tili >= _costTili)
        {
            _tiliText.text = Lang.Get("消耗行动力：<Color=#FFCC00>{0}</Color>/{1}", tili, _costTili);
        }
        else
        {
            _tiliText.text = Lang.Get("消耗行动力：<Color=#ff0000>{0}</Color>/{1}", tili, _costTili);
        }
    }
    private void DisplayBattle(P_Battle breport, string prize)
    {
        WorldTrigger.Inst.SkipWorldEnter();
        // All dialogs are hidden while the battle plays. The playback callback shows them again,
        // then grants any ships from the first rob_info entry.
        DialogManager.SetAllDialogsVisible(false);
        _Battle.Instance.Show(breport, () =>
        {
            DialogManager.SetAllDialogsVisible(true);
            if (breport.rob_info != null && breport.rob_info.Count > 0 &&
                breport.rob_info[0].get_ships != null)
            {
                for (int i = 0; i < breport.rob_info[0].get_ships.Length; i++)
                {
                    P_ShipInfo info = breport.rob_info[0].get_ships[i];
                    Uinfo.Instance.Temp.PushShipInfo(info);
                    // Each captured ship is pushed into the temporary ship info and also added as
                    // one item by its ship_id.
                    Uinfo.Instance.AddItem(info.ship_id, 1, false);
                }
            }
        }, false);
    }
}
public class StageDetailItem : ListItem
{
    private Image _icon;
    private Image _iconQua;
    private Text _text;
    private Text _countText;
    public override void OnCreate()
    {
        _icon = UguiExtension.Find<Image>(transform, "Image", true);
        _iconQua = UguiExtension.Find<Image>(transform, "Qua", true);
        _text = UguiExtension.Find<Text>(transform, "Text", true);
        _countText = UguiExtension.Find<Text>(transform, "TextCount", true);
    }
    public void Refresh(P_Item item, bool isSweep)
    {
        // The -1 passed here, like the -1 in ShowTip below, is passed through as given.
        var showItem = ItemForShow.Create(item.id, item.count, -1);
        _icon.sprite = showItem.GetIcon();
        _iconQua.color = _ColorConfig.GetQuaColorHSV(showItem.GetQua());
        _text.text = showItem.GetName();
        if (isSweep)
        {
            // Sweep counts are divided by 100 as a float, so a count of 250 shows as x2.5.
            // First-clear counts use NumFormat instead.
            _countText.text = "x" + (showItem.GetCount() / 100f);
        }
        else
        {
            _countText.text = "x" + GLobal.NumFormat(showItem.GetCount());
        }
        // Clicking the entry shows the tip for this item id and count, anchored to the entry.
        UguiExtension.SetListener(transform.GetComponent<Button>().onClick, () =>
        {
            ItemHelper.ShowTip(item.id, item.count, transform, -1, true);
        });
    }
}
