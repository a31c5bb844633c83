/*
 * Sweeps a rebel dungeon, identified by _mid, a chosen number of times. Each sweep costs 10
 * stamina (u_tili). The count stays between 1 and 10 and the add button stops at stamina / 10.
 * OnShow stores the dungeon, resets the count from current stamina and fills the reward icons from
 * RebelSchedule config. The sweep button checks item 13 against count × 10 and may first show a
 * radar confirmation. It then sends the request and shows the results in _D_BattleContrast, whose
 * callback can start another sweep through CallSweep. The emergency tips dialog is shown on close,
 * or when this dialog is covered by another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Rebel : Dialog
{
    /// <summary>
    /// _costTili is the stamina used per sweep; _minCount and _maxCount are the bounds the reduce
    /// and add buttons keep _sweepCount within.
    /// </summary>
    readonly int _costTili = 10;
    readonly int _minCount = 1;
    readonly int _maxCount = 10;

    Text _tittleText;
    Transform[] _norRewardList;
    Transform[] _randomRewardList;
    Button _addBtn;
    Button _reduceBtn;
    Text _countText;
    Button _sweeepBtn;
    Button _addTiliBtn;
    GameObject _redGo;
    Text _tipText;
    Button _helpBtn;
    Button _btnClose;

    int _mid;
    /// <summary>
    /// The number of sweeps shown in _countText and sent with the request.
    /// </summary>
    int _sweepCount;

    public System.Action _callback;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _tittleText = transform.Find<JDText>("Main/Title/Text");
        _norRewardList = new Transform[]
        {
            transform.Find("Main/Icon1/01"),
            transform.Find("Main/Icon1/02"),
            transform.Find("Main/Icon1/03"),
        };
        _randomRewardList = new Transform[]
        {
            transform.Find("Main/Icon2/01"),
            transform.Find("Main/Icon2/02"),
            transform.Find("Main/Icon2/03"),
            transform.Find("Main/Icon2/04"),
            transform.Find("Main/Icon2/05"),
        };
        _addBtn = transform.Find<Button>("Main/Input/Input/ButtonAdd");
        _reduceBtn = transform.Find<Button>("Main/Input/Input/ButtonDe");
        _countText = transform.Find<JDText>("Main/Input/Input/TextLv");
        _sweeepBtn = transform.Find<Button>("Main/Button");
        _addTiliBtn = transform.Find<Button>("Main/Title/Button");
        _tipText = transform.Find<JDText>("Main/Button/TextTip/TextTip");
        _helpBtn = transform.Find<Button>("Main/Icon1/HelpButton");
        _redGo = transform.Find<GameObject>("Main/Title/Button/RedSign");
        _btnClose = transform.Find<Button>("Main/Bg/CloseButton");
    }

    protected override void OnCreate()
    {
        _addTiliBtn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.AF, 0);
        });

        _sweeepBtn.onClick.SetListener(() =>
        {
            // The count is parsed back from the label, which RefreshTili writes from _sweepCount.
            // The item 13 check needs count × 10, so 4 sweeps need 40.
            _sweepCount = int.Parse(_countText.text);
            if (ItemHelper.IsCountEnough(13, _sweepCount * _costTili))
            {
                CheckFreeRadar(() =>
                {
                    Sweep();
                });
            }
        });

        _helpBtn.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.StageSweep, _helpBtn.transform.position, Direction.LeftDown,400f);
        });

        //为加减按钮添加点击事件
        _reduceBtn.onClick.SetListener(OnClickReduce);
        _addBtn.onClick.SetListener(OnClickAdd);

        _btnClose.onClick.AddListener(Close);

        // Any stamina change recalculates the count, which replaces a count the player chose by
        // hand.
        EventCenter.Instance.UpdatePlayerTili.AddListener(ResetSweepCount);

        // This is a global listener, so it fires whenever any dialog is shown. It shows the
        // emergency tips when this dialog is open but covered, the new dialog is not the battle
        // contrast, and a new emergency is flagged.
        EventCenter.Instance.DialogShow.AddListener((Dialog d) =>
        {
            if (!d.Name.Contains("_D_BattleContrast") && IsShowing && !IsVisible() && Singleton<StageInfo>.Instance.GetNewEmergency)
            {
                DialogManager.Show<_D_Top_EmergencyTips>();
            }
        });
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="mid">副本Id</param>
    public void OnShow(int mid)
    {
        _mid = mid;
        this.gameObject.SetActive(true);
        ResetSweepCount();
        UpdateRewardUi();
    }

    /// <summary>
    /// Shows the emergency tips on close whenever a new emergency is flagged.
    /// </summary>
    protected override void OnClose()
    {
        if (Singleton<StageInfo>.Instance.GetNewEmergency)
        {
            DialogManager.Show<_D_Top_EmergencyTips>();
        }
    }

    /// <summary>
    /// 显示奖励信息
    /// </summary>
    void UpdateRewardUi()
    {
        // At most three fixed rewards are shown; config entries beyond the three slots are not
        // displayed, and unused slots are hidden.
        P_Item[] norRewards = Cfg.RebelSchedule.GetRewards(_mid);
        for (int i = 0; i < _norRewardList.Length; i++)
        {
            if (i < norRewards.Length)
                DefineNorReward(_norRewardList[i], norRewards[i]);
            else
                _norRewardList[i].gameObject.SetActive(false);
        }

        // The same slot rule applies to random rewards, with five slots.
        List<P_Item> randRewards = Cfg.RebelSchedule.GetRandRewards(_mid);
        for (int i = 0; i < _randomRewardList.Length; i++)
        {
            if (i < randRewards.Count)
            {
                _randomRewardList[i].gameObject.SetActive(true);
                DefineRandReward(_randomRewardList[i], randRewards[i]);
            }
            else
                _randomRewardList[i].gameObject.SetActive(false);
        }
    }

    void DefineNorReward(Transform trans, P_Item item)
    {
        trans.gameObject.SetActive(true);
        ItemForShow tempItem = new ItemForShow(item.id, item.count);
        Image icon = trans.Find<Image>("img_icon");
        icon.sprite = tempItem.GetIcon();
        // The config count is divided by 100 to give the amount per sweep, so 250 shows as
        // "+2.5/次".
        float countPerTime = item.count / 100f;
        trans.Find<Text>("Text").text = Lang.Get("+{0}/次", countPerTime);
        trans.Find<Image>("Qua").color = _ColorConfig.GetQuaColor(tempItem.GetQua());
        icon.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, icon.transform.position);
        });

    }

    void DefineRandReward(Transform trans, P_Item item)
    {
        ItemForShow tempItem = new ItemForShow(item.id, item.count);
        Image icon = trans.Find<Image>("Image");
        icon.sprite = tempItem.GetIcon();
        trans.Find<Image>("Qua").color = _ColorConfig.GetQuaColor(tempItem.GetQua());
        icon.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            // Unlike the fixed rewards, random rewards pass true as the extra tip argument.
            DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, icon.transform.position, true);
        });
    }

    void CheckFreeRadar(System.Action callback)
    {
        // At 120 or more free radars, the callback is handed to a jump confirmation instead of
        // running; below 120 the sweep goes ahead at once.
        if (Singleton<RadarInfo>.Instance.GetFreeRadarCount() >= 120)
        {
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.CheckRadar, 0, callback);
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// 扫荡
    /// </summary>
    void Sweep()
    {
        Uinfo.Instance.Stage.SweepDugeon(_mid, _sweepCount, (StageInfo.P_sweepDungeon data) =>
        {
            // The response can arrive after the dialog is destroyed, and in that case it is
            // dropped.
            if (IsDestroyed()) return;
            string prize = data.prize;
            List<P_ShipFightingInfo> shipInfo = data.ship_info;

            // The prize string is wrapped in a single P_RobInfo tagged with the current user's
            // uid, so it fits the shape that OnShowSweep takes.
            List<P_RobInfo> rewardInfo = new List<P_RobInfo>();
            rewardInfo.Add(new P_RobInfo());
            rewardInfo[0].uid = User.Uid.ToString();
            rewardInfo[0].item = prize;

            // The battle contrast returns the count for the next sweep. It is closed first, then
            // CallSweep checks stamina again before repeating.
            DialogManager.Show<_D_BattleContrast>().OnShowSweep(rewardInfo, shipInfo, (sweepCount) =>
            {
                DialogManager.CloseDialog<_D_BattleContrast>();
                CallSweep(sweepCount);
            });
        });
    }

    /// <summary>
    /// Works like the sweep button, but takes its count from the caller. _sweepCount is changed
    /// only when item 13 covers sweepCount × 10; otherwise nothing happens.
    /// </summary>
    void CallSweep(int sweepCount)
    {
        if (ItemHelper.IsCountEnough(13, sweepCount * _costTili))
        {
            _sweepCount = sweepCount;
            CheckFreeRadar(() =>
            {
                Sweep();
            });
        }
    }

    void RefreshTili()
    {
        // ResetSweepCount runs from the global stamina event, so this returns early to avoid
        // writing to the UI while the dialog is not shown.
        if (!DialogManager.IsDialogShown<_D_Top_Rebel>())
            return;
        int curTili = Uinfo.Instance.Player.Info.u_tili;
        _tittleText.text = Lang.Get("拥有行动力:{0}", curTili);
        SetButtonAlpha();
        // This label is the value the sweep button parses, so it must be written from _sweepCount
        // on every refresh.
        _countText.text = _sweepCount.ToString();
        MixTypeTextConfigGroup _mg = JDRichTextTool.GetGroup();
        _mg.Add(MixRichTextType.Normal).Content = Lang.Get("消耗:");
        _mg.Add(MixRichTextType.Image).SetImageAndSize("Icon/icon_470", 32, 32);
        // Shows current stamina against the cost of one sweep, not against the total for the
        // chosen count.
        _mg.Add(MixRichTextType.Normal).Content = Lang.Get("<Color=#FFCC00>{0}</Color>/{1}", curTili, _costTili);
        _tipText.text = JDRichTextTool.GenTextAndPutToPool(_mg);

        // The red dot shows when buying stamina needs no gold and stamina is below 20.
        if (Singleton<PlayerInfo>.Instance.Info.u_tili_buy_need_gold <= 0 && Uinfo.Instance.Player.Info.u_tili < 20)//可购买行动力，红点提示
        {
            _redGo.SetActive(true);
        }
        else
        {
            _redGo.SetActive(false);
        }
    }

    void ResetSweepCount()
    {
        int curTili = Uinfo.Instance.Player.Info.u_tili;
        // For example, stamina 100 or more gives 10, stamina 57 gives 5, and stamina 5 gives
        // max(0, 1) = 1. The last count can exceed what stamina covers, so the item check on the
        // sweep button decides.
        if (curTili >= 100)
        {
            _sweepCount = 10;
        }
        else
        {
            _sweepCount = Mathf.Max(curTili / _costTili, 1);
        }
        RefreshTili();
    }

    //点击减按钮
    void OnClickReduce()
    {
        AudioManager.Instace.PlaySoundOfNormalBtn();
        // Clamps at 1 so the count never reaches 0.
        _sweepCount = Mathf.Max(_sweepCount - 1, 1);
        SetButtonAlpha();
        RefreshTili();
    }

    //点击加按钮
    void OnClickAdd()
    {
        AudioManager.Instace.PlaySoundOfNormalBtn();
        if (_sweepCount >= _maxCount)
            return;

        // For example, stamina 35 gives a cap of 3, so at count 3 clicking add does nothing.
        int maxCntByTili = Uinfo.Instance.Player.Info.u_tili / _costTili;
        if ((_sweepCount + 1) > maxCntByTili)
            return;

        _sweepCount++;
        SetButtonAlpha();
        RefreshTili();
    }

    //设置相关按钮是否可用
    void SetButtonAlpha()
    {
        if (_sweepCount <= _minCount)
            _reduceBtn.interactable = false;
        else
            _reduceBtn.interactable = true;

        // Uses the same stamina cap as OnClickAdd, together with _maxCount, to disable the add
        // button. Reduce is disabled at _minCount.
        int maxCntByTili = Uinfo.Instance.Player.Info.u_tili / _costTili;
        if (_sweepCount >= maxCntByTili || _sweepCount >= _maxCount)
            _addBtn.interactable = false;
        else
            _addBtn.interactable = true;
    }
}
