/*
 * Shows one fleet combat system entry by fid: its icon, name, level, experience bar, current and
 * next-level text, up to three skill tips, and an upgrade button that spends an item. OnShow
 * reloads config and player data for the fid and redraws every part. The upgrade button calls
 * OnShow again with the same fid and callback when the upgrade call's callback runs. OnShowLvUp
 * reuses OnShow and then marks the view as a fresh level-up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_CombatItemDetail : Dialog
{
    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    private Image _icon;
    private Text _textName;
    private Text _textLv;
    private Text _textExp;
    private Slider _sliderExp;
    private Text _textDesc;
    private Text _textNextLv;

    private GameObject _objCostInfo;
    private GameObject _objLvUpTag;
    private Text _textCost;
    private Button _btnCostItem;
    private Button _btnUpGrade;
    
    private Transform _tipsRoot;
    private List<_captainSkillPartDescItem> _listDescTips;

    /// <summary>
    /// Fid, config row and player record of the shown entry. _info is null when the player has no
    /// record for this fid.
    /// </summary>
    private int _fid;
    private cfg_autonomous_fleet_intellect _data;
    private P_FleetCombatItem _info;

    private System.Action<int> _callback;

    protected override void InitRef()
    {
        _icon = transform.Find<Image>("Main/Icon/Img_icon", true);
        _textName = transform.Find<Text>("Main/Name", true);
        _textExp = transform.Find<Text>("Main/Exp", true);
        _textLv = transform.Find<Text>("Main/Lv", true);
        _sliderExp = transform.Find<Slider>("Main/Slider", true);
        _textDesc = transform.Find<Text>("Main/Desc", true);
        _textNextLv = transform.Find<Text>("Main/NextLvDesc", true);
        _textCost = transform.Find<Text>("Main/Cost/Inf/Text", true);
        _btnCostItem = transform.Find<Button>("Main/Cost/Inf/Icon", true);
        _btnUpGrade = transform.Find<Button>("Main/Cost/Button", true);
        _objCostInfo = transform.Find<GameObject>("Main/Cost", true);
        _tipsRoot = transform.Find("Main/TipList");
        _objLvUpTag = transform.Find<GameObject>("Main/NewLvTag", true);

        _listDescTips = new List<_captainSkillPartDescItem>
        {
            new _captainSkillPartDescItem(transform.Find("Main/TipList/Tips1")),
            new _captainSkillPartDescItem(transform.Find("Main/TipList/Tips2")),
            new _captainSkillPartDescItem(transform.Find("Main/TipList/Tips3"))
        };
    }

    protected override void OnCreate()
    {
        // After the upgrade callback runs, the same fid and callback are shown again, so level,
        // cost and button state are read fresh.
        _btnUpGrade.onClick.AddListener(() =>
        {
            Singleton<FleetCombatSystemInfo>.Instance.UpgradeCertainCombatIterm(_fid, () =>
            {
                OnShow(_fid, _callback);
            });
        });

        _btnCostItem.onClick.AddListener(() =>
        {
            // Shows a tip for the upgrade item at the icon's position, with a count of 1.
            DialogManager.Show<_D_ItemTip>().OnShow(ItemId.VlvinaFile, 1, _btnCostItem.transform.position);
        });
    }

    public void OnShow(int fid, System.Action<int> callback = null)
    {
        _fid = fid;
        _callback = callback;
        // The level-up tag is reset on every show; only OnShowLvUp turns it back on.
        _objLvUpTag.SetActive(false);

        _data = Cfg.CombatSystem.GetData(_fid);
        _info = Singleton<FleetCombatSystemInfo>.Instance.GetCombatInfoByFid(_fid);
        _icon.sprite = Cfg.CombatSystem.GetIcon(_data.id);
        _textName.text = Lang.Get("{0} {1}", _data.name2, _data.name1);

        // A record with lv above zero counts as unlocked. Otherwise the locked branch blanks the
        // texts and hides the cost block.
        if (_info != null && _info.lv > 0)
        {
            _textLv.text = Lang.Get("Lv.{0}", _info.lv);

            var need_Exp = Cfg.CombatSystem.GetNeedExp(_fid, _info.lv);
            // A need of zero or less is treated as max level: the text says so, and the upgrade
            // button is disabled below.
            if (need_Exp > 0)
            {
                _textExp.text = $"{_info.exp}/{need_Exp}";
            }
            else
            {
                _textExp.text = Lang.Get("已达到最大等级");
            }

            _sliderExp.value = Cfg.CombatSystem.GetExpSliderValue(_info);

            var currDesc = Cfg.CombatSystem.GetLvDesc(_fid, _info.lv);
            _textDesc.text = currDesc;
            var nextDesc = Cfg.CombatSystem.GetNextLvDesc(_fid, _info.lv);
            _textNextLv.text = nextDesc == null ? string.Empty : Lang.Get("下一级提升: {0}", nextDesc);

            var hasItem = Singleton<BagInfo>.Instance.GetItemCount((int) ItemId.VlvinaFile);
            // The held count is green when the player has at least one item and red at zero,
            // always shown over a need of 1. For example, holding 3 gives a green 3/1.
            _textCost.text = $"<color=#{(hasItem > 0 ? "00ff00" : "ff0000")}>{hasItem}</color>/{1}";
            // With zero items, the cost block stays visible only when every combat system is
            // active.
            _objCostInfo.SetActive(hasItem > 0 || Singleton<FleetCombatSystemInfo>.Instance.IsAllCombatSystemActive());

            // Upgrading needs at least one item and a level that still has experience to gain.
            _btnUpGrade.interactable = hasItem > 0 && need_Exp > 0;
        }
        else
        {
            _textLv.text = Lang.Get("Lv.{0}", 0);
            _textExp.text = Lang.Get("未解锁");
            _sliderExp.value = 0;
            _textDesc.text = string.Empty;
            _textNextLv.text = string.Empty;
            _objCostInfo.SetActive(false);
        }

        RefreshSkillTips();
    }

    /// <summary>
    /// Runs the normal show first, because OnShow hides the tag. It then shows the tag and hides
    /// the cost block, and no callback is kept.
    /// </summary>
    public void OnShowLvUp(int fid)
    {
        OnShow(fid, null);
        _objLvUpTag.SetActive(true);
        _objCostInfo.SetActive(false);
    }

    private void RefreshSkillTips()
    {
        // Locked entries get no tips. Tip i goes to holder i, holders beyond the returned count
        // are hidden, and any tips past the third are not shown.
        var tips = _info != null ? Cfg.CombatSystem.GetShowSkillTips(_info.fid, _info.lv) : new int[0];
        for (int i = 0, length = _listDescTips.Count; i < length; i++)
        {
            if (tips.Length > i)
            {
                _listDescTips[i].Show(tips[i]);
            }
            else
            {
                _listDescTips[i].Hide();
            }
        }

        // Layouts are refreshed in a second pass, after every holder has its final content and
        // visibility.
        for (int i = 0, length = _listDescTips.Count; i < length; i++)
        {
            _listDescTips[i].RefreshLayout();
        }
    }

    protected override void OnClose()
    {
        // If the upgrade dialog is shown, it is redrawn so it reflects any level change made here.
        if (DialogManager.IsDialogShown<_D_Top_UpgradeCombatSystem>())
        {
            DialogManager.GetInstanceOfDialog<_D_Top_UpgradeCombatSystem>().Reshow();
        }
    }
}
