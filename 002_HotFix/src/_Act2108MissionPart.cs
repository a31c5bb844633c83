/*
 * Shows the UI for activity 2108. A tab shows the win and lose result rewards, the player's
 * personal reward level and the two box-opening buttons. Reward rows fill up to six icon slots.
 * One dialog lists the players linked to a star gate planet, and another has four tip tabs and the
 * boss reward tiers. Every view reads live state from ActInfo_2108.Instance and thresholds or
 * reward strings from Cfg.Activity2108, and sends claims and box openings back through
 * ActInfo_2108 methods. For each view, OnCreate (or InitRef) must find the child objects before
 * any refresh runs.
 */
using Entitas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Tab with two areas: the win and lose result rewards with the personal score level, and the box
/// area. OnCreate builds both areas and wires the buttons, and OnShow redraws them from the current
/// activity state.
/// </summary>
class _Act2108NormalMissionTab : TabViewBase
{

    #region 奖励展示
    private _Act2108MissionItem _winMission;
    private JDText _textPersonalRewardLv;
    private _Act2108MissionItem _loseMission;

    private GameObject _objPersonalBlock;

    private Button _btnPersonalReward;
    private JDText _textCurScore;
    private JDText _textCurRewardLv;

    private JDText _textNextScore;
    private JDText _textNextRewardLv;
    private GameObject _objLvMax;

    #endregion


    #region 宝箱界面
    private Button _btnPersonalReward2;
    private Button _btnStateBoxReward;

    private Button _btnOpenStateBox;
    private JDText _textCostKey;
    private JDText _textCostKr;
    private JDText _textUnGet;
    private JDText _textGot;

    private JDText _textLeftOpenStateBoxCount;
    private JDText _textStateRewardLimit;

    private Button _btnOpenNormalBox;
    #endregion

    /// <summary>
    /// Set only at the end of OnCreate, after every child lookup. OnShow does nothing until it is
    /// true, so the refresh methods never touch unassigned fields.
    /// </summary>
    private bool _inited;

    /// <summary>
    /// The win item is bound to result 1 and the lose item to result 0. RefreshResult compares
    /// these numbers with FinalResult to decide which row can be claimed.
    /// </summary>
    public override void OnCreate()
    {
        {
            _winMission = transform.Find("WinItem").gameObject.AddBehaviour<_Act2108MissionItem>();
            _winMission.OnCreate();

            _loseMission = transform.Find("LoseItem").gameObject.AddBehaviour<_Act2108MissionItem>();
            _loseMission.OnCreate();

            // RefreshResult reads ActInfo_2108.Instance members without a null check, so this
            // guard keeps the first fill from throwing before the activity data exists.
            if (ActInfo_2108.Instance != null)
            {
                _winMission.RefreshResult(1, Cfg.Activity2108.WinRewards);
                _loseMission.RefreshResult(0, Cfg.Activity2108.LoseRewards);
            }

            _btnPersonalReward = transform.Find<Button>("Inf/Icon");
            _textPersonalRewardLv = transform.Find<JDText>("Inf/TextLv");

            _textCurRewardLv = transform.Find<JDText>("Inf/TextCur");
            _textCurScore = transform.Find<JDText>("Inf/TextCur2");

            _textNextScore = transform.Find<JDText>("Inf/TextNext");
            _textNextRewardLv = transform.Find<JDText>("Inf/TextNext2");
            _objLvMax = transform.Find<GameObject>("Inf/TextNext3");

            _objPersonalBlock = transform.Find<GameObject>("Image_Mask");
        }

        #region 宝箱区域
        {

            _btnOpenStateBox = transform.Find<Button>("Item/Btn1");

            _textCostKey = transform.Find<JDText>("Item/Btn1/TextCostKey");
            _textCostKr = transform.Find<JDText>("Item/Btn1/TextCostKr");
            _textUnGet = transform.Find<JDText>("Item/Btn1/TextUnGet");
            _textGot = transform.Find<JDText>("Item/Btn1/TextGot");

            _textLeftOpenStateBoxCount = transform.Find<JDText>("Item/TextLeftTimes");
            _textStateRewardLimit = transform.Find<JDText>("Item/TextOpenBoxLimit");

            _btnOpenNormalBox = transform.Find<Button>("Item/Btn2");

            _btnPersonalReward2 = transform.Find<Button>("Item/Icon2");
            _btnStateBoxReward = transform.Find<Button>("Item/Icon1");
        }
        #endregion
        _inited = true;

        // Checks run in order: activity data present, end step reached, KillHpPoint at least
        // MinStateBoxNeedPoint. RefreshBoxes can leave this button interactable for a player under
        // the threshold, so the point check here still matters. A held key opens the box with mode
        // 1; with no key it costs 50 of item 10 and opens with mode 2.
        _btnOpenStateBox.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2108.Instance;
            if (actInfo == null)
                return;
            if (!actInfo.IsInEndStep)   //领取时间未到 不可打开宝箱
            {
                Alert.Ok(Lang.Get("未到领取时间"));
                return;
            }

            if (actInfo.KillHpPoint < Cfg.Activity2108.MinStateBoxNeedPoint)
            {
                Alert.Ok(Lang.Get("杀敌数未达到，无法领奖"));
                return;
            }
            if (actInfo.BlackBoxInfo.blind_box_key_num > 0)
            {
                actInfo.Open2108BlackBox(1);
            }
            else
            {
                // GetValue(OpCode) decides whether to confirm first. When it returns false, the
                // box opens at once, but only if the count check passes. Otherwise a yes/no dialog
                // shows the cost, and on yes the player's prompt choice is stored under the same
                // OpCode before the same count check runs.
                const int OpCode = 78;
                var prompt = Singleton<PromptInfo>.Instance.GetValue(OpCode);
                int totalCost = 50;
                if (!prompt)
                {
                    // When the player has too few items, this branch does nothing else; no request
                    // is sent.
                    if (ItemHelper.IsCountEnough(10, totalCost))
                        actInfo.Open2108BlackBox(2);
                }
                else
                {
                    _AlertYesNoWithPrompt yesNo = _AlertWithPrompt.YesNo(Lang.Get("确定花费{0}氪晶开启{1}?", totalCost, Lang.Get("国家宝箱"), totalCost, prompt), totalCost, prompt, 0);
                    yesNo.SetYesCallbackWithPrompt(() =>
                    {
                        yesNo.Close();
                        Uinfo.Instance.Prompt.SetPrompt(OpCode, yesNo.setPrompt);
                        if (ItemHelper.IsCountEnough(10, totalCost))
                            actInfo.Open2108BlackBox(2);
                    });
                }
            }
        });

        // Unlike the state box, this box is gated by personal level rather than the raw minimum.
        // GetPersonalLvByScore returning 0 for the current MapStep and KillHpPoint means the
        // player has no tier yet.
        _btnOpenNormalBox.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2108.Instance;
            if (actInfo == null)
                return;
            if (!actInfo.IsInEndStep)
            {
                Alert.Ok(Lang.Get("未到领取时间"));
                return;
            }

            int killHp = actInfo.KillHpPoint;
            int personalLv = Cfg.Activity2108.GetPersonalLvByScore(actInfo.MapStep, killHp);
            if (personalLv == 0)
            {
                Alert.Ok(Lang.Get("杀敌数未达到，无法领奖"));
                return;
            }
            actInfo.Open2108PersonalBox();
        });
        // Previews the personal box rewards for the current score. At personal level 0 the click
        // is ignored without any message.
        _btnPersonalReward.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2108.Instance;
            if (actInfo == null)
                return;

            int killHp = actInfo.KillHpPoint;
            int personalLv = Cfg.Activity2108.GetPersonalLvByScore(actInfo.MapStep, killHp);
            if (personalLv == 0)
                return;

            DialogManager.Show<_D_ShowRewards>().PreviewBox(Cfg.Activity2108.GetPersonalRewardsByScore(actInfo.MapStep, actInfo.KillHpPoint));
        });

        // Second entry point, in the box area, to the same personal reward preview, with the same
        // level 0 guard.
        _btnPersonalReward2.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2108.Instance;
            if (actInfo == null)
                return;

            int killHp = actInfo.KillHpPoint;
            int personalLv = Cfg.Activity2108.GetPersonalLvByScore(actInfo.MapStep, killHp);
            if (personalLv == 0)
                return;

            DialogManager.Show<_D_ShowRewards>().PreviewBox(Cfg.Activity2108.GetPersonalRewardsByScore(actInfo.MapStep, actInfo.KillHpPoint));
        });

        // Shows item 70087 in detail, together with the state box rewards for the current MapStep
        // and score. It does nothing while the score is below MinStateBoxNeedPoint.
        _btnStateBoxReward.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2108.Instance;
            if (actInfo == null)
                return;
            if (actInfo.KillHpPoint < Cfg.Activity2108.MinStateBoxNeedPoint)
                return;

            const int id = 70087;
            int qua = Cfg.Item.GetItemQua(id);
            DialogManager.Show<_D_ShowRewards>().ShowByDetail(
                id,
                Cfg.Activity2108.GetStateBoxRewardsByScore(actInfo.MapStep, actInfo.KillHpPoint),
                qua);
        });
    }


    /// <summary>
    /// Refreshes in a fixed order: reward rows, personal level texts, then box buttons.
    /// RefreshRewards has no null check of its own and relies on the guard here.
    /// </summary>
    public override void OnShow()
    {
        if (ActInfo_2108.Instance == null || !_inited)
            return;
        RefreshMissionList();
        RefreshRewards();
        RefreshBoxes();
    }

    /// <summary>
    /// Re-applies the result rows so their claim, got and unclaimed markers follow the latest
    /// FinalResult, GotFinalReward and IsInEndStep.
    /// </summary>
    public void RefreshMissionList()
    {
        var info = ActInfo_2108.Instance;
        _winMission.RefreshResult(1, Cfg.Activity2108.WinRewards);
        _loseMission.RefreshResult(0, Cfg.Activity2108.LoseRewards);
    }

    /// <summary>
    /// Takes the personal level from the score and asks the config for the points needed for the
    /// next level. Example: at level 3 it asks for level 4's threshold. A positive value shows the
    /// next score and level 4; a value of 0 or less is treated as the top level and shows the max
    /// marker instead.
    /// </summary>
    private void RefreshRewards()
    {
        var actInfo = ActInfo_2108.Instance;
        int killHp = actInfo.KillHpPoint;
        int personalLv = Cfg.Activity2108.GetPersonalLvByScore(actInfo.MapStep, killHp);

        int nextNeed = Cfg.Activity2108.GetNeedPointByPersonalLv(actInfo.MapStep, personalLv + 1);

        _textCurScore.text = Lang.Get("当前争夺积分: {0}", GLobal.NumFormat(killHp));
        _textCurRewardLv.text = Lang.Get("当前奖励等级: {0}", personalLv);

        _textPersonalRewardLv.text = Lang.Get("我的个人奖励: Lv.{0}", personalLv);

        if (nextNeed > 0)
        {
            _textNextScore.gameObject.SetActive(true);
            _textNextRewardLv.gameObject.SetActive(true);
            _objLvMax.SetActive(false);
            _textNextScore.text = Lang.Get("下一档争夺积分: {0}", GLobal.NumFormat(nextNeed));
            _textNextRewardLv.text = Lang.Get("下一档奖励等级: {0}", personalLv + 1);
        }
        else
        {
            _textNextScore.gameObject.SetActive(false);
            _textNextRewardLv.gameObject.SetActive(false);
            _objLvMax.SetActive(true);
        }



        // The personal reward block is covered by a mask while ActStep is below 4.
        _objPersonalBlock.SetActive(actInfo.ActStep < 4);
    }

    /// <summary>
    /// Every flag and label is reset first. The method runs on each show, so states from an earlier
    /// refresh would otherwise remain. Then exactly one of three outcomes applies to the state box:
    /// no box info, no openings left, or openable with a key or with paid currency.
    /// </summary>
    private void RefreshBoxes()
    {
        var actInfo = ActInfo_2108.Instance;
        if (actInfo == null)
            return;

        _btnOpenStateBox.interactable = true;
        _btnOpenNormalBox.interactable = true;
        _textCostKey.gameObject.SetActive(false);
        _textCostKr.gameObject.SetActive(false);
        _textUnGet.gameObject.SetActive(false);
        _textGot.gameObject.SetActive(false);
        _textLeftOpenStateBoxCount.gameObject.SetActive(false);
        _textStateRewardLimit.gameObject.SetActive(false);


        var blackBoxInfo = actInfo.BlackBoxInfo;
        int killHp = actInfo.KillHpPoint;
        int personalLv = Cfg.Activity2108.GetPersonalLvByScore(actInfo.MapStep, killHp);
        // Without box info both buttons are disabled and the state box shows the btn_332 sprite.
        // The early return skips every label.
        if (blackBoxInfo == null)
        {
            _btnOpenStateBox.image.sprite = JDResources.Load<Sprite>("Button/btn_332");
            _btnOpenStateBox.interactable = false;
            _btnOpenNormalBox.interactable = false;
            return;
        }

        // Below the first personal level, the minimum-points hint replaces the remaining-count
        // text. The normal box is then disabled, but the state box button is not changed here.
        if (personalLv <= 0)
        {
            _textStateRewardLimit.gameObject.SetActive(true);
            _textStateRewardLimit.text = Lang.Get("争夺积分达到{0}后可开启", Cfg.Activity2108.MinStateBoxNeedPoint);
            _btnOpenNormalBox.interactable = false;
        }
        else
        {
            _textLeftOpenStateBoxCount.gameObject.SetActive(true);
            _textLeftOpenStateBoxCount.text = Lang.Get("剩余开启次数<Color=#00ff00>{0}</Color>次", blackBoxInfo.blind_box_num);
            // The normal box can be opened only while get_personal_reward is 0.
            _btnOpenNormalBox.interactable = blackBoxInfo.get_personal_reward == 0;
        }

        // When no openings remain, the state box is always disabled. The label depends on
        // BaseInfo: missing info or castle_id 0 shows the unclaimed label, and any other castle_id
        // shows the already-claimed label.
        if (blackBoxInfo.blind_box_num == 0)  //没开启次数了
        {
            _btnOpenStateBox.image.sprite = JDResources.Load<Sprite>("Button/btn_332");
            if (actInfo.BaseInfo == null || actInfo.BaseInfo.castle_id == 0)  //没参与过事件或者联盟
            {
                _btnOpenStateBox.interactable = false;
                _textUnGet.gameObject.SetActive(true);
            }
            else
            {//已经领过了
                _btnOpenStateBox.interactable = false;
                _textGot.gameObject.SetActive(true);
            }

            return;
        }
        else if (blackBoxInfo.blind_box_key_num > 0)
        {
            _btnOpenStateBox.image.sprite = JDResources.Load<Sprite>("Button/btn_331");
            _textCostKey.gameObject.SetActive(true);
            // Shows a cost of one key against the keys held; for example, 3 keys give "1/3" with
            // the 1 in green.
            _textCostKey.text = Lang.Get("<Color=#00ff00>1</Color>/{0}", blackBoxInfo.blind_box_key_num);
        }
        else
        {
            // With openings left and no key, only the currency cost label is shown; the click
            // handler charges 50.
            _btnOpenStateBox.image.sprite = JDResources.Load<Sprite>("Button/btn_331");
            _textCostKr.gameObject.SetActive(true);
        }
    }
}
/// <summary>
/// One reward row, used either for a mission (_result stays -1) or for a battle result (_result
/// holds 0 or 1). _result decides which claim call the button sends.
/// </summary>
public class _Act2108MissionItem : ListItem
{
    private JDText _txtTitle;
    private JDText _textProcess;
    private Button _btnGet;
    private GameObject _objUnGet;
    private GameObject _objGot;
    /// <summary>
    /// Fixes the size of every slot array. Changing it requires matching ItemIcon children, because
    /// OnCreate stops at the first missing one.
    /// </summary>
    private int _itemMaxCount = 6;
    private GameObject[] Reward;
    private Image[] _iconsReward;
    private Image[] _iconsQua;
    private JDText[] _textCount;
    private Button[] _showTip;
    P_2108MissionInfo _missionInfo = null;
    private int _result = -1;

    /// <summary>
    /// Looks up the slots ItemIcon0 to ItemIcon5 under the scroll content and hides each one found.
    /// If ItemIcon3 is missing, for example, the loop stops, and entries 3 to 5 of every array stay
    /// null. Each slot's tip button is the same Icon object as its reward image.
    /// </summary>
    public override void OnCreate()
    {
        _txtTitle = transform.Find<JDText>("TextName");
        _textProcess = transform.Find<JDText>("TextPro", false);
        _btnGet = transform.Find<Button>("BtnGet");
        _objUnGet = transform.Find("UnGet").gameObject;
        _objGot = transform.Find("Got").gameObject;

        Reward = new GameObject[_itemMaxCount];
        _iconsReward = new Image[_itemMaxCount];
        _iconsQua = new Image[_itemMaxCount];
        _textCount = new JDText[_itemMaxCount];
        _showTip = new Button[_itemMaxCount];
        for (int i = 0; i < Reward.Length; i++)
        {
            int index = i;
            const string s = "Scroll View/Viewport/Content/";
            var tran = transform.Find(string.Format(s + "ItemIcon{0}", index));
            if (tran == null)
                break;
            Reward[i] = tran.gameObject;

            Reward[i].SetActive(false);
            _iconsReward[i] = transform.Find<Image>(string.Format(s + "ItemIcon{0}/Icon", index));
            _iconsQua[i] = transform.Find<Image>(string.Format(s + "ItemIcon{0}/Img_qua", index));
            _textCount[i] = transform.Find<JDText>(string.Format(s + "ItemIcon{0}/TextCount", index));
            _showTip[i] = transform.Find<Button>(string.Format(s + "ItemIcon{0}/Icon", index));
        }
        // A non-negative _result claims the result reward with that number; otherwise the mission
        // reward is claimed by the tid of the last mission passed to Refresh.
        _btnGet.onClick.SetListener(() =>
        {
            if (ActInfo_2108.Instance == null)
                return;

            if (_result >= 0)
            {
                ActInfo_2108.Instance.GetResultReward(_result);
            }
            else
            {
                ActInfo_2108.Instance.GetMissionReward(_missionInfo.tid);
            }
        });
    }

    /// <summary>
    /// Shows a mission row. The claim button follows IsToGet(), the unclaimed marker shows while
    /// finished is 0 or less, and the got marker shows only when the mission is finished and
    /// get_reward is positive.
    /// </summary>
    public void Refresh(P_2108MissionInfo missionInfo)
    {
        _missionInfo = missionInfo;
        _btnGet.gameObject.SetActive(missionInfo.IsToGet());
        _objUnGet.SetActive(missionInfo.finished <= 0);
        _objGot.SetActive(missionInfo.finished > 0 && missionInfo.get_reward > 0);

        cfg_act_2108_task taskInfo = Cfg.Activity2108.GetMissionData(missionInfo.tid);
        _txtTitle.text = taskInfo.name;

        {
            // Progress is drawn only when the task has a positive need_count. Example: do_number 3
            // and need_count 10 give "3/10" with the 3 in green. Otherwise the progress text is
            // cleared.
            int needCount = taskInfo.need_count;
            if (needCount > 0)
            {
                _textProcess.text = String.Format("<Color=#00ff00>{0}</Color>/{1}",
                    GLobal.NumFormat(missionInfo.do_number), GLobal.NumFormat(needCount));
            }
            else
            {
                _textProcess.text = "";
            }
        }

        // Parses the task's reward string and fills the slots in order, hiding any slot past the
        // last reward. Each filled slot gets an icon, a quality colour, an "x" count and a tip
        // listener.
        P_Item[] rewards = GlobalUtils.ParseItem(taskInfo.reward);
        for (int i = 0; i < Reward.Length; i++)
        {
            if (rewards.Length <= i)
            {
                // Refresh tolerates slots that are null. RefreshResult does the same when the
                // prefab has fewer than six slots.
                if (Reward[i] != null)
                {
                    Reward[i].SetActive(false);
                }
                continue;
            }
            Reward[i].SetActive(true);
            P_Item item = rewards[i];
            ItemForShow itemForShow = ItemForShow.Create(item.id, item.count);
            _iconsReward[i].sprite = itemForShow.GetIcon();
            _iconsQua[i].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.id));

            _textCount[i].text = Lang.Get("x{0}", GLobal.NumFormat(item.count));
            ShowItemInfo(item.id, item.count, i);
        }
    }

    /// <summary>
    /// Turns the row into a result row. _missionInfo is cleared, so the button claims by result
    /// number. Example: with FinalResult 1, not yet claimed and in the end step, the win row (1)
    /// shows the claim button and the lose row (0) shows the unclaimed marker. After claiming, the
    /// win row shows got and the lose row still shows unclaimed.
    /// </summary>
    public void RefreshResult(int result, string rewardStr)
    {
        _missionInfo = null;
        _result = result;

        bool aready = ActInfo_2108.Instance.GotFinalReward;
        int win = ActInfo_2108.Instance.FinalResult;
        bool inEnd = ActInfo_2108.Instance.IsInEndStep;

        _btnGet.gameObject.SetActive(!aready && inEnd && result == win);
        _objGot.SetActive(aready && result == win);
        // The unclaimed marker is shown exactly when neither the button nor the got marker is
        // active, so one of the three is always visible.
        _objUnGet.SetActive(!_btnGet.gameObject.activeSelf && !_objGot.activeSelf);


        P_Item[] rewards = GlobalUtils.ParseItem(rewardStr);
        for (int i = 0; i < Reward.Length; i++)
        {
            if (rewards.Length <= i)
            {
                if (Reward[i] != null)
                    Reward[i].SetActive(false);
                continue;
            }
            Reward[i].SetActive(true);

            P_Item item = rewards[i];
            ItemForShow itemForShow = ItemForShow.Create(item.id, item.count);
            _iconsReward[i].sprite = itemForShow.GetIcon();
            _iconsQua[i].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.id));

            _textCount[i].text = Lang.Get("x{0}", GLobal.NumFormat(item.count));
            ShowItemInfo(item.id, item.count, i);
        }
    }

    /// <summary>
    /// Binds the slot's tip button to the item id, count and slot index from this refresh. The tip
    /// dialog opens at the slot icon's world position.
    /// </summary>
    private void ShowItemInfo(int id, int count, int index)
    {
        _showTip[index].onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>()
                        .OnShow(id, count, _iconsReward[index].transform.position);
        });
    }


}



/// <summary>
/// Dialog for one star gate planet: a coordinate and link-count header, and a list of the players
/// linked to it. Data are requested again on each OnShow, and link updates are received through an
/// event.
/// </summary>
public class _D_Top_2108StarGateLink : Dialog
{
    private JDText _textName;
    private JDText _textInfo;
    private Image _iconState;
    private ListView _listViewBase;
    private P_WorldUnitInfo _starGateInfo;
    private StringBuilder _sb = new StringBuilder();
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textName = transform.Find<JDText>("Main/Main/Inf/TextLvAndName");
        _textInfo = transform.Find<JDText>("Main/Main/Inf/TextInfo");
        _iconState = transform.Find<Image>("Main/Main/Inf/ImageState");

        _listViewBase = ListView.Create<_Act2108LinkBaseItem>(transform.Find("Main/Main/ScrollView"));
    }

    protected override void OnCreate()
    {
        // Reacts only to updates for the planet now shown. It reads _starGateInfo, which is
        // assigned in OnShow.
        EventCenter.Instance.Update2108StarGateLink.AddListener((planetId) =>
        {
            if (planetId == _starGateInfo.planet_id)
            {
                RefreshLinkList();
            }
        });
    }

    /// <summary>
    /// The header is drawn at once from the cached link dictionary. GetAllStarGateLink then redraws
    /// the header and rebuilds the list in its callback, once fresh link data are available.
    /// </summary>
    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _starGateInfo = planetInfo;
        _textName.text = _starGateInfo.GetPlanetLvName();
        _textInfo.text = GetStarGateInfoStr();

        ActInfo_2108.Instance.GetAllStarGateLink(() =>
        {
            _textInfo.text = GetStarGateInfoStr();
            RefreshLinkList();
        });
    }
    /// <summary>
    /// Reuses one StringBuilder by resetting its length to 0. The link count comes from
    /// DicStarGateLink and is 0 when the planet has no entry. Example: 3 links show "3/5" against
    /// the fixed cap of 5.
    /// </summary>
    private string GetStarGateInfoStr()
    {
        _sb.Length = 0;

        _sb.Append(Lang.Get("坐标：<Color=#ffffffff>{0}</Color>", Vector2Extension.VectorForPlanetID(_starGateInfo.planet_id).CoordFormat()));
        _sb.Append("\n");
        var linkCount = ActInfo_2108.Instance.DicStarGateLink.ContainsKey(_starGateInfo.planet_id) ? ActInfo_2108.Instance.DicStarGateLink[_starGateInfo.planet_id].Count : 0;
        _sb.Append(Lang.Get("可链接远征哨站：<Color=#00ff00ff>{0}</Color>/{1}", linkCount, 5));

        return _sb.ToString();
    }
    /// <summary>
    /// Rebuilds the list from the full StarGateLink list. It keeps only links whose castle_id
    /// equals this planet's id, and the HashSet lets each uid appear once. Example: two entries
    /// with uid 42 produce one row, using the first entry.
    /// </summary>
    private void RefreshLinkList()
    {
        List<P_2108StarGateLink> linkList = ActInfo_2108.Instance.StarGateLink;
        _listViewBase.Clear();
        var hash = new HashSet<int>();
        for (int i = 0; i < linkList.Count; i++)
        {
            var link = linkList[i];
            if (link.castle_id == _starGateInfo.planet_id && !hash.Contains(link.uid))
            {
                hash.Add(link.uid);
                var item = _listViewBase.AddItem<_Act2108LinkBaseItem>();
                item.Refresh(_starGateInfo.planet_id, linkList[i]);
            }
        }
    }
}


/// <summary>
/// Row for one linked player. It stores the planet id and uid so the button can ask ActInfo_2108 to
/// remove this link.
/// </summary>
public class _Act2108LinkBaseItem : ListItem
{
    private JDText _textPlayerName;
    private Button _btnDriveAway;
    private int _starGateId;
    private int _uid;
    public override void OnCreate()
    {
        _textPlayerName = transform.Find<JDText>("TeamMine/TextPlayerName");
        _btnDriveAway = transform.Find<Button>("TeamMine/Button");

        _btnDriveAway.onClick.AddListener(() =>
        {
            ActInfo_2108.Instance.RemoveStarGateLink(_starGateId, _uid);
        });
    }

    public void Refresh(int starGateId, P_2108StarGateLink info)
    {
        _starGateId = starGateId;
        _uid = info.uid;
        _textPlayerName.text = info.name;
        // The remove button is interactable only when the local player's uchief value is 1 or 2.
        _btnDriveAway.interactable = Singleton<PlayerInfo>.Instance.Info.uchief == 1 || Singleton<PlayerInfo>.Instance.Info.uchief == 2;
    }
}


/// <summary>
/// Tips dialog with four tab buttons and four matching panels. OnShow selects a tab and rebuilds
/// the boss reward tier list shown in the third panel.
/// </summary>
public class _D_Top_2108Tips : Dialog
{
    private Button[] _tabBtns;
    private Sprite[] _tabBtnIcon;
    private GameObject[] _tabs;

    private ListView _listViewBossRewards;

    private int _tab;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _tabBtns = new Button[]{
            transform.Find<Button>("Main/Button/TabBtn1"),
            transform.Find<Button>("Main/Button/TabBtn2"),
            transform.Find<Button>("Main/Button/TabBtn3"),
            transform.Find<Button>("Main/Button/TabBtn4")
        };

        // Index 0 holds the unselected look, taken from the second button's sprite, and index 1
        // the selected look, taken from the first button's. Both must be read before Refresh swaps
        // any button sprite.
        _tabBtnIcon = new Sprite[] { _tabBtns[1].image.sprite, _tabBtns[0].image.sprite };

        _tabs = new GameObject[]
        {
            transform.Find("Main/Main_01").gameObject,
            transform.Find("Main/Main_02").gameObject,
            transform.Find("Main/Main_03").gameObject,
            transform.Find("Main/Main_04").gameObject
        };

        _listViewBossRewards = ListView.Create<_Act2108BossBoxTipsItem>(transform.Find("Main/Main_03/Scroll View"));
    }

    protected override void OnCreate()
    {
        for (int i = 0; i < _tabBtns.Length; i++)
        {
            // Copies the loop counter so each button's closure opens its own tab.
            int index = i;
            _tabBtns[i].onClick.AddListener(() =>
            {
                OnShow(index);
            });
        }
    }

    /// <summary>
    /// Also rebuilds the boss reward list each time, including on a plain tab switch.
    /// </summary>
    public void OnShow(int tab = 0)
    {
        _tab = tab;
        RefreshBossRewards();
        Refresh();
    }
    /// <summary>
    /// Loops over _tabs.Length but also indexes _tabBtns, so both arrays must have the same length.
    /// </summary>
    private void Refresh()
    {
        for (int i = 0; i < _tabs.Length; i++)
        {
            _tabBtns[i].image.sprite = i == _tab ? _tabBtnIcon[1] : _tabBtnIcon[0];
            _tabs[i].SetActive(i == _tab);
        }
    }

    /// <summary>
    /// Adds one tier row per boss reward entry for the current MapStep. Each row gets the whole
    /// list and its own index, so it can read the next tier's threshold.
    /// </summary>
    private void RefreshBossRewards()
    {
        var actInfo = ActInfo_2108.Instance;
        if (actInfo == null)
            return;

        var bossRewards = Cfg.Activity2108.GetBossRewards(actInfo.MapStep);
        _listViewBossRewards.Clear();
        for (int i = 0; i < bossRewards.Count; i++)
        {
            _listViewBossRewards.AddItem<_Act2108BossBoxTipsItem>().Refresh(bossRewards, i);
        }
    }
}

/// <summary>
/// Row for one boss reward tier: a title giving the attack range, cost and reward box, and a list
/// of that box's possible contents.
/// </summary>
class _Act2108BossBoxTipsItem : ListItem
{
    private JDText _textTitle;
    private ListView _listViewItems;

    public override void OnCreate()
    {
        _textTitle = transform.Find<JDText>("Text");
        _listViewItems = ListView.Create<_Act2108BossRewardItem>(transform.Find("ScrollView"));
    }

    public void Refresh(List<cfg_act_2108_boss_reward> bossRewards, int index)
    {
        // The range runs from this tier's attack_boss_num up to one less than the next tier's, or
        // -1 for the last tier. Example: thresholds 1, 4 and 9 give "first 3" for index 0, "4-8"
        // for index 1 and the open-ended text for index 2.
        int minAttackCount = bossRewards[index].attack_boss_num;
        int maxAttackCount = bossRewards.Count <= index + 1 ? -1 : (bossRewards[index + 1].attack_boss_num - 1);

        // Only the first item in the tier's reward string is used; its name goes into the title
        // and its item-use rewards fill the list below.
        var rewardItem = GlobalUtils.ParseItem(bossRewards[index].reward)[0];

        // Item 70086's name and quality colour label the cost, and the count shown is index + 1.
        // For example, the second tier shows "*2".
        string itemKeyName = Cfg.Item.GetItemName(70086);
        string quaColorStr = Cfg.Item.GetItemQuaColorFFById(70086);
        // A maximum of 0 or less selects the open-ended text. This covers the last tier, and also
        // a next threshold of 1.
        if (maxAttackCount <= 0)
        {
            _textTitle.text = Lang.Get("后续挑战消耗<Color=#{4}>{2}*{3}</Color>，获得<Color=#{1}>{0}</Color>。拆解成功可获得", Cfg.Item.GetItemName(rewardItem.id), Cfg.Item.GetItemQuaColorFFById(rewardItem.id), itemKeyName, index + 1, quaColorStr);
        }
        else if (minAttackCount == 1)
        {
            _textTitle.text = Lang.Get("前{2}次挑战消耗<Color=#{5}>{3}*{4}</Color>，获得<Color=#{1}>{0}</Color>。拆解成功可获得", Cfg.Item.GetItemName(rewardItem.id), Cfg.Item.GetItemQuaColorFFById(rewardItem.id), maxAttackCount, itemKeyName, index + 1, quaColorStr);
        }
        else
        {
            _textTitle.text = Lang.Get("{2}-{3}次挑战消耗<Color=#{6}>{4}*{5}</Color>，获得<Color=#{1}>{0}</Color>。拆解成功可获得", Cfg.Item.GetItemName(rewardItem.id), Cfg.Item.GetItemQuaColorFFById(rewardItem.id), minAttackCount, maxAttackCount, itemKeyName, index + 1, quaColorStr);
        }

        var itemRewards = GlobalUtils.ParseItem4(Cfg.ItemUse.GetItemReward(rewardItem.id)).ToList();
        // Sorts by rate from highest to lowest, with ties ordered by ascending id. Example: (id 7,
        // rate 50), (id 3, rate 50), (id 1, rate 20) become ids 3, 7, 1.
        itemRewards.Sort((P_Item2 a, P_Item2 b) =>
        {
            if (a.rate == b.rate)
                return a.id.CompareTo(b.id);
            return b.rate.CompareTo(a.rate);
        });

        _listViewItems.Clear();
        for (int i = 0; i < itemRewards.Count; i++)
        {
            var item = _listViewItems.AddItem<_Act2108BossRewardItem>();
            item.Refresh(itemRewards[i]);
        }
    }
}
