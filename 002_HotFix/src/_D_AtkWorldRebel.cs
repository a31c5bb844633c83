/*
 * Shows the attack dialog for a world rebel boss. OnShow stores the planet and boss info, then
 * fills in coordinates, the shortest sailing time from the player's bases, remaining HP, boss
 * skills, a 3D planet model and a lifetime countdown. The stored boss info is shared with the
 * per-second OnTimePass handler and with the challenge button, which both compare end_ts against
 * server time, so OnShow must run before either reads it. OnClose destroys the model that
 * ShowRebel created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class _D_AtkWorldRebel : Dialog
{
    private JDText _textBossName;
    private JDText _textPos;
    private JDText _textSailingTime;
    private JDText _textLeftHp;
    private Slider _sliderLeftHp;
    private JDText _existTime;
    private Button _btnChallenge;
    private Text _tip;
    private List<_CaptainSkillItem2> _listBossSkills;
    private P_WorldUnitInfo _planetInfo;
    private P_RebelInfo _bossInfo;
    private Transform _root;
    private GameObject _rebelModel;
    protected override void InitRef()
    {
        this._textBossName = UguiExtension.Find<JDText>(base.transform, "Main/Inf/_txtTarget", true);
        this._textPos = UguiExtension.Find<JDText>(base.transform, "Main/Inf/_txtPosition", true);
        this._textSailingTime = UguiExtension.Find<JDText>(base.transform, "Main/Inf/_txtTime", true);
        this._textLeftHp = UguiExtension.Find<JDText>(base.transform, "Main/TextLeftHp", true);
        this._sliderLeftHp = UguiExtension.Find<Slider>(base.transform, "Main/Slider", true);
        this._existTime = UguiExtension.Find<JDText>(base.transform, "Main/Text_existTime", true);
        this._btnChallenge = UguiExtension.Find<Button>(base.transform, "Main/BtnChallenge", true);
        this._tip = UguiExtension.Find<Text>(base.transform, "Main/Text_tip", true);
        this._root = base.transform.Find("Main/Images");
        this._listBossSkills = new List<_CaptainSkillItem2>();
        // Creates one skill slot per child of SkillRoot. Clicking a slot opens the boss skill tip
        // with that skill's id and quality.
        Transform skillRoot = base.transform.Find("Main/SkillRoot");
        int i = 0;
        int childCount = skillRoot.childCount;
        while (i < childCount)
        {
            this._listBossSkills.Add(new _CaptainSkillItem2(skillRoot.GetChild(i), delegate(int sid, int qua)
            {
                DialogManager.Show<_D_Top_CaptainSkillTip>().Init(null).ShowBossSkill(sid, qua);
            }));
            i++;
        }
    }
    public override bool IsFullScreen()
    {
        return false;
    }
    public override bool NeedBlurBackground()
    {
        return false;
    }
    protected override void OnCreate()
    {
        this._btnChallenge.onClick.AddListener(delegate
        {
            // If the rebel has expired, a message is shown and the dialog stays open. Otherwise
            // the fleet dialog opens for this target and this one closes.
            if (this._bossInfo.end_ts - TimeManager.ServerTimestamp <= 0L)
            {
                MessageManager.Show(Lang.Get("叛军已消失"));
                return;
            }
            DialogManager.Show<_D_FleetAction_base>().OnShowAttackRebel(this._planetInfo, this._bossInfo);
            this.Close();
        });
        base.AddTimePassSecondEvent(new Action<long>(this.OnTimePass));
    }
    public void OnShow(P_WorldUnitInfo planetInfo, P_RebelInfo bossInfo)
    {
        // Both infos are stored first because SetReachTime, ShowRebel and OnTimePass read these
        // fields, not parameters.
        this._bossInfo = bossInfo;
        this._planetInfo = planetInfo;
        this._textPos.text = string.Format(Lang.Get("坐标:{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        this.SetReachTime();
        this._textBossName.text = planetInfo.planet_name;
        this._textLeftHp.text = Lang.Get("BOSS剩余兵力:<Color=#{2}>{0}</Color>/{1}", new object[]
        {
            GLobal.NumFormat(this._bossInfo.hp),
            GLobal.NumFormat(this._bossInfo.hp_max),
            "ffff66"
        });
        // The fill ratio is hp over hp_max, e.g. 300 of 1200 gives 0.25.
        this._sliderLeftHp.normalizedValue = (float)this._bossInfo.hp / (float)this._bossInfo.hp_max;
        List<P_MonstSkill> skills = Cfg.WorldMonst.ResolveMonstSkill(this._bossInfo.show_skills);
        this.RefreshSkills(skills);
        this.ShowRebel();
        this.OnTimePass(TimeManager.ServerTimestamp);
        PlanetType planetType = planetInfo.GetPlanetType();
        // The three resource rebel types get the single-battle tip. Every other type gets the
        // repeated-attack tip.
        if (planetType == PlanetType.RebelMetal || planetType == PlanetType.RebelCrystal || planetType == PlanetType.RebelEnergy)
        {
            this._tip.text = Lang.Get("仅一次战斗机会，击破敌兵越多获得资源越多");
            return;
        }
        this._tip.text = Lang.Get("可进行多次攻击，直至击败此叛军获得奖励");
    }
    private void RefreshSkills(List<P_MonstSkill> skills)
    {
        int i = 0;
        int count = this._listBossSkills.Count;
        while (i < count)
        {
            _CaptainSkillItem2 captainSkillItem = this._listBossSkills[i];
            // Slot i shows skills[i] when that entry exists and is hidden otherwise. For example,
            // three slots and two skills hide the third slot, and skills beyond the slot count are
            // not shown.
            if (skills.Count > i)
            {
                P_MonstSkill pMonstSkill = skills[i];
                captainSkillItem.gameObject.SetActive(true);
                captainSkillItem.RefresBossMode(pMonstSkill.sid, pMonstSkill.lv);
            }
            else
            {
                captainSkillItem.gameObject.SetActive(false);
            }
            i++;
        }
    }
    private void OnTimePass(long nowTs)
    {
        if (!this.IsShowing)
        {
            return;
        }
        // Remaining lifetime in seconds, e.g. end_ts 1000 and now 940 gives 60. Zero or less shows
        // the vanished text.
        long secondsLeft = this._bossInfo.end_ts - nowTs;
        if (secondsLeft > 0L)
        {
            this._existTime.text = Lang.Get("叛军存在时间：{0}", new object[]
            {
                GLobal.TimeFormat(secondsLeft, false, true)
            });
            return;
        }
        this._existTime.text = Lang.Get("叛军已消失");
    }
    private void ShowRebel()
    {
        // The prefab is chosen by the planet's type name. The copy is parented under Main/Images,
        // scaled by 20, tilted -45 degrees around X, and moved with its children to layer 12.
        GameObject planetPrefab = JDResources.Load<GameObject>("Planets/" + WorldObjPool.Inst.GetPlanetType_name(this._planetInfo));
        this._rebelModel = UnityEngine.Object.Instantiate<GameObject>(planetPrefab.gameObject, this._root);
        this._rebelModel.AddComponent<EffectOrderUtil>();
        this._rebelModel.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.UI;
        this._rebelModel.transform.localScale = (Vector3.one * 20f);
        this._rebelModel.transform.localRotation = Quaternion.Euler(-45f, 0f, 0f);
        EffectExtension.SetLayerToChildren(this._rebelModel, 12);
        this._rebelModel.SetActive(true);
    }
    protected override void OnClose()
    {
        // Each OnShow instantiates a new model, so the model is destroyed on close.
        UnityEngine.Object.Destroy(this._rebelModel);
    }
    private void SetReachTime()
    {
        // 0 means no reach time has been found yet, so the first qualifying base sets it and later
        // bases replace it only when shorter. If no base qualifies, the text shows CountTime(0).
        int shortestTime = 0;
        int i = 0;
        int count = GameRules.AllBaseType.Count;
        while (i < count)
        {
            BaseType baseType = GameRules.AllBaseType[i];
            // The main base is always checked; every other base type is checked only when
            // MoonsInSpace reports that moon exists.
            if (baseType == BaseType.Main || Singleton<MoonsInSpace>.Instance.CheckMoonExists(baseType))
            {
                int areaIndex = WorldPositionCul.GetAreaIndex(this._planetInfo.planet_id);
                bool isInSameArea = WorldPosition.GetPlayerAreaIndex() == areaIndex;
                int basePlanetId = (baseType == BaseType.Main) ? Singleton<PlayerInfo>.Instance.Info.castle_id : Singleton<MoonsInSpace>.Instance.MoonList[baseType];
                int baseAreaIndex = WorldPositionCul.GetAreaIndex(basePlanetId);
                // Reach time is counted only for bases that CheckFleetCrossArea accepts. The check
                // is given the target, whether the target is in the player's area, and whether the
                // base shares the target's area.
                if (WorldUtils.Inst.CheckFleetCrossArea(baseType, FLEET_ACTION_TYPE.PLANET_REBEL, this._planetInfo.planet_id, isInSameArea, baseAreaIndex == areaIndex, basePlanetId))
                {
                    int reachTime = WorldUtils.GetReachTime(basePlanetId, this._planetInfo.planet_id, this._planetInfo.GetPlanetType());
                    if (shortestTime == 0 || reachTime < shortestTime)
                    {
                        shortestTime = reachTime;
                    }
                }
            }
            i++;
        }
        this._textSailingTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("航行时间"), WorldUtils.CountTime(shortestTime));
    }
}
