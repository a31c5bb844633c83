/*
 * Shows the activity boss dialog for a world planet. It shows the planet's name, coordinates and
 * travel time from the activity base, a bar for how much of the boss's lifetime is left, the
 * navigation item count and a 3D boss model. OnShow fills all of this from the planet info and the
 * activity's boss data. The model it puts up is removed again in OnClose. The challenge button
 * compares the item count with the boss's challenge cost, then opens either the item-source dialog
 * or the fleet action dialog for the planet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_Top_2108Boss : Dialog
{
    #region 成员变量
    private JDText _textBossName;
    private JDText _textPos;
    private JDText _textSailingTime;
    private JDText _textLeftHp;
    private Slider _sliderLeftHp;
    private Button _btnAddActActionPoint;
    private JDText _textActActionPoint;
    private Button _btnChallenge;
    private JDText _textAttackCost;
    private List<_CaptainSkillItem2> _listBossSkills;

    private P_WorldUnitInfo _planetInfo;
    private P_2108BossInfo _bossInfo;
    #endregion
    #region 基类方法
    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textBossName = transform.Find<JDText>("Main/Inf/_txtTarget");
        _textPos = transform.Find<JDText>("Main/Inf/_txtPosition");
        _textSailingTime = transform.Find<JDText>("Main/Inf/_txtTime");

        _textLeftHp = transform.Find<JDText>("Main/TextLeftHp");
        _sliderLeftHp = transform.Find<Slider>("Main/Slider");

        _btnAddActActionPoint = transform.Find<Button>("Main/BtnAddAAP");
        _textActActionPoint = transform.Find<JDText>("Main/BtnAddAAP/Text");
        _btnChallenge = transform.Find<Button>("Main/BtnChallenge");
        _textAttackCost = transform.Find<JDText>("Main/TextCost");

        _listBossSkills = new List<_CaptainSkillItem2>();
        var rootSkills = transform.Find("Main/SkillRoot");
        int childCount = rootSkills.childCount;
        for(int i = 0 ; i < childCount; i++)
        {
            // Each child under SkillRoot becomes a skill slot. Clicking a slot opens the captain
            // skill tip in boss mode with that slot's skill id and quality.
            _listBossSkills.Add(new _CaptainSkillItem2(rootSkills.GetChild(i), delegate (int sid, int qua)
            {
                var dm = DialogManager.Show<_D_Top_CaptainSkillTip>();
                dm.ShowBossSkill(sid, qua);
            }));
        }
    }
    protected override void OnCreate()
    {
        // Refreshes the item counter whenever player items change. RefreshTili ignores these calls
        // while the dialog is hidden.
        EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshTili);
        //活动体力
        _btnAddActActionPoint.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_2108GetTili>();
        });
        _btnChallenge.onClick.AddListener(() =>
        {
            var info = ActInfo_2108.Instance;
            if (info == null)
            {
                return;
            }
            long hasItemCount = Singleton<BagInfo>.Instance.GetItemCount(ItemId.Act2108Navigation);
            int gravityCost = info.BossInfo.GetChallengeCost();
            // With too few items, a message names the item and the cost, and the item-source
            // dialog opens instead of the fleet dialog.
            if (hasItemCount < gravityCost)
            {
                MessageManager.Show(Lang.Get("拥有{0}数量不足{1}", Cfg.Item.GetItemName(ItemId.Act2108Navigation), gravityCost));
                DialogManager.Show<_D_Top_2108GetTili>();
                return;
            }
            var dm = DialogManager.Show<_D_FleetAction_base>();
            dm.OnShow2108Boss(_planetInfo);
        });
    }
    #endregion
    #region 外部方法
    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        // Without activity data the dialog closes at once, before any field is set.
        if(ActInfo_2108.Instance == null)
        {
            Close();
            return;
        }
        _planetInfo = planetInfo;
        _bossInfo = ActInfo_2108.Instance.BossInfo;
        RefreshTili();
        _textPos.text = string.Format(Lang.Get("坐标:{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        SetReachTime();

        _textBossName.text = _planetInfo.planet_name2;
        // The boss's remaining troops are hidden; the text always shows question marks.
        _textLeftHp.text = Lang.Get("BOSS剩余兵力:<Color=#{1}>{0}</Color>", "? ? ?", "ffff66");
        // Gives the fraction of the boss's lifetime still left as (end - now) / (end - create).
        // With create 1000, end 4600 and now 2800, this is 1800 / 3600 = 0.5. The float cast on
        // the numerator keeps the division from truncating to an integer.
        _sliderLeftHp.normalizedValue = (float)(_bossInfo.boss_end_ts - TimeManager.ServerTimestamp) / (_bossInfo.boss_end_ts - _bossInfo.boss_create_ts);

        _textAttackCost.text = Lang.Get("本次挑战消耗{0}个重力传感器", _bossInfo.GetChallengeCost());

        // Shows one fixed skill. Slots beyond the list's length are hidden by RefreshSkills.
        RefreshSkills(new List<P_MonstSkill> { new P_MonstSkill { sid = 10000, lv = 1 } });

        ShowShip();
    }

    private void RefreshTili()
    {
        if (!IsShowing)
        {
            return;
        }
        // Shows the current item count over MAX_ACT_TILI, with the count coloured.
        _textActActionPoint.text = string.Format("<color=#{2}>{0}</color>/{1}", Singleton<BagInfo>.Instance.GetItemCount(ItemId.Act2108Navigation), Cfg.Activity2108.MAX_ACT_TILI, "52d86b");
    }


    private void RefreshSkills(List<P_MonstSkill> skills)
    {
        for(int i = 0, iMax = _listBossSkills.Count; i < iMax; i++)
        {
            var item = _listBossSkills[i];
            if (skills.Count > i)
            {
                P_MonstSkill info = skills[i];
                item.gameObject.SetActive(true);
                item.RefresBossMode(info.sid, info.lv);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }
    private void ShowShip()
    {
        var prefab = JDResources.Load<GameObject>(DisplayModelPath);

        var shipTrans = _ShipDisplayControl.Instance.ShowShip(prefab);

        shipTrans.localScale = new Vector3(0.18f, 0.18f, 0.18f);
        shipTrans.localEulerAngles = new Vector3(0, 209, -9);

        var ani = shipTrans.Find<Animator>("ani_boss_013");
        ani.speed = 0.4f;
    }

    protected override void OnClose()
    {
        // Removes the model that ShowShip put up during OnShow.
        _ShipDisplayControl.Instance.CloseShipShow();
    }
    #endregion
    #region 其他
    private void SetReachTime()
    {
        // Travel time runs from the activity base's castle_id to this planet and uses the planet's
        // type.
        int reachTime = WorldUtils.GetReachTime(ActInfo_2108.Instance.BaseInfo.castle_id, _planetInfo.planet_id, _planetInfo.GetPlanetType());
        _textSailingTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("航行时间"), WorldUtils.CountTime(reachTime));
    }
    #endregion

    private const string DisplayModelPath = "Ships/PFB_ship_new_boss_013";
}
