/*
 * Shows one research tech: its name (or the prerequisite and this level when it continues a
 * chain), description, base and buffed research time, step progress and up to two required
 * materials. OnShow fills everything and decides, from the time left after the robot talent,
 * whether the normal produce button or the one-click button appears. RefreshRes reloads the
 * material slots and also runs on every resource update. Both buttons first run CheckItemCondition
 * over the visible slots and only then ask the current base's tech production team to start,
 * playing a sound and closing on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Research : Dialog
{
    private UnityEngine.UI.Image _icon;
    private UnityEngine.UI.Text _textDesc;
    private GameObject _objName1;
    private GameObject _objName2;
    private UnityEngine.UI.Text _textName;
    private UnityEngine.UI.Text _textName1;
    private UnityEngine.UI.Text _textName2;
    private UnityEngine.UI.Text _textStep;
    private _EquipMatItem[] _items;
    private UnityEngine.UI.Button _btnProduce;
    private UnityEngine.UI.Button _btnOneClickProduce;
    private UnityEngine.UI.Text _textTime;
    private UnityEngine.UI.Text _textTotalTime;
    private GameObject _textSub;
    private UnityEngine.UI.Button _closeBtn;

    private cfg_tech _info;
    /// <summary>
    /// Remembered so a robot change can replay OnShow with the same arguments.
    /// </summary>
    private bool _show;
    /// <summary>
    /// Materials parsed from the tech's needitem string, reloaded in RefreshRes.
    /// </summary>
    private P_Item[] items;

    protected override void InitRef()
    {
        _icon = transform.Find<UnityEngine.UI.Image>("Main/Equip/Icon/TechIcon", true);
        _textDesc = transform.Find<UnityEngine.UI.Text>("Main/TextDesc/TextDesc", true);
        _objName1 = transform.Find("Main/Equip/Name").gameObject;
        _objName2 = transform.Find("Main/Equip/Name2").gameObject;
        _textName = transform.Find<UnityEngine.UI.Text>("Main/Equip/Name/Text", true);
        _textName1 = transform.Find<UnityEngine.UI.Text>("Main/Equip/Name2/01/Text", true);
        _textName2 = transform.Find<UnityEngine.UI.Text>("Main/Equip/Name2/02/Text", true);

        _textStep = transform.Find<UnityEngine.UI.Text>("Main/Equip/Icon/TextStep", true);
        _items = new _EquipMatItem[]
        {
            new _EquipMatItem(transform.Find("Main/Item/Item_01")),
            new _EquipMatItem(transform.Find("Main/Item/Item_02"))
        };
        _btnProduce = transform.Find<UnityEngine.UI.Button>("Main/Btn/Button", true);
        _textTime = transform.Find<UnityEngine.UI.JDText>("Main/Btn/TextTime", true);
        _textTotalTime = transform.Find<UnityEngine.UI.JDText>("Main/Btn/TextNeedTime", true);
        _textSub = transform.Find("Main/Btn/TextSub").gameObject;
        _closeBtn = transform.Find<UnityEngine.UI.Button>("CloseButton", true);

        _btnOneClickProduce = transform.Find<UnityEngine.UI.Button>("Main/Btn/BtnOneClickLvUp", true);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        InitListener();
    }

    private void InitListener()
    {
        _btnProduce.onClick.AddListener(() =>
        {
            if (!CheckItemCondition())
                return;

            ((TechProduceInfo)Uinfo.Instance.Produce.GetCurrntBaseTeam((int)Tags.TechBuild)).Produce(_info.tid, () =>
            {
                Game.Instance.AudioManager.PlaySound(AudioType.DialogTechUp);
                Close();
            });
        });

        _btnOneClickProduce.onClick.AddListener(() =>
        {
            if (!CheckItemCondition())
                return;

            ((TechProduceInfo)Uinfo.Instance.Produce.GetCurrntBaseTeam((int)Tags.TechBuild)).OneClickProduce(_info.tid, _info.blvPos, () =>
            {
                Game.Instance.AudioManager.PlaySound(AudioType.DialogTechUp);
                MessageManager.ShowTechTip(_info.tid);
                Close();
            });
        });

        EventCenter.Instance.UpdateResInfo.AddListener(RefreshRes);
        // A robot change can alter the talent time cut that decides which button is shown, so the
        // whole dialog is rebuilt.
        EventCenter.Instance.RobotChange.AddListener(() =>
        {
            OnShow(_info, _show);
        });
        _closeBtn.onClick.AddListener(Close);
    }
    // 检测道具是否足够
    private bool CheckItemCondition()
    {
        //检测是否拥有充足道具
        for (int i = 0; i < _items.Length; i++)
        {
            // Hidden slots are those RefreshRes left unused, so they are not checked.
            if (!_items[i].transform.gameObject.activeSelf)
                continue;

            var item = _items[i];
            int itemId = item.ItemId;
            int needCount = item.Count;
            // Ids up to 3 are treated as resources and counted through ResInfo; all others are
            // counted in the bag.
            long count = itemId <= 3 ? Singleton<ResInfo>.Instance.GetResNumWithWell((ResType)itemId) : Singleton<BagInfo>.Instance.GetItemCount(itemId);
            if (count < needCount)
            {
                if (DataItem.IsRes(itemId))
                {
                    DialogManager.Show<_D_JumpConfirm>().DoRes((ResType)itemId, needCount);
                }
                else
                {
                    _AlertYesNo alert = Alert.YesNo(Lang.Get("{0}数量不足{1},是否前去获取", Cfg.Item.GetItemName(itemId), needCount));
                    alert.SetYesCallback(() =>
                    {
                        DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(itemId, needCount);
                        alert.Close();
                    });
                }
                // Stops at the first shortage, so the player sees a single prompt.
                return false;
            }
        }
        return true;
    }


    public void OnShow(cfg_tech techInfo, bool show = true)
    {
        _info = techInfo;
        _show = show;

        // Registers the produce button with the exposure system under this tech id.
        ExposedUI.Expose<S_ResearchBtn>(new S_ResearchBtn(_btnProduce, techInfo.tid));
        // A tech with a prerequisite id and level above 1 shows two name rows: the prerequisite
        // with its level, then this tech.
        bool isGroup = _info.tidneed > 0 && _info.tlv > 1;
        _objName1.SetActive(!isGroup);
        _objName2.SetActive(isGroup);
        if (isGroup)
        {
            cfg_tech cfgNeed = Cfg.Tech.GetTechData(_info.tidneed);
            _textName1.text = string.Format(Lang.Get("{0} {1}"), Cfg.Tech.GetTechName(cfgNeed.tid), string.Format(Lang.Get("Lv.{0}"), cfgNeed.tlv));
            _textName2.text = string.Format(Lang.Get("{0} {1}"), Cfg.Tech.GetTechName(_info.tid), string.Format(Lang.Get("Lv.{0}"), _info.tlv));
        }
        else
        {
            _textName.text = string.Format(Lang.Get("{0} {1}"), Cfg.Tech.GetTechName(_info.tid), string.Format(Lang.Get("Lv.{0}"), _info.tlv));
        }
        string desc = Cfg.Tech.GetTechDesc(_info.tid);
        // 显示消耗能源描述
        if (_info.ttype == (int)Tags.Joylen ||
            _info.ttype == (int)Tags.TaxRecover ||
            _info.ttype == (int)Tags.TaxAttack ||
            _info.ttype == (int)Tags.TaxDefense)
        {
            desc += string.Format(" " + Lang.Get("每招募1K士兵消耗能源增加100"));
        }
        _textDesc.text = desc;
        // Base time shrinks by the tech-time buff: needtime 3600 with a buff of 0.5 gives 3600 /
        // 1.5 = 2400 seconds.
        float time = _info.needtime / (1f + Singleton<BuffInfo>.Instance.GetBaseTechTime(_GameSceneManager.Instance.GetCurrentBaseType()));
        _textTotalTime.text = Lang.Get("原始升级时间") + " " + GLobal.TimeFormat(_info.needtime, true);
        _textTime.text = Lang.Get("实际升级时间") + " " + GLobal.TimeFormat(time, true);
        _textStep.text = string.Format(Lang.Get("研究进度: {0}/{1}"), Uinfo.Instance.Tech.GetCurrentStep(_info.tid), _info.totalstep);
        _icon.sprite = Cfg.Tech.GetTechIcon(techInfo.tid);
        _btnProduce.gameObject.SetActive(show);
        _textSub.SetActive(!show);

        // The robot talent subtracts a flat amount after the buffed time has been displayed, so
        // the label shows the time before this cut.
        if (Singleton<TalentInfo>.Instance.GetTanlentInfo(BuffBotType.TechRobot) != null)
            time -= Singleton<TalentInfo>.Instance.GetTalentBuff(BuffBotType.TechRobot);

        // If the talent covers the whole time, e.g. 2400 minus 3000 gives -600, the one-click
        // button replaces the normal one; when show is false neither appears and the sub text is
        // shown instead.
        _btnProduce.gameObject.SetActive(show && time > 0);
        _btnOneClickProduce.gameObject.SetActive(show && time <= 0);

        RefreshRes();
    }

    private void RefreshRes()
    {
        // All slots are hidden first, then slot i shows parsed item i, so slots beyond the parsed
        // count stay hidden.
        items = GlobalUtils.ParseItem(_info.needitem);
        foreach (var i in _items)
        {
            i.transform.gameObject.SetActive(false);
        }
        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];

            _items[i].transform.gameObject.SetActive(true);
            _items[i].Refresh(item);
        }
    }
}
