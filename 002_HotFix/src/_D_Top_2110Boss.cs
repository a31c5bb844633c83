/*
 * A non-fullscreen dialog that describes one activity boss on the world map. It shows the boss's
 * name and level, its coordinates, the shortest sailing time, the remaining hp, the action-point
 * balance and the boss skills, with a 3D ship model displayed while the dialog is open. OnShow
 * stores the planet and room info that the challenge, seek-help and sailing-time code read later.
 * Challenging requires owning at least the per-attack cost of item 70089; otherwise the
 * get-action-point dialog opens instead. OnClose releases the ship display.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class _D_Top_2110Boss : Dialog 
{
    public override bool IsFullScreen()
	{
		return false;
	}

	public override bool NeedBlurBackground()
	{
		return false;
	}

    private JDText _textBossName; // 显示的boss的名称和等级
    private JDText _textPos; // boss的位置  
    private JDText _textSailingTime; // 航行时间
	
    
    
    private JDText _textLeftHp; // 剩余血量
    private Slider _sliderLeftHp; // 剩余血量
    
    private Button _btnAddActActionPoint; // 打开增加行动点的窗口
    private JDText _textActActionPoint; // 活动行动点
    
    private Button _btnChallenge; // 挑战boss
    private JDText _textAttackCost;// 挑战boss的消耗
    
    private Button _btnSeekHelp; // 求助舰队
    
    /// <summary>
    /// The prefab that ShowShip loads for the 3D display.
    /// </summary>
    private const string DisplayModelPath = "Ships/PFB_ship_new_boss_014";
	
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
        
        _btnSeekHelp = transform.Find<Button>("Main/BtnSeekHelp");

        _listBossSkills = new List<_CaptainSkillItem2>();
        var parent = transform.Find("Main/SkillRoot");
        // One skill widget is built for each child of SkillRoot. RefreshSkills hides widgets
        // beyond the skill list, so the child count caps how many skills can be shown.
        for (int i = 0, count = parent.childCount; i < count; i++)
        {
            _listBossSkills.Add(new _CaptainSkillItem2(parent.GetChild(i), (sid, qua) =>
            {
                DialogManager.Show<_D_Top_CaptainSkillTip>().ShowBossSkill(sid, qua);
            }));
        }
    }

    /// <summary>
    /// Used both by the challenge check and by the cost text, which keeps the two in agreement.
    /// </summary>
    private readonly int _costTiliPerTime = 2; // 每次打boss的行动力的消耗
    protected override void OnCreate()
    {
        // This listener can fire while the dialog is hidden, which is why RefreshTili returns
        // early unless the dialog is showing.
        EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshTili);
        _btnAddActActionPoint.onClick.AddListener(() =>
        {
            
            DialogManager.Show<_D_Top_Act2110GetTili>().OnShow();
        });
        _btnChallenge.onClick.AddListener(() =>
        {
            if (ActInfo_2110.Instance == null)
                return;
            var cost = _costTiliPerTime;
            
            // With a cost of 2, owning 1 shows the shortage message and opens the get-action-point
            // dialog instead of the fleet dialog.
            if (Singleton<BagInfo>.Instance.GetItemCount(70089) < cost)
            {
                MessageManager.Show(Lang.Get("拥有{0}数量不足{1}", Cfg.Item.GetItemName(70089), cost));
                DialogManager.Show<_D_Top_Act2110GetTili>().OnShow();
                return;
            }

            // The fleet dialog receives the planet info stored by OnShow, and this dialog then
            // closes itself.
            DialogManager.Show<_D_FleetAction_base>().OnShow2110Boss(_planetInfo);
            Close();
        });
        
        _btnSeekHelp.onClick.AddListener(()=>
        {
            var actInfo = ActInfo_2110.Instance;
            if (actInfo == null)
                return;
            // Shares the room id from the last OnShow. The confirmation message appears only when
            // the callback runs.
            actInfo.ShareBoss(_bossInfo.room_id, () =>
            {
                MessageManager.Show(Lang.Get("求援信息已发送"));
            });
        });
    }

    private P_2110Room _bossInfo;
    private P_WorldUnitInfo _planetInfo;
    public void OnShow(P_WorldUnitInfo planetInfo, P_2110Room roomInfo)
    {
        // Without an activity instance, the dialog closes at once and stores nothing.
        if (ActInfo_2110.Instance == null)
        {
            Close();
            return;
        }
        _bossInfo = roomInfo;
        _planetInfo = planetInfo;
        
        RefreshTili();
        _textPos.text = string.Format(Lang.Get("坐标:{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        SetReachTime();

        var cfg = Cfg.Activity2110.GetBossDataById(roomInfo.boss_id);
        _textBossName.text = Lang.Get("Lv.{0} {1}", cfg.lv, Cfg.WorldMonst.GetMonstName(int.Parse(cfg.w_monst)));
        _textLeftHp.text = Lang.Get("BOSS剩余兵力:<Color=#{2}>{0}</Color>/{1}", GLobal.NumFormat(_bossInfo.hp), GLobal.NumFormat(_bossInfo.hp_max), "ffff66");
        // hp 300 of 1200 gives 0.25. The float cast prevents integer division, which would yield 0
        // for any partly damaged boss.
        _sliderLeftHp.normalizedValue = (float)_bossInfo.hp / _bossInfo.hp_max;
        _textAttackCost.text = Lang.Get("本次挑战消耗{0}活动行动力", _costTiliPerTime);
        // Seek help is offered only to the player whose uid created the room.
        _btnSeekHelp.gameObject.SetActive(_bossInfo.create_uid == User.Uid);
        
        // A fixed single skill (sid 10000, level 1) is shown, not one read from the room info.
        RefreshSkills(new List<P_MonstSkill>(){new P_MonstSkill(){sid = 10000, lv = 1}});
        ShowShip();
    }

    private void RefreshTili()
    {
        if (!IsShowing)
            return;
        // Shows the owned count of item 70089 over the configured maximum.
        _textActActionPoint.text =
            string.Format("<color=#{2}>{0}</color>/{1}",
                Singleton<BagInfo>.Instance.GetItemCount(70089),Cfg.Activity2110.MAX_ACT_TILI, 
                "52d86b");
    }

    private List<_CaptainSkillItem2> _listBossSkills;
    private void RefreshSkills(List<P_MonstSkill> skills)
    {
        // Widget i shows skills[i] when that entry exists and is hidden otherwise. For example,
        // with 3 widgets and 1 skill, widgets 1 and 2 are hidden.
        for (int i = 0, count = _listBossSkills.Count; i < count; i++)
        {
            var skillItem = _listBossSkills[i];
            if (skills.Count > i)
            {
                var skill = skills[i];
                skillItem.gameObject.SetActive(true);
                skillItem.RefresBossMode(skill.sid, skill.lv);
            }
            else
            {
                skillItem.gameObject.SetActive(false);
            }
        }
    }
    
    private void ShowShip()
    {
        var shipModel = JDResources.Load<GameObject>(DisplayModelPath);
        var go = _ShipDisplayControl.Instance.ShowShip(shipModel);
        // Scale and rotation are applied to the transform returned by the display control.
        go.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        go.localEulerAngles = new Vector3(0, 210, 0);
    }

    protected override void OnClose()
    {
        _ShipDisplayControl.Instance.CloseShipShow();
    }

    private void SetReachTime()
    {
        // 0 means no time found yet. If no base qualifies, the text shows the formatted 0.
        int minTime = 0;
        for (int index = 0; index < GameRules.AllBaseType.Count; index++)
        {
            BaseType baseType = GameRules.AllBaseType[index];
            // Bases other than the main base are skipped unless their moon exists.
            if (baseType != BaseType.Main && !Singleton<MoonsInSpace>.Instance.CheckMoonExists(baseType))
                continue;
            
            //出发坐标所在区域，是否在玩家活动区域   
            int inPlanetAreaIndex = WorldPositionCul.GetAreaIndex(_planetInfo.planet_id);
            bool isPlayerArea = WorldPosition.GetPlayerAreaIndex() == inPlanetAreaIndex;
            // The main base departs from the castle id, and other bases depart from their moon's
            // id in MoonList.
            int fromStartID = (baseType == BaseType.Main) ? Singleton<PlayerInfo>.Instance.Info.castle_id : Singleton<MoonsInSpace>.Instance.MoonList[baseType];
            int moveAreaIndex = WorldPositionCul.GetAreaIndex(fromStartID);
            // Only bases that pass the cross-area check are timed, and the smallest time is kept.
            // For example, times of 120 and 90 leave 90.
            if (WorldUtils.Inst.CheckFleetCrossArea(baseType, FLEET_ACTION_TYPE.GEMINI_BOSS, _planetInfo.planet_id, isPlayerArea, moveAreaIndex == inPlanetAreaIndex, fromStartID))
            {
                int tmpTime = WorldUtils.GetReachTime(fromStartID, _planetInfo.planet_id, _planetInfo.GetPlanetType());
                if (minTime == 0 || tmpTime < minTime)
                    minTime = tmpTime;
            }
        }
        _textSailingTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("航行时间"), WorldUtils.CountTime(minTime));
    }
}
