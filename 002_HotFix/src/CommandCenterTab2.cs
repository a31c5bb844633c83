/*
 * Drives the resource tab of the command center: a harvest button, twelve arrow images that stand
 * for stored collections, a countdown to the next collection and a three-column breakdown of
 * resource output by source. The per-second timer tick and the harvest reply both call
 * SetProgressFullByIndex, which compares against the cached _freeCount so that only arrows just
 * spent are animated. RefreshResProduce rebuilds base output from active resource buildings and
 * then adds each bonus computed from that base. It runs on show and again on robot events. Event
 * handlers are registered once, in OnCreate.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
///     资源
/// </summary>
public class CommandCenterTab2 : TabViewBase
{
    #region UI Character

    //征收
    private Button _btnHarvest;

    //资源产出
    //buff_start
    private Text[] _baseProduce;
    private Text[] _techBuffProduce;
    private Text[] _totalProdce;
    private Text[] _robIncrease;
    private Text[] _captEquipIncrease;
    private Text[] _captTalentIncrease;
    //buff_end
    //征收倒计时
    private Text _harvestCountDown;
    //进度条
    private Image[] _sliderList;

    #endregion

    /// <summary>
    /// Holds the robot bonus of the last RefreshResProduce pass as an integer percent.
    /// </summary>
    private int buff;
    /// <summary>
    /// Number of arrows last shown as full. It starts at 0 and lets SetProgressFullByIndex skip
    /// redraws and spot arrows that were just consumed.
    /// </summary>
    private int _freeCount;

    private RobotPanel _robotPanel;

    /// <summary>
    /// Both arrays are indexed 0..2 as resource type minus one. Total starts as a copy of base, and
    /// each bonus row adds to it.
    /// </summary>
    private int[] _resBaseOutput;
    private int[] _resTotalOutput;


    public override void OnCreate()
    {
        _btnHarvest = transform.Find<Button>("Button/ButtonHarvest");

        //buff_start
        _baseProduce = new Text[] {transform.Find<Text>("Main_02/02/Text_Res1"),
            transform.Find<Text>("Main_02/02/Text_Res2"),
            transform.Find<Text>("Main_02/02/Text_Res3")};
        _techBuffProduce = new Text[] { transform.Find<Text>("Main_02/03/Text_Res1"),
            transform.Find<Text>("Main_02/03/Text_Res2"),
            transform.Find<Text>("Main_02/03/Text_Res3") };
        _robIncrease = new Text[] { transform.Find<Text>("Main_02/04/Text_Res1"),
            transform.Find<Text>("Main_02/04/Text_Res2"),
            transform.Find<Text>("Main_02/04/Text_Res3") };
        _captEquipIncrease = new Text[] { transform.Find<Text>("Main_02/05/Text_Res1"),
            transform.Find<Text>("Main_02/05/Text_Res2"),
            transform.Find<Text>("Main_02/05/Text_Res3") };
        _captTalentIncrease = new Text[] { transform.Find<Text>("Main_02/06/Text_Res1"),
            transform.Find<Text>("Main_02/06/Text_Res2"),
            transform.Find<Text>("Main_02/06/Text_Res3") };

        _totalProdce = new Text[] { transform.Find<Text>("Main_02/07/Text_Res1"),
            transform.Find<Text>("Main_02/07/Text_Res2"),
            transform.Find<Text>("Main_02/07/Text_Res3") };
        //buff_end

        _harvestCountDown = transform.Find<Text>("Button/Text/CountDown/Text_CoundDown");

        // Arrow i stands for stored collection i + 1, so free_count n fills arrows 0..n-1.
        _sliderList = new Image[]
        {
            transform.Find<Image>("Button/Main/01/Img_Arrow"), transform.Find<Image>("Button/Main/02/Img_Arrow"),
            transform.Find<Image>("Button/Main/03/Img_Arrow"), transform.Find<Image>("Button/Main/04/Img_Arrow"),
            transform.Find<Image>("Button/Main/05/Img_Arrow"), transform.Find<Image>("Button/Main/06/Img_Arrow"),
            transform.Find<Image>("Button/Main/07/Img_Arrow"), transform.Find<Image>("Button/Main/08/Img_Arrow"),
            transform.Find<Image>("Button/Main/09/Img_Arrow"), transform.Find<Image>("Button/Main/10/Img_Arrow"),
            transform.Find<Image>("Button/Main/11/Img_Arrow"), transform.Find<Image>("Button/Main/12/Img_Arrow"),
        };

        _resBaseOutput = new int[3];
        _resTotalOutput = new int[3];

        _robotPanel = new RobotPanel(transform.Find("Banner"));

        InitButtons();
        InitEvent();
    }

    private void InitEvent()
    {
        // This fires every server second, but UpdateTime returns at once while the tab is hidden.
        TimeManager.Instance.TimePassSecond += UpdateTime;
        EventCenter.Instance.ConstructingFinish.AddListener((P_BuildingTeamInfo info) =>
        {
            // The robot banner is refreshed only when construction finishes at building position
            // 10.
            if (info.building_pos == 10)
            {
                ShowRob();
            }
        });
        EventCenter.Instance.RobotChange.AddListener(RefreshResProduce);
        EventCenter.Instance.UseRobot.AddListener(RefreshResProduce);
    }

    public override void OnShow()
    {
        ShowRob();
        RefreshResProduce();
		RefreshCollect();
        ExposedUI.Expose(new S_CollectResBtn(_btnHarvest));


    }

	private void RefreshCollect()
	{
        // The index is the free count minus one, so a count of 0 passes -1 and no arrow is kept
        // full.
        SetProgressFullByIndex(Uinfo.Instance.Res.TaxInfo.free_count - 1);
        // Calling UpdateTime here fills the countdown at once instead of waiting for the next
        // tick.
        UpdateTime(TimeManager.ServerTimestamp);

    }

    private void UpdateTime(long ts)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        SetProgressFullByIndex(Uinfo.Instance.Res.TaxInfo.free_count - 1);
        _btnHarvest.interactable = (Uinfo.Instance.Res.TaxInfo.free_count > 0);


        // At or above the maximum count the text says the storage is full. Otherwise it counts
        // down to last_ts + 3600.
        if (Uinfo.Instance.Res.TaxInfo.free_count >= Uinfo.Instance.Res.MaxTaxCount)
        {
            _harvestCountDown.text = Lang.Get("资源已满，可征收");
        }
        else
        {
            // For example, last_ts 1000 and ts 3000 leave 1000 + 3600 − 3000 = 1600 seconds. A
            // result below zero is clamped to 0.
            var resetTime = Uinfo.Instance.Res.TaxInfo.last_ts + 3600 - ts;
            resetTime = resetTime > 0 ? resetTime : 0;
            _harvestCountDown.text = string.Format(Lang.Get("<Color=#99FFFFFF>征收恢复中</Color> {0}"), GLobal.TimeFormat(resetTime));
        }
    }
    public void ShowRob()
    {
        _robotPanel.OnShow(BuffBotType.ResRobot, false);
    }

    private void InitButtons()
    {
        _btnHarvest.onClick.AddListener(() =>
        {
            RequestUpDateHarvest();
            // This reads the count at click time; the arrows are updated by the Harvest callback
            // below.
            _btnHarvest.interactable = Singleton<ResInfo>.Instance.TaxInfo.free_count > 0;
        });
    }

    private void SetProgressFullByIndex(int index)
    {

        // Returns early when the count has not changed, so per-second ticks don't replay the reset
        // or the animation.
        if (_freeCount == index + 1)
        {
            return;
        }
        for (var i = 0; i < _sliderList.Length; i++)
        {
            if (i <= index)
            {
                ResetArrowState(i);
            }
            else
            {
                // Arrows above the new index but below the old count were just collected, so they
                // play the fade-out instead of vanishing. For example, going from 5 to 3 keeps
                // arrows 0–2 full, animates 3 and 4, and leaves 5–11 untouched.
                if (_sliderList[i].gameObject.activeSelf && i < _freeCount)
                {
                    //目前索引大于i的已被征收的最大索引，并且激活状态，那么播动画
                    DoCollectEffect(i);
                }
            }
        }
        // This must be updated after the loop, because the loop compares against the old value.
        _freeCount = index + 1;

    }

    private void RequestUpDateHarvest()
    {
        Uinfo.Instance.Res.Harvest((data) =>
        {
            MessageManager.ShowRewards(data.get_res);
            // Redraws from the server's returned tax info, so spent arrows animate out.
            SetProgressFullByIndex(data.u_tax.free_count - 1);
            Game.Instance.AudioManager.PlaySound(AudioType.Sound, 26);
        });
    }
    /// <summary>
    /// 刷新资源产出
    /// </summary>
    private void RefreshResProduce()
    {
        var infoList = Singleton<BuildingInfo>.Instance.Infos;
        var forConfig = Cfg.ResBuilding;
        // The base totals are cleared because they accumulate across buildings on every call.
        Array.Clear(_resBaseOutput, 0, _resBaseOutput.Length);

        //累计建筑产资源
        for (var i = 0; i < infoList.Count; i++)
        {
            var tmpInfo = infoList[i];
            // Only active buildings on resource fields count. The building type is read as the
            // resource type, so index building_type − 1 expects types 1 to 3.
            if (tmpInfo.IsActive && Cfg.Building.IsResField(tmpInfo.building_pos))
            {
                var buildConfig = forConfig.GetResOutput((ResType)tmpInfo.building_type, tmpInfo.building_level);
                _resBaseOutput[tmpInfo.building_type - 1] += buildConfig;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            _baseProduce[i].text = GLobal.NumFormat(_resBaseOutput[i]);
            _resTotalOutput[i] = _resBaseOutput[i];
        }

        //科技_begin
        for (var i = 0; i < 3; i++)
        {
            var type = i + 1;
            var buff = MainContext.GetModule<BuffInfo>().GetResProduceBuffByTechOnly((ResType)type);
            if (buff <= 0)
            {
                _techBuffProduce[i].text = "---";
            }
            else
            {
                // The tech buff is a fraction of base output, floored. For example, base 1000 and
                // buff 0.15 give 150.
                var techInc = Mathf.FloorToInt(_resBaseOutput[i] * buff);
                _techBuffProduce[i].text = GLobal.NumFormat(techInc);
                _resTotalOutput[i] += techInc;
            }
        }

        //生产机器人加成
        for (var i = 0; i < 3; i++)
        {
            // The talent value is divided by 100 and stored in the int field, then used as a
            // percent below.
            buff =
                Singleton<TalentInfo>.Instance.GetTalentBuff(BuffBotType.ResRobot) / 100;
            if (buff == 0)
            {
                _robIncrease[i].text = "---";
            }
            else
            {
                // For example, a talent value of 2000 gives buff 20, and base 1000 then yields
                // 1000 × 20 / 100 = 200.
                var robotInc = Mathf.FloorToInt(_resBaseOutput[i] * buff) / 100;
                _robIncrease[i].text = GLobal.NumFormat(robotInc);
                _resTotalOutput[i] += robotInc;
            }
        }

        //军备装配_begin
        for (var i = 0; i < 3; i++)
        {
            var buffId = MainContext.GetModule<BuffInfo>().GetResBuffIdByResType((ResType)(i + 1));
            var buff =
                Singleton<CaptEquipInfo>.Instance.GetCommanderWearBuffByBuffId(buffId);
            if (buff <= 0)
            {
                _captEquipIncrease[i].text = "---";
            }
            else
            {
                // The equipment bonus is a fraction of base output, cut to an int.
                var capInc = (int)(_resBaseOutput[i] * buff);
                _captEquipIncrease[i].text = GLobal.NumFormat(capInc);
                _resTotalOutput[i] += capInc;
            }
        }

        //指挥官酒馆加成
        for (var i = 0; i < 3; i++)
        {
            var buffId = MainContext.GetModule<BuffInfo>().GetResBuffIdByResType((ResType)(i + 1));
            // Captain group, remains, particle, station matrix and the coat in use are summed into
            // one fraction. That sum is applied to base output once.
            float resourceBuffAdd = 0;
            resourceBuffAdd += Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffId);
            resourceBuffAdd += Singleton<RemainsEffInfo>.Instance.GetRemainBuffAddValue(buffId);
            resourceBuffAdd += Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffId);
            resourceBuffAdd += Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffId);
            resourceBuffAdd += Cfg.Coating.GetCoatBuff(Singleton<CoatingInfo>.Instance.GetCurrentUsingCoat(), buffId);

            if (resourceBuffAdd <= 0)
            {
                _captTalentIncrease[i].text = "---";
            }
            else
            {
                var captProp = (int)(_resBaseOutput[i] * resourceBuffAdd);
                _captTalentIncrease[i].text = GLobal.NumFormat(captProp);
                _resTotalOutput[i] += captProp;
            }
        }

        //科技_end

        //最终总和
        for (var i = 0; i < 3; i++)
        {
            // Every bonus above is computed from base output and not from the running total, so
            // bonuses add up rather than compound.
            _totalProdce[i].text = GLobal.NumFormat(_resTotalOutput[i]);
        }
    }

    private void DoCollectEffect(int i)
    {
        // The arrow fades and grows to three times its size over 0.5 s, and it is deactivated when
        // the scale tween completes.
        _sliderList[i].DOFade(0, 0.5f).SetEase(Ease.OutQuart);
        var coll = _sliderList[i].transform.DOScale(new Vector3(3, 3, 3), 0.5f).SetEase(Ease.OutQuart);
        coll.OnComplete(delegate
        {
            _sliderList[i].gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Undoes DoCollectEffect by restoring visibility, scale and full opacity, so a refilled arrow
    /// shows normally.
    /// </summary>
    private void ResetArrowState(int i)
    {
        _sliderList[i].gameObject.SetActive(true);
        _sliderList[i].transform.localScale = Vector3.one;
        _sliderList[i].color = Color.white;
    }
}
