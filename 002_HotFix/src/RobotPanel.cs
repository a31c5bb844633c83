/*
 * Shows one buff robot, either the resource type or the tech type, with its level, effect, energy
 * bars and upgrade or charge buttons. OnShow picks the talent for the type and draws either the
 * not-yet-enabled state or the talent state. The button callbacks and the UseRobot and RobotChange
 * events call OnShow again with the stored _type, so the panel must be shown once before they
 * fire. Energy is drawn by five PowerSlider bars of ten points each, animated through a DOTween
 * sequence when the change came from a button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 机器人界面
/// </summary>
public class RobotPanel
{
    private Transform _trans;
    private Image _imgRobot;
    private Button _btnLvUp;
    private Text _txtLvUp;
    private Button _btnPowerUp;
    private Text _txtPowerUp;
    private Text _txtName;
    private Text _txtIncrease;
    private Text _txtCondition;
    private Text _txtPower;
    private GameObject _redPoint;
    private GameObject _objPower;
    private GameObject _objLvUp;
    private Button _btnTip;
    private PowerSlider[] _sliders;

    private Sprite _sptCommand;
    private Sprite _sptTech;

    private P_TalentInfo _talent;
    private cfg_talent _info;
    /// <summary>
    /// Last type passed to OnShow; events and buttons redraw for this type.
    /// </summary>
    private BuffBotType _type;
    /// <summary>
    /// True when a free or better robot can be applied; the level-up button then passes mode 0 to
    /// OpenTalent, otherwise 1.
    /// </summary>
    private bool _canLvUp;
    /// <summary>
    /// Only button-driven refreshes pass true, so SetPower animates after charging or upgrading and
    /// draws instantly otherwise.
    /// </summary>
    private bool _needAni;
    /// <summary>
    /// Bag item checked to label the charge button as free.
    /// </summary>
    private int _buyItemId;

    public RobotPanel(Transform trans)
    {
        _trans = trans;
        _imgRobot = _trans.Find<Image>("ImageRobot");
        _btnLvUp = _trans.Find<Button>("ButtonPower/ButtonLvUp");
        _txtLvUp = _trans.Find<JDText>("ButtonPower/ButtonLvUp/TextChange");
        _txtName = _trans.Find<JDText>("TextName");
        _txtIncrease = _trans.Find<JDText>("Inf_01/TextIncrease");
        _txtCondition = _trans.Find<JDText>("Inf_02/TextCondition");
        _btnPowerUp = _trans.Find<Button>("ButtonPower/ButtonPower");
        _txtPowerUp = _trans.Find<JDText>("ButtonPower/ButtonPower/Text");
        _txtPower = _trans.Find<JDText>("Inf_01/TextPower");
        // Each slider gets its index so it covers its own ten-point band of the 50-point total.
        _sliders = new PowerSlider[]
        {
            new PowerSlider(_trans.Find("Inf_01/Slider01"), 0),
            new PowerSlider(_trans.Find("Inf_01/Slider02"), 1),
            new PowerSlider(_trans.Find("Inf_01/Slider03"), 2),
            new PowerSlider(_trans.Find("Inf_01/Slider04"), 3),
            new PowerSlider(_trans.Find("Inf_01/Slider05"), 4)
        };
        _redPoint = _trans.Find("RedPoint").gameObject;
        _objPower = _trans.Find("Inf_01").gameObject;
        _objLvUp = _trans.Find("Inf_02").gameObject;
        _btnTip = _trans.Find<Button>("ButtonTip");
        InitResource();
        InitButton();
        InitEvents();
    }

    private void InitResource()
    {
        // Both sprites load once in the constructor, and SetImage swaps between them by type.
        _sptCommand = JDResources.Load<Sprite>("Image/img_691");
        _sptTech = JDResources.Load<Sprite>("Image/img_707");
    }

    private void InitEvents()
    {
        EventCenter.Instance.UseRobot.AddListener(() =>
        {
            // Event-driven refreshes redraw without animation.
            OnShow(_type, false);
        });

        EventCenter.Instance.RobotChange.AddListener(() =>
        {
            OnShow(_type, false);
        });
    }

    private void InitButton()
    {
        _btnPowerUp.onClick.AddListener(() =>
        {
            // The panel redraws with animation once the charge call completes; the sound plays
            // immediately on click.
            Singleton<TalentInfo>.Instance.ChargeTalent(_talent.talent, () =>
            {
                OnShow(_type, true);
            });
            Game.Instance.AudioManager.PlaySound(AudioType.UI, 73, 1);
        });

        _btnLvUp.onClick.AddListener(() =>
        {
            if (_canLvUp)
                Singleton<TalentInfo>.Instance.OpenTalent(_talent.talent, 0, () =>
                {
                    OnShow(_type, true);
                });
            else
                Singleton<TalentInfo>.Instance.OpenTalent(_talent.talent, 1, () =>
                {
                    OnShow(_type, true);
                });
            Game.Instance.AudioManager.PlaySound(AudioType.UI, 73, 1);
        });

        _btnTip.onClick.AddListener(() =>
        {
            string intro = "";
            // The next config decides the text: null means max level, otherwise the text adds the
            // building level needed for the free upgrade.
            cfg_talent next = Cfg.Talent.GetData(_talent.id + 1);
            if (_type == BuffBotType.ResRobot)
            {
                // Resource robot values are shown as percents by dividing by 100, e.g. 1500 gives
                // 15. The tech branch below formats them as hours and minutes through
                // StringFormat.
                if (next == null)
                {
                    intro = string.Format(
                                Lang.Get("{0}每有{1}能量点数提升一档效果，共可提升{2}次\n", GetRobName(), 10, 5) +
                                Lang.Get("当前Lv.{0}{1}每个档位可加速为{2}%/{3}%/{4}%/{5}%/{6}%/{7}%\n"),
                                _info.level, GetRobName(), GetBuff(_info.id, 0) / 100, GetBuff(_info.id, 1) / 100, GetBuff(_info.id, 2) / 100, GetBuff(_info.id, 3) / 100, GetBuff(_info.id, 4) / 100, GetBuff(_info.id, 5) / 100)
                                + Lang.Get("机器人已升至满级\n") + Lang.Get("充能按钮可消耗{0}氪晶购买{1}点能量\n", 100, 10)
                                + Lang.Get("每次征收资源将消耗{0}点能量", 1);
                }
                else
                {
                    // Placeholders 8 to 10 take next's building level, next's level and next's
                    // base buff as a percent string.
                    intro = string.Format(
                                Lang.Get("{0}每有{1}能量点数提升一档效果，共可提升{2}次\n", GetRobName(), 10, 5) +
                                Lang.Get("当前Lv.{0}{1}每个档位可提高征收量{2}%/{3}%/{4}%/{5}%/{6}%/{7}%\n") + Lang.Get("指挥中心{8}级可免费升级机器人至Lv.{9}，基础征收量加成达到{10}\n"),
                                _info.level, GetRobName(), GetBuff(_info.id, 0) / 100, GetBuff(_info.id, 1) / 100, GetBuff(_info.id, 2) / 100, GetBuff(_info.id, 3) / 100, GetBuff(_info.id, 4) / 100, GetBuff(_info.id, 5) / 100,
                                next.building_level, next.level, string.Format("{0}%", next.buff / 100))
                                + Lang.Get("充能按钮可消耗{0}氪晶购买{1}点能量\n", 100, 10) + Lang.Get("每次征收资源将消耗{0}点能量", 1);
                }
            }
            else
            {
                if (next == null)
                {
                    intro = string.Format(
                                Lang.Get("{0}每有{1}能量点数提升一档效果，共可提升{2}次\n", GetRobName(), 10, 5) +
                                Lang.Get("当前Lv.{0}{1}每个档位可加速为{2}/{3}/{4}/{5}/{6}/{7}\n"), _info.level, GetRobName(), StringFormat(GetBuff(_info.id, 0)), StringFormat(GetBuff(_info.id, 1)), StringFormat(GetBuff(_info.id, 2)), StringFormat(GetBuff(_info.id, 3)), StringFormat(GetBuff(_info.id, 4)), StringFormat(GetBuff(_info.id, 5)))
                                + Lang.Get("机器人已升至满级\n") + Lang.Get("充能按钮可消耗{0}氪晶购买{1}点能量\n", 100, 10) + Lang.Get("每次使用机器人加速将消耗{0}点能量", 3);
                }
                else
                {
                    intro = string.Format(
                                Lang.Get("{0}每有{1}能量点数提升一档效果，共可提升{2}次\n", GetRobName(), 10, 5) +
                                Lang.Get("当前Lv.{0}{1}每个档位可加速为{2}/{3}/{4}/{5}/{6}/{7}\n")
                                + Lang.Get("研究中心{8}级可免费升级机器人至Lv.{9}，基础效果可加速{10}\n"), _info.level, GetRobName(), StringFormat(GetBuff(_info.id, 0)), StringFormat(GetBuff(_info.id, 1)), StringFormat(GetBuff(_info.id, 2)), StringFormat(GetBuff(_info.id, 3)),
                                StringFormat(GetBuff(_info.id, 4)), StringFormat(GetBuff(_info.id, 5)), next.building_level, next.level, StringFormat(next.buff)) + Lang.Get("充能按钮可消耗{0}氪晶购买{1}点能量\n", 100, 10) + Lang.Get("每次使用机器人加速将消耗{0}点能量", 3);
                }
            }
            // The help popup opens at the tip button's position, toward the lower right.
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(GetRobName(), intro, _btnTip.transform.position, Direction.RightDown, 460f, new Vector2(15, 15));
        });
    }

    public void OnShow(BuffBotType type, bool needAni = false)
    {
        _type = type;
        _needAni = needAni;

        _talent = Singleton<TalentInfo>.Instance.GetTanlentInfo(_type);
        ExposedUI.Expose<S_HireRobotEntry>(new S_HireRobotEntry(_btnLvUp, BuffBotType.ResRobot));
        ExposedUI.Expose<S_HireRobotEntry>(new S_HireRobotEntry(_btnLvUp, BuffBotType.TechRobot));
        SetImage();
        // A talent id of 0 means the robot has not been enabled yet, which selects the enable
        // screen.
        if (_talent.id == 0)
        {
            SetInitState();
            return;
        }
        SetTalentInfo();
    }

    private void SetImage()
    {
        _imgRobot.sprite = _type == BuffBotType.ResRobot ? _sptCommand : _sptTech;
    }

    /// <summary>
    /// Draws the not-yet-enabled state: power widgets, tip and charge button are hidden. The
    /// level-up button appears only once the required building reaches the start level.
    /// </summary>
    private void SetInitState()
    {
        _btnTip.gameObject.SetActive(false);
        _objPower.SetActive(false);
        _objLvUp.SetActive(true);
        _txtCondition.text = "";
        _redPoint.SetActive(false);
        _canLvUp = false;
        _btnPowerUp.gameObject.SetActive(false);
        _txtName.text = GetRobName();

        if (_type == BuffBotType.ResRobot)
        {
            int startLv = Cfg.Talent.GetStartLv(_type);
            // The resource robot is gated by building 10 and the tech robot below by building 6.
            // Below the start level, a condition text replaces the button.
            if (Singleton<BuildingInfo>.Instance.GetBuildingLv(10) < startLv)
            {
                _btnLvUp.gameObject.SetActive(false);
                _txtCondition.text = string.Format(Lang.Get("{1}{0}级可开启{2}"), startLv, Cfg.Building.GetBuildingName(10), GetRobName());
                return;
            }
            _btnLvUp.gameObject.SetActive(true);
            // When enabling is allowed, the button reads as enable and the red point marks it.
            _txtLvUp.text = Lang.Get("启用");
            _txtCondition.text = Lang.Get("启用后可提高资源产量");
            _redPoint.SetActive(true);
        }
        else if (_type == BuffBotType.TechRobot)
        {
            int startLv = Cfg.Talent.GetStartLv(_type);
            if (Singleton<BuildingInfo>.Instance.GetBuildingLv(6) < startLv)
            {
                _btnLvUp.gameObject.SetActive(false);
                _txtCondition.text = string.Format(Lang.Get("{1}{0}级可开启{2}"), startLv, Cfg.Building.GetBuildingName(6), GetRobName());
                return;
            }
            _btnLvUp.gameObject.SetActive(true);
            _txtLvUp.text = Lang.Get("启用");
            _txtCondition.text = Lang.Get("启用后可加速科研进程");
            _redPoint.SetActive(true);
        }
    }

    private void SetTalentInfo()
    {
        _btnTip.gameObject.SetActive(true);
        _txtName.text = "";
        _txtIncrease.text = "";
        _redPoint.SetActive(false);

        _info = Cfg.Talent.GetData(_talent.id);
        int free = Singleton<TalentInfo>.Instance.TalentLv(_type);
        // The current effect grows with the free level, e.g. buff 1000, upgrade_buff 200 and free
        // 2 give 1400.
        int buff = _info.buff + _info.upgrade_buff * free;
        if (_type == BuffBotType.ResRobot)
        {
            _txtName.text = string.Format(Lang.Get("Lv.{0} {1}"), _info.level, GetRobName());
            _buyItemId = 10036;
        }
        else if (_type == BuffBotType.TechRobot)
        {
            _txtName.text = string.Format(Lang.Get("Lv.{0} {1}"), _info.level, GetRobName());
            _buyItemId = 10037;
        }

        _canLvUp = Singleton<TalentInfo>.Instance.HasFreeOrBetterBuffBot(_type);

        if (_canLvUp)
        {
            _btnLvUp.gameObject.SetActive(true);
            _txtLvUp.text = Lang.Get("升级");
            _btnPowerUp.gameObject.SetActive(false);
            _redPoint.SetActive(true);
            _objPower.SetActive(false);
            _objLvUp.SetActive(true);
            _txtCondition.text = "";

            // The preview uses the next config at level free+2, capped at 5; free 3 and free 4
            // both give 5.
            cfg_talent up = Cfg.Talent.GetData(_info.id + 1);
            int lv = Mathf.Min(free + 2, 5);
            string upBuff = GetBuffDesc(GetBuff(up.id, lv));

            if (_type == BuffBotType.ResRobot)
            {
                _txtCondition.text = Lang.Get("可升级机器人，获得免费能量，机器人效果提升至：<Color=#33ff99ff>{0}</Color>。", upBuff);
            }
            else if (_type == BuffBotType.TechRobot)
            {
                _txtCondition.text = Lang.Get("可升级机器人，获得免费能量，机器人效果提升至：<Color=#33ff99ff>{0}</Color>。", upBuff);
            }
        }
        else
        {
            _btnLvUp.gameObject.SetActive(false);
            _btnPowerUp.gameObject.SetActive(true);
            // The charge label changes to free while the bag holds the robot's item.
            _txtPowerUp.text = Singleton<BagInfo>.Instance.GetItemCount(_buyItemId) > 0 ? Lang.Get("免费充能") : Lang.Get("充能");
            _objPower.SetActive(true);
            _objLvUp.SetActive(false);
            SetPower();
            _txtIncrease.text = GetBuffDesc(buff);
        }
    }

    /// <summary>
    /// A missing config returns 0; otherwise the result is the base buff plus lv steps of
    /// upgrade_buff.
    /// </summary>
    private int GetBuff(int id, int lv)
    {
        var data = Cfg.Talent.GetData(id);
        if (data == null)
            return 0;
        return data.buff + lv * data.upgrade_buff;
    }

    public string GetRobName()
    {
        if (_type == BuffBotType.ResRobot)
            return string.Format(Lang.Get("征收机器人"));
        else
            return string.Format(Lang.Get("智能机器人"));
    }

    /// <summary>
    /// Resource buffs are divided by 100 and shown as percents (1500 gives 15%). Tech buffs are
    /// treated as seconds: minutes below 3600, whole hours when the leftover minutes are 0,
    /// otherwise hours and minutes (5400 gives 1 hour 30 minutes).
    /// </summary>
    public string GetBuffDesc(int buff)
    {
        string str = "";
        if (_type == BuffBotType.ResRobot)
        {
            str = string.Format(Lang.Get("资源产量增加{0}%"), buff / 100);
        }
        else if (_type == BuffBotType.TechRobot)
        {
            if (buff < 3600)
            {
                str = string.Format(Lang.Get("科技研究进度加快{0}分钟"), buff / 60);
            }
            else if (buff % 3600 / 60 == 0)
            {
                str = string.Format(Lang.Get("科技研究进度加快{0}小时"), buff / 3600);
            }
            else
            {
                str = string.Format(Lang.Get("科技研究进度加快{0}小时{1}分钟"), buff / 3600, buff % 3600 / 60);
            }
        }
        return str;
    }

    /// <summary>
    /// Same time split as GetBuffDesc but without the prefix: 1800 gives 30 minutes, 7200 gives 2
    /// hours, 5400 gives 1 hour 30 minutes. Integer division drops leftover seconds.
    /// </summary>
    private string StringFormat(int time)
    {
        if (time < 3600)
        {
            return string.Format(Lang.Get("{0}分钟"), time / 60);
        }
        else if (time >= 3600)
        {
            if (time % 3600 / 60 == 0)
            {
                return string.Format(Lang.Get("{0}小时"), time / 3600);
            }
            else
            {
                return string.Format(Lang.Get("{0}小时{1}分钟"), time / 3600, time % 3600 / 60);
            }
        }
        return string.Format(Lang.Get("{0}小时"), time / 3600);
    }

    /// <summary>
    /// 设置能量点数
    /// </summary>
    public void SetPower()
    {
        if (_needAni)
        {
            // The slider tweens are appended in order, so the bars fill one after another, each
            // over 0.1 seconds.
            Sequence seqTween = DOTween.Sequence();
            for (int i = 0; i < _sliders.Length; i++)
            {
                var tween = _sliders[i].DoSliderChange(_talent.point);
                if (tween != null)
                    seqTween.Append(tween);
            }
            seqTween.OnComplete(() => { seqTween = null; });
            // The text shows the total against a fixed 50 in both branches.
            _txtPower.text = Lang.Get("能量点数:{0}/50", _talent.point);
        }
        else
        {
            for (int i = 0; i < _sliders.Length; i++)
            {
                _sliders[i].SetValue(_talent.point);
            }
            _txtPower.text = Lang.Get("能量点数:{0}/50", _talent.point);
        }
    }
}

/// <summary>
/// 能量点数显示
/// </summary>
public class PowerSlider
{
    private Transform _trans;
    private Slider _sld;
    private int _start;
    private int _end;

    public PowerSlider(Transform tran, int index)
    {
        _trans = tran;
        _sld = _trans.Find<Slider>("");
        // The band for index i runs from 10i to 10i+10 points, e.g. index 2 covers 20 to 30.
        _start = index * 10;
        _end = (index + 1) * 10;
    }

    /// <summary>
    /// For example, power 23 fills bars 0 and 1, sets bar 2 to (23-20)/10 = 0.3 and leaves bars 3
    /// and 4 empty.
    /// </summary>
    public void SetValue(int power)
    {
        if (power <= _start)
        {
            _sld.value = 0;
            return;
        }
        // Any power above 50 fills every bar.
        if (power >= _end || power > 50)
        {
            _sld.value = 1;
            return;
        }
        _sld.value = (power - _start) / 10f;
    }

    public Sequence DoSliderChange(int power)
    {
        Sequence seqTween = DOTween.Sequence();
        // At or below the band start, the bar drops to 0 at once and the returned sequence stays
        // empty.
        if (power <= _start)
        {
            _sld.value = 0;
        }
        else if (power >= _end || power > 50)
        {
            seqTween.Append(_sld.DOValue(1, 0.1f));
        }
        else
        {
            float value2 = (power - _start) / 10f;
            seqTween.Append(_sld.DOValue(value2, 0.1f));
        }
        return seqTween;
    }
}
