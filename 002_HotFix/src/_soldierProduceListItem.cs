/*
 * List item for soldier production at a robot factory building. Refresh updates the inherited
 * display, exposes the two buttons and binds the produce button. InitUse reads the building's
 * speed, max time and energy cost, then ties the slider to the amount and time. InitWait binds
 * cancelling of a queued item. After a successful produce or cancel, the open factory dialog is
 * redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class _soldierProduceListItem : ProduceListItem
{
    [Tooltip("生产所需能源")]
    private Text _needEnergy;
    [Tooltip("征召数量")]
    private Text _produceNum;
    [Tooltip("生产士兵")]
    protected Button _produceRobot;
    [Tooltip("募兵量")]
    private Slider _sliderProduce;
    protected Button _btnCancel;

    private Text _needTime;

    private int MaxProduceTime;
    private const int MinProduceTime = 60;
    private const int ProduceTimeInter = 60;

    private float _energyConsume;
    private int _time;
    private int _speed;
    private int _num;
    private int needEnergy;

    public override void OnCreate()
    {
        base.OnCreate();
         _needEnergy = transform.Find<Text>("normal/Text", true);
         _produceNum = transform.Find<Text>("normal/Nub/Text", true);
         _produceRobot= transform.Find<Button>("normal/Btn_02", true);
         _sliderProduce= transform.Find<Slider>("normal/Slider", true);
         _needTime= transform.Find<Text>("normal/TextNeedTime", true);
         _btnCancel = transform.Find<Button>("Busy/BtnCancel", true);
    }

    protected override string GetProductionName(P_ProduceItem info)
    {
        return Lang.Get("士兵");
    }

    public override void  Refresh(ProduceTeamInfo produceList, P_ProduceItem info)
    {
        base.Refresh(produceList, info);
        
        ExposedUI.Expose(new S_SolderEmployHarvestBtn(_btnHarvest));
        ExposedUI.Expose(new S_SolderEmployBtn(_produceRobot));
        // The cancel button appears only for items in the Wait state.
        _btnCancel.gameObject.SetActive(info.used == ProduceState.Wait);
        InitButton();
    }
    
    public void InitUse()
    {
        _soldierProduce = Uinfo.Instance.Produce.GetProduceTeam(_info.building_pos) as SoldierProduceInfo;
        var lv = Uinfo.Instance.Building.GetBuildingLv(_info.building_pos);
        MaxProduceTime = Cfg.RobotFactoryUpgrade.GetMaxProduceTime(_soldierProduce.barr_time_lv);
        var needImformation = Cfg.RobotFactory.GetData(lv, _info.building_pos);
        // Rounded up after applying the base's speed buff, e.g. barr_speed 10 with a 1.15 buff
        // gives 11.5, which becomes 12 per interval.
        _speed = Mathf.CeilToInt(needImformation.barr_speed *
                                 MainContext.GetModule<BuffInfo>()
                                     .GetSoldierProduceSpeedBuff(_GameSceneManager.Instance.GetCurrentBaseType()));
        _energyConsume = Cfg.Soldier.GetErengyCost(_GameSceneManager.Instance.GetCurrentBaseType());
        // The slider starts at its maximum, so the default is the longest production time.
        _sliderProduce.normalizedValue = 1f ;

        _slider.interactable = needImformation.barr_lv > 1;
        _sliderProduce.onValueChanged.AddListener((value) =>
        {
            RefreshBySlider();
        });
        RefreshBySlider();
        RefreshEnergy();
    }

    public void InitWait(P_ProduceItem info)
    {
        _soldierProduce = Uinfo.Instance.Produce.GetProduceTeam(_info.building_pos) as SoldierProduceInfo;
        _btnCancel.onClick.SetListener(() =>
        {
            _soldierProduce.Cancel(info, () =>
            {
                MessageManager.Show(Lang.Get("已取消此次征兵"));
                Game.Instance.AudioManager.PlaySound(AudioType.Sfx,
                    AudioId.Se000089_zhengbing1, 1f, 0f, 0f, 1f,
                    true);
                var dialog = DialogManager.GetInstanceOfDialog<_D_RobotFactory>();
                if (dialog != null)
                {
                    dialog.OnShow(_info.building_pos, true);
                }
            });
        });
    }

    private void RefreshBySlider()
    {
        // Maps the slider onto [60, MaxProduceTime], then keeps the number of whole 60-unit
        // intervals. For example, Max 600 at 0.5 gives 60+270=330, then 330/60*60=300, then 5.
        // _time is then 5, the amount is 5*_speed, and the shown time is 5*60.
        _time = (int)(MinProduceTime + (MaxProduceTime - MinProduceTime) * _sliderProduce.normalizedValue);
        _time = _time / ProduceTimeInter * ProduceTimeInter;
        _time /= ProduceTimeInter;
        _num = _time * _speed;
        _produceNum.text = GLobal.NumFormat(_num);
        _needTime.text = Lang.Get("消耗时间") + "：" + GLobal.TimeFormat(_time * ProduceTimeInter, true);
        RefreshEnergy();
    }
    
    public void RefreshEnergy()
    {
        var totalEnergy = Singleton<ResInfo>.Instance.TotalEnergy;
        // The required energy is truncated to an int; the text turns the shortage color when it
        // exceeds the total energy.
        needEnergy = (int)(_energyConsume * _num);
        _needEnergy.text = Lang.Get("能源") + "：" + GLobal.NumFormat(needEnergy) + "/" + GLobal.NumFormat(totalEnergy);
        _needEnergy.color = (needEnergy > totalEnergy) ? _colorResLack : _colorOk;
    }

    private void InitButton()
    {
        _produceRobot.onClick.SetListener(() =>
        {
            // The press check uses GetResNumWithWell rather than TotalEnergy. On a shortage it
            // opens the resource jump dialog with the needed amount and sends no produce request.
            var energy = Singleton<ResInfo>.Instance.GetResNumWithWell(ResType.Energy);
            needEnergy = (int)(_energyConsume * _num);
            if (energy < needEnergy)
            {
                DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Energy, needEnergy);
                return;
            }

            // _time is passed in intervals, as computed by RefreshBySlider.
            _soldierProduce.Produce(_time, () =>
            {
                Game.Instance.AudioManager.PlaySound(AudioType.Sfx,
                    AudioId.Se000088_zhengbing2, 1f, 0f, 0f, 1f,
                    true);
                var dialog = DialogManager.GetInstanceOfDialog<_D_RobotFactory>();
                if (dialog != null)
                {
                    dialog.OnShow(_info.building_pos, false);
                }
            });
        });
    }
}
