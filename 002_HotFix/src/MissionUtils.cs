/*
 * Turns mission config strings into chains of guide steps, keeps those chains alive and ticks
 * them, and opens dialogs by numeric tag. CreateFlowsByString parses a comma-separated list of
 * 'type|params' tokens into a GuideFlowChain whose children are GuideFlow steps. Mission events
 * (create shown, clicked, finished) build or kill the single create chain and the single click
 * chain, while DoCustomFlow queues any number of chains that remove themselves when done. Update
 * has to be called repeatedly: it drives the login chain first and, while that chain is still
 * running, skips every other chain on that call. The dialog helpers map tag numbers to dialog
 * classes or show calls, and Clear drops the mission chains.
 */
using System.Collections.Generic;

public static class MissionUtils
{
    /// <summary>
    /// Chains started by DoCustomFlow. Any number may run at once, and Update removes each one as
    /// soon as it reports Success or Failure.
    /// </summary>
    private static List<GuideFlowChain> _customFlowChains = new List<GuideFlowChain>();

    /// <summary>
    /// Holds at most one chain, for the last clicked mission. It is replaced on each OnClickMission
    /// and killed when the mission with the same Mid finishes.
    /// </summary>
    private static GuideFlowChain _clickFlowChain = null;

    /// <summary>
    /// Holds at most one chain, built from a mission's show_create config. It is replaced only when
    /// a new mission has such config, and killed when its own mission finishes.
    /// </summary>
    private static GuideFlowChain _createFlowChain = null;

    // 登录航线的节点
    private static SequenceNode _loginFlowChain = null;
    
    /// <summary>
    /// Counts calls to CreateFlowChainForLogin. The login chain is built only on every second call,
    /// after which the count goes back to 0.
    /// </summary>
    private static int _loadingFinishTimes = 0;
    
    /// <summary>
    /// Kills whichever of the click and create chains carries Mid equal to mid. It then starts the
    /// mission's flow_finish string, if there is one, as a custom chain, so the finish steps run
    /// apart from the chains just killed.
    /// </summary>
    public static void OnMissionFinished(int mid)
    {
        if (_clickFlowChain != null && _clickFlowChain.Mid == mid)
        {
            _clickFlowChain.Kill();
            _clickFlowChain = null;
        }
        
        if (_createFlowChain != null && _createFlowChain.Mid == mid)
        {
            _createFlowChain.Kill();
            _createFlowChain = null;
        }
        
        string finshFlow = Cfg.Mission.GetData(mid).flow_finish;
        if (!string.IsNullOrEmpty(finshFlow))
        {
            DoCustomFlow(finshFlow);
        }
    }

    //id|param
    public static GuideFlowChain CreateFlowsByString(string str, int tid = -1, System.Action finishCall = null)
    {
        // The chain carries tid as its Mid so OnMissionFinished can match it, and finishCall is
        // attached before any child exists. Example: '2|5,18|24' splits into '2|5' and '18|24'.
        // That gives a G_Conversation and then a G_HighLightMainMenuButton, each handed its whole
        // token, added as children in that order.
        GuideFlowChain chain = new GuideFlowChain(tid);
        chain.SetOnComplete(finishCall);

        string[] flows = str.Split(new char[] { ',' });
        // An empty str splits into a single empty token. The method then returns a chain with no
        // children instead of reaching the integer parse below.
        if (flows[0] == "")
        {
            return chain;
        }

        for (int i = 0; i < flows.Length; i++)
        {
            // Only the part before the first '|' selects the step type. Each token must begin with
            // an integer, since Convert.ToInt32 throws FormatException on an empty or non-numeric
            // part. For example, '2|5,' yields an empty final token and throws.
            int type = System.Convert.ToInt32(flows[i].Split(new char[] { '|' })[0]);

            GuideFlow guideFlow = null;
            
            // Type numbers with no case here, such as 6, 34 or 60, leave guideFlow null, and that
            // token is skipped without error.
            switch (type)
            {
                case 1:
                    guideFlow = new G_MoveToBuilding(tid, flows[i]);
                    break;

                case 2:
                    guideFlow = new G_Conversation(tid, flows[i]);
                    break;

                case 4:
                    guideFlow = new G_WaitOpenBuilding(tid, flows[i]);
                    break;

                case 3:
                    guideFlow = new G_TechResearch(tid, flows[i]);
                    break;

                case 5:
                    guideFlow = new G_GoToRebel(tid, flows[i]);
                    break;

                case 7:
                    guideFlow = new G_ShipSetAtk(tid, flows[i]);
                    break;

                case 10:
                    guideFlow = new G_ChargeSoldiers(tid, flows[i]);
                    break;
                
                case 12:
                    guideFlow = new G_BuildingTeam(tid, flows[i]);
                    break;

                case 14:
                    guideFlow = new G_EnterScene(tid, flows[i]);
                    break;

                case 15:
                    guideFlow = new G_RescueShip(tid, flows[i]);
                    break;

                case 16:
                    guideFlow = new G_SoldierEmploy(tid, flows[i]);
                    break;

                case 17:
                    guideFlow = new G_WaitOpenDialog(tid, flows[i]);
                    break;
                
                case 18:
                    guideFlow = new G_HighLightMainMenuButton(tid, flows[i]);
                    break;

                case 19:
                    guideFlow = new G_HighLightPlayerIcon(tid, flows[i]);
                    break;
                
                //打开对应的tab界面
                case 20:
                    guideFlow = new G_WaitOpenTabDialog(tid, flows[i]);
                    break;
                
                case 21:
                    guideFlow = new G_FakeBattle(tid, flows[i]);
                    break;

                case 22:
                    guideFlow = new G_DoOpenDialog(tid, flows[i]);
                    break;

                case 23:
                    guideFlow = new G_DoOpenTabDialog(tid, flows[i]);
                    break;
                
                case 24:
                    guideFlow = new G_BlockUnlock(tid, flows[i]);
                    break;
                
                case 25:
                    guideFlow = new G_WearEquip(tid, flows[i]);
                    break;
                case 26:
                    guideFlow = new G_SoldierEmploySpeedUp(tid, flows[i]);
                    break;
                
                case 27:
                    guideFlow = new G_DoCloseAllDialog(tid, flows[i]);
                    break;
                case 28:
                    guideFlow = new G_SetPirateSearchLv(tid, flows[i]);
                    break;
                case 29:
                    guideFlow = new G_UpgradeBuilding(tid, flows[i]);
                    break;
                case 30:
                    guideFlow = new G_ReadMail(tid, flows[i]);
                    break;
                case 31:
                    guideFlow = new G_CloseDialogManually(tid, flows[i]);
                    break;
                case 32:
                    guideFlow = new G_UpgradeSameBuilding(tid, flows[i]);
                    break;
                case 33:
                    guideFlow = new G_BranchMission(tid, flows[i]);
                    break;
                case 35:
                    guideFlow = new G_CollectResource(tid, flows[i]);
                    break;
                case 37:
                    guideFlow = new G_BuidlingSpeedUp(tid, flows[i]);
                    break;
                case 38:
                    guideFlow = new G_SweepRebel(tid, flows[i]);
                    break;
                case 39:
                    guideFlow = new G_ModifyShip(tid, flows[i]);
                    break;
                case 40:
                    guideFlow = new G_UnlockTaskBar(tid, flows[i]);
                    break;
                //  强化飞船
                case 41:
                    guideFlow = new G_UpgradeShipLevel(tid, flows[i]);
                    break;
                //  再次进入主城
                case 43:
                    guideFlow = new G_EnterScene2(tid, flows[i]);
                    break;
                //  打开活动界面
                case 44:
                    guideFlow = new G_OpenActivity(tid, flows[i]);
                    break;
                // 开启与提醒任务界面
                case 45:
                    guideFlow = new G_RemindTask(tid, flows[i]);
                    break;
                // 可出征当前所有船只
                case 46:
                    guideFlow = new G_AnyShipSetAtk(tid, flows[i]);
                    break;
                // 航线提示做某种高度
                case 47:
                    guideFlow = new G_ClickTaskBar(tid, flows[i]);
                    break;
                // 航线提示设置船长
                case 48:
                    guideFlow = new G_SetupCaptain(tid,flows[i]);
                    break;
                // 制造装备
                case 49:
                    guideFlow = new G_MakeEquip(tid,flows[i]);
                    break;
                    // 请注意！！如果新添加入口，请注意原有type的含义，不得新增type！！
                case 51:
                    guideFlow = new G_HireRobot(tid,flows[i]);
                    break;
                // 招募船只
                case 50:
                    guideFlow = new G_DrawShip(tid,flows[i]);
                    break;
                // 请注意！！如果新添加入口，请注意原有type的含义，不得新增type！！
                case 52:
                    guideFlow = new G_Harvest(tid,flows[i]);
                    break;
                // 请注意！！如果新添加入口，请注意原有type的含义，不得新增type！！
                case 53:
                    guideFlow = new G_TechSpeedUp(tid,flows[i]);
                    break;
                case 54:
                    guideFlow = new G_OpenBuilding(tid, flows[i]);
                    break;
                case 55:
                    guideFlow = new G_TranCaptain(tid, flows[i]);
                    break;
                case 56:
                    guideFlow = new G_OpenBuildingUpgrade(tid, flows[i]);
                    break;
                case 57:
                    guideFlow = new G_OpenBranchLineTask(tid, flows[i]);
                    break;
                case 58:
                    guideFlow = new G_ClickBtns(tid, flows[i]);
                    break;
                //开启前台阶段性活动
                case 62:
                    guideFlow = new G_AheadStateMission(tid, flows[i]);
                    break;
                // 完成阶段性任务
                case 63:
                    guideFlow = new G_FinishStateMission(tid, flows[i]);
                    break;
                // 领取阶段性任务奖励
                case 64:
                    guideFlow = new G_GetStateMissionProcessReward(tid, flows[i]);
                    break;

            }

            // Children are added in token order; skipped tokens leave no gap.
            if (guideFlow != null)
            {
                chain.AddChild(guideFlow);
            }
        }

        return chain;
    }

    /// <summary>
    /// Rebuilds the create chain only when mission tid has show_create text. If it has none, a
    /// create chain from an earlier mission keeps running untouched.
    /// </summary>
    public static void OnMissionCreateShow(int tid)
    {
        cfg_mission cfg = Cfg.Mission.GetData(tid);
        if (!string.IsNullOrEmpty(cfg.show_create))
        {
            // Killing the old chain before building the new one keeps at most one create chain
            // alive.
            if (_createFlowChain != null)
            {
                _createFlowChain.Kill();
                _createFlowChain = null;
            }
            _createFlowChain = CreateFlowsByString(cfg.show_create, tid);
        }
    }

    /// <summary>
    /// 点击任务 显示效果
    /// </summary>
    /// <param name="tid"></param>
    public static void OnClickMission(int tid)
    {
        // The previous click chain is killed on every click, even when the new mission has no
        // click config. Clicking such a mission therefore just stops the old guide.
        if (_clickFlowChain != null)
        {
            _clickFlowChain.Kill();
            _clickFlowChain = null;
        }
        cfg_mission cfg = Cfg.Mission.GetData(tid);
        if (!string.IsNullOrEmpty(cfg.click))
        {
            _clickFlowChain = CreateFlowsByString(cfg.click, tid);
        }
    }

    /// <summary>
    /// 做自定义流程
    /// </summary>
    /// <param name="str"></param>
    /// <param name="onFinish"></param>
    public static void DoCustomFlow(string str, System.Action onFinish = null)
    {
        // Custom chains get tid -1 and sit outside the click and create slots, so
        // OnMissionFinished never kills them. Each one ends only when Update sees it return
        // Success or Failure.
        GuideFlowChain customChain = CreateFlowsByString(str, -1, onFinish);
        //自动杀死
        customChain.SetAutoKill(true);
        _customFlowChains.Add(customChain);
    }
    
    /// <summary>
    ///  创建登录航线的节点
    /// </summary>
    public static void CreateFlowChainForLogin()
    {
        // Two calls are needed before anything is built. The first call raises the count to 1 and
        // returns. The second reaches 2, resets the count to 0 and builds the chain, so a third
        // call would again only count.
        _loadingFinishTimes++;
        if (_loadingFinishTimes < 2)
        {
            return;
        }
        _loadingFinishTimes = 0;
        
        // Assigning a new node replaces any login chain still in progress. Update starts invoking
        // this one on its next call.
        _loginFlowChain = new SequenceNode();
        _loginFlowChain.SetAutoKill(true);
        
        BehaviorNode giftLoginChain = GiftManager.Instance.DoLoginFlowChain();
        BehaviorNode loginActivityChain = ActivityManager.Instance.DoLoginFlowChain();
        BehaviorNode rebuildLoginChain = BaseRebuildInfo.Instance.DoLoginFlowChain();
        
        // Each manager's result is null-checked, so only non-null parts are added, in the order
        // gift, activity, rebuild.
        if (giftLoginChain != null)
        {
            _loginFlowChain.AddChild(giftLoginChain);
        }

        if (loginActivityChain != null)
        {
            _loginFlowChain.AddChild(loginActivityChain);
        }

        if (rebuildLoginChain != null)
        {
            _loginFlowChain.AddChild(rebuildLoginChain);
        }
    }
    

    /// <summary>
    /// Drives every chain once per call, and the login chain has priority. While its Invoke returns
    /// Running the method returns early, so the click, create and custom chains are not invoked on
    /// that call. Once the login chain ends with Success or Failure it is dropped and the others
    /// run again.
    /// </summary>
    public static void Update()
    {
        if (_loginFlowChain != null)
        {
            InvokeResult result = _loginFlowChain.Invoke();
            switch (result)
            {
                case InvokeResult.Failure:
                case InvokeResult.Success:
                    _loginFlowChain = null;
                    break;
                case InvokeResult.Running:
                    return;
            }
        }
        // The click and create chains are invoked on every call, whatever the result. They stay in
        // their slots until OnClickMission, OnMissionCreateShow, OnMissionFinished or Clear
        // replaces or drops them.
        if (_clickFlowChain != null)
        {
            InvokeResult result = _clickFlowChain.Invoke();
            switch (result)
            {
                case InvokeResult.Success:
                    break;
                case InvokeResult.Running:
                    break;
                case InvokeResult.Failure:
                    break;
            }
        }

        if (_createFlowChain != null)
        {
            InvokeResult result = _createFlowChain.Invoke();
            switch (result)
            {
                case InvokeResult.Success:
                    break;
                case InvokeResult.Running:
                    break;
                case InvokeResult.Failure:
                    break;
            }
        }

        if (_customFlowChains.Count > 0)
        {
            // Walking from the end lets RemoveAt(i) drop a finished chain without shifting entries
            // not yet visited. Example: with three chains where index 1 finishes, index 0 is still
            // visited next. Chains returning Running stay in the list.
            for (int i = _customFlowChains.Count - 1; i >= 0; i--)
            {
                InvokeResult result = _customFlowChains[i].Invoke();
                switch (result)
                {
                    case InvokeResult.Success:
                    case InvokeResult.Failure:
                        _customFlowChains.RemoveAt(i);
                        break;
                }
            }
        }
    }


    /// <summary>
    /// Maps a dialog tag to its dialog class; tags without a case, for example 2, 21 or 1001, throw
    /// instead of returning null. The set of tags differs from DoOpenDialogByTag, which has no case
    /// for 9, 13, 14, 15, 18 or 22 but does handle 1001.
    /// </summary>
    public static System.Type GetDialogTypeByTag(int dialogTag)
    {
        switch (dialogTag)
        {
            case 1:
                return typeof(_D_Fleet);

            case 3:
                return typeof(_D_Stages);

            case 4:
                return typeof(_D_Airship);

            case 5:
                return typeof(_D_Email);

            case 6: // 任务
                return typeof(_D_Mission);

            case 7: // 礼品
                return typeof(_D_Gift);

            case 8: // 国家
                return typeof(_D_Country);

            case 9: // 世界合集
                return typeof(_D_World_Collection);

            case 10: // 商城
                return typeof(_D_Mall);

            case 11: // 飞船工厂
                return typeof(_D_ShipFactory);

            case 12: // 船长酒馆
                return typeof(_D_CaptainHome);

            case 13: // 基地商店
                return typeof(_D_SpaceSales);

            case 14: // 飞船橱窗
                return typeof(_D_ShipDisplay);

            case 15: // 获得船长
                return typeof(_D_CaptainGet);

            case 16: // 使用背包物品
                return typeof(_D_BagUseItem);

            case 17: // 突破装备材料详情
                return typeof(_D_CaptEquipMat);

            case 18: // 加速弹窗
                return typeof(_D_SelectSpeedUp);

            case 19: // 充值
                return typeof(_D_Recharge);

            case 20: // 船长界面
                return typeof(_D_Top_SelectCaptainShip);

            case 22: // 礼品新界面
                return typeof(_D_BoxReward);

            case 23:
                return typeof(_D_FissionStation);

            case 29:
			  return typeof(_D_Bag);

            case 30:
                return typeof(_D_Workshop);

            case 31:
                return typeof(_D_Top_WorldCompass);
        }
        throw new System.Exception(string.Format("can't find dialog type which dialogTag = {0}",dialogTag));
    }

    /// <summary>
    /// 根据气泡内容打开窗口
    /// </summary>
    /// <param name="dialogTag"></param>
    /// <param name="diaParam"></param>
    public static void DoOpenDialogByTag(int dialogTag, string diaParam)
    {
        // Tags without a case show nothing. Cases that use Convert.ToInt32 throw on empty or
        // non-numeric diaParam, while a null string converts to 0. Tags 17, 20, 29, 30 and 31
        // convert it with no empty check.
        switch (dialogTag)
        {
            case 1:
                // -1 is passed when no parameter is given. Stages does the same below,
                // FissionStation uses 0 instead, and Mall pairs its value with a fixed 0.
                if (!string.IsNullOrEmpty(diaParam))
                {
                    DialogManager.Show<_D_Fleet>().OnShow(System.Convert.ToInt32(diaParam));
                }
                else
                {
                    DialogManager.Show<_D_Fleet>().OnShow(-1);
                }
                break;

            case 3: // 星图
                if (string.IsNullOrEmpty(diaParam))
                {
                    DialogManager.Show<_D_Stages>().OnShow(-1);
                }
                else
                {
                    DialogManager.Show<_D_Stages>().OnShow(System.Convert.ToInt32(diaParam));
                }
                break;

            case 5:
                DialogManager.Show<_D_Email>().OnShow();
                break;

            case 4:
                int shipid;
                // TryParse keeps a bad ship id from throwing. If the id does not parse, or the
                // shipyard has no such ship, no dialog opens at all.
                if (!string.IsNullOrEmpty(diaParam) && int.TryParse(diaParam, out shipid))
                {
                    P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(shipid);
                    if (info != null)
                        DialogManager.Show<_D_Airship>().OnShow(info, 1);
                }
                break;

            case 6:
                DialogManager.Show<_D_Mission>().OnShow(-1);
                break;

            case 7:
                if (!string.IsNullOrEmpty(diaParam))
                {
                    int gift_type;
                    // A numeric param opens the gift of that GiftType only if such a gift exists,
                    // otherwise nothing is shown. A non-numeric or empty param falls back to the
                    // default gift view.
                    if (int.TryParse(diaParam, out gift_type))
                    {
                        P_Gift _g = GiftManager.Instance.GetGiftByType((GiftType)gift_type);
                        if (_g != null)
                        {
                            DialogManager.Show<_D_Gift>().OnShowById(_g.gift_id);
                        }
                    }
                    else
                    {
                        DialogManager.Show<_D_Gift>().OnShow();
                    }
                }
                else
                {
                    DialogManager.Show<_D_Gift>().OnShow();
                }
                break;

            case 8:
                DialogManager.Show<_D_Country>().OnShow();
                break;

            case 10: // 商城
                if (string.IsNullOrEmpty(diaParam))
                {
                    DialogManager.Show<_D_Mall>().OnShow(-1, 0);
                }
                else
                {
                    DialogManager.Show<_D_Mall>().OnShow(System.Convert.ToInt32(diaParam), 0);
                }
                break;

            case 11: // 飞船工厂
                DialogManager.Show<_D_ShipFactory>().OnShow();
                break;

            case 12:
                DialogManager.Show<_D_CaptainHome>().OnShow();
                break;

            case 16: // 使用背包物品 通过指引用数关系判断需要取哪个id   金币#道具|加速#为了招募而加速1万金币#加速1
                // Tries each '#'-separated item id in order and opens the use dialog for the first
                // one the bag holds. Example: '101#102' with no 101 and three 102 opens item 102.
                // If neither is held, the alert names 102, the last id tried.
                string[] ids = diaParam.Split('#');
                bool enough = false;
                int lastid = 0;
                for (int i = 0; i < ids.Length; i++)
                {
                    lastid = System.Convert.ToInt32(ids[i]);
                    if (Uinfo.Instance.Bag.GetItemCount(lastid) > 0)
                    {
                        enough = true;
                        DialogManager.Show<_D_BagUseItem>().Show(lastid);
                        break;
                    }
                }

                // No shortage alert is shown when the last id read is 0.
                if (!enough && lastid != 0)
                {
                    Alert.Ok(string.Format(Lang.Get("{0}物品不足"),Cfg.Item.GetItemName(lastid)));
                }
                break;

            case 17:
                DialogManager.Show<_D_CaptEquipMat>().OnShow(System.Convert.ToInt32(diaParam));
                break;

            case 19:
                if (string.IsNullOrEmpty(diaParam))
                {
                    DialogManager.Show<_D_Recharge>().OnShow();
                }
                else
                {
                    DialogManager.Show<_D_Recharge>().OnShow(System.Convert.ToInt32(diaParam));
                }
                break;

            case 20: // 船长
                DialogManager.Show<_D_Top_SelectCaptainShip>().OnShow(System.Convert.ToInt32(diaParam));
                break;

            case 23:
                if (string.IsNullOrEmpty(diaParam))
                {
                    DialogManager.Show<_D_FissionStation>().OnShow(0);
                }
                else
                {
                    DialogManager.Show<_D_FissionStation>().OnShow(System.Convert.ToInt32(diaParam));
                }
                break;

            case 29://背包
                DialogManager.Show<_D_Bag>().OnShow(System.Convert.ToInt32(diaParam));
                break;
            case 30://titans 打开补能
                DialogManager.Show<_D_Workshop>().OnShow(System.Convert.ToInt32(diaParam));
                break;

            case 31://探索海盗活动
                DialogManager.Show<_D_Top_WorldCompass>().OnShowPirateSearch(System.Convert.ToInt32(diaParam));
                break;
            case 1001://联盟界面
                // Outside a league the player has to confirm first. The yes callback builds the
                // same chain as the in-league branch and then closes the prompt.
                if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                {
                    _AlertYesNo _a = Alert.YesNo(Lang.Get("尚未加入联盟，当前任务无法继续进行。加入联盟可继续完成任务，是否现在前往加入？"));
                    _a.SetYesButonText(Lang.Get("前往"));
                    _a.SetNoButonText(Lang.Get("暂不加入"));
                    _a.SetYesCallback(() => {
                        // '18|24' parses as a single type-18 token, which is the main-menu-button
                        // highlight step in CreateFlowsByString.
                        CreateFlowsByString("18|24");
                        _a.Close();
                    });
                }
                else
                {
                    CreateFlowsByString("18|24");
                }
                break;//联盟界面
        }
    }
    
    /// <summary>
    /// 根据气泡内容打开弹窗的特定标签
    /// </summary>
    /// <param name="dialogTag"></param>
    /// <param name="tabIndex"></param>
    /// <param name="diaParam"></param>
    public static void DoOpenTabDialogByTag(int dialogTag, int tabIndex, string diaParam)
    {
        // Only tags 1, 9 and 19 are handled, each opening its dialog on tabIndex; any other tag
        // does nothing.
        switch (dialogTag)
        {
            case 1:
                DialogManager.Show<_D_Fleet>().OnShow(tabIndex);
                break;

            case 9:
                DialogManager.Show<_D_World_Collection>().OnShow(tabIndex);
                break;

            case 19:
                DialogManager.Show<_D_Recharge>().OnShow(tabIndex);
                break;
        }
    }
#region CustomGuide

    /// <summary>
    /// Drops the click chain, the create chain and all custom chains without calling Kill on them,
    /// then clears SingletonMark. The login chain and the loading counter keep their values.
    /// </summary>
    public static void Clear()
    {
        _clickFlowChain = null;
        _createFlowChain = null;
        _customFlowChains.Clear();
        
        SingletonMark.Clear();
    }
#endregion
}
