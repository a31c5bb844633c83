/*
 * Presents the study panel for one nation tactic: its icon, description, required time,
 * tactic-point and energy counts, and a start button whose visibility depends on study state.
 * OnShow(id) caches the config row in _data and the id in _id, and the start button and the
 * resource listener both reuse them, so OnShow must be called before either fires. A start click
 * checks the needed item first and the cost item second, then asks StateTacticInfo to begin the
 * study and closes the panel in its callback. Any resource update while the panel is visible
 * re-runs OnShow, so the red and green counts follow the player's stock.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_StudyTactic : Dialog
{
    Image _icon;
    JDText _textStudyName;
    JDText _textOriginName;
    JDText _textNewName;
    GameObject _objNormalName;
    GameObject _objStudyingName;
    JDText _textDesc;
    JDText _textNeedTime;
    JDText _textNeedTacticPoint;
    JDText _textNeedEnergy;
    Button _btnStudy;
    GameObject _textWaitTips;
    GameObject _textFinishTips;

    cfg_nation_tactical _data;
    int _id;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _icon = transform.Find<Image>("Main/Equip/Icon/TechIcon");
        _textStudyName = transform.Find<JDText>("Main/Equip/Name1/01/Text");
        _textOriginName = transform.Find<JDText>("Main/Equip/Name2/01/Text");
        _textNewName = transform.Find<JDText>("Main/Equip/Name2/02/Text");
        _objNormalName = transform.Find("Main/Equip/Name1").gameObject;
        _objStudyingName = transform.Find("Main/Equip/Name2").gameObject;
        _textDesc = transform.Find<JDText>("Main/TextDesc/TextDesc");
        _textNeedTime = transform.Find<JDText>("Main/Btn/TextNeedTime");
        _textNeedTacticPoint = transform.Find<JDText>("Main/Btn/TextNeedTactic");
        _textNeedEnergy = transform.Find<JDText>("Main/Btn/TextNeedEnergy");
        _btnStudy = transform.Find<Button>("Main/Btn/ButtonStart");
        _textWaitTips = transform.Find("Main/Btn/TextWaitTips").gameObject;
        _textFinishTips = transform.Find("Main/Btn/TextFinishTips").gameObject;
    }

    protected override void OnCreate()
    {
        // 研究按钮点击
        _btnStudy.onClick.AddListener(() =>
        {
            // Only the first parsed entry of each config item string is checked.
            P_Item needItem = GlobalUtils.ParseItem(_data.need_item)[0];
            P_Item costItem = GlobalUtils.ParseItem(_data.cost_item)[0];

            // A shortfall in the needed item shows the tactic-point alert; a shortfall in the cost
            // item only skips the start call, with no further message from this handler.
            if (!ItemHelper.IsCountEnoughWithFalseHandle(needItem.id, needItem.count))
            {
                NeedMoreTacticPoint();
            }
            else
            {
                if (ItemHelper.IsCountEnoughWithFalseHandle(costItem.id, costItem.count))
                {
                    // The callback's argument is ignored, and the panel simply closes once the
                    // study call reports back.
                    Singleton<StateTacticInfo>.Instance.StartTacticStudy(_data.id, taeamList =>
                    {
                        Close();
                    });
                }
            }
        });

        // 刷新能量和战术点
        AddEvent(EventCenter.Instance.UpdateResInfo, () =>
        {
            // IsShowing keeps a hidden panel from redrawing, and _id is the id last passed to
            // OnShow.
            if (IsShowing)
            {
                OnShow(_id);
            }
        });
    }

    void NeedMoreTacticPoint()
    {
        // The same item name fills both {0} placeholders in the message.
        Alert.Ok(Lang.Get("{0}不足，请前往建造或研究队列获取更多{0}", Cfg.Item.GetItemName(ItemId.TacticPoint)));
    }

    internal void OnShow(int id)
    {
        _id = id;
        // _data is cached here because the click handler later reads need_item, cost_item and id
        // from it.
        _data = Cfg.StateTactic.GetStudyData(id);

        // 顶部图片
        _icon.sprite = Cfg.StateTactic.GetStudyIcon(id);

        // 描述
        _textDesc.text = Cfg.StateTactic.GetStudyDesc(id);

        // 底部
        _textNeedTime.text = Lang.Get("所需时间: {0}", GLobal.TimeFormat(_data.need_time));
        P_Item needItem = GlobalUtils.ParseItem(_data.need_item)[0];
        P_Item costItem = GlobalUtils.ParseItem(_data.cost_item)[0];
        var hadNeedItemCount = Singleton<BagInfo>.Instance.GetItemCount(needItem.id);
        int needItemCount = needItem.count;
        int needEnergy = costItem.count;
        long hadEnergy = Singleton<ResInfo>.Instance.Info.num_energy;

        // The held count is green when the bag holds at least the needed count and red otherwise.
        // For example, 30 held of 50 needed shows a red 30/50.
        _textNeedTacticPoint.text = Lang.Get("所需战术值: <Color=#{2}>{0}</Color>/{1}", hadNeedItemCount, needItemCount, hadNeedItemCount >= needItemCount ? "00FF33" : "ff3333");
        // Energy compares the player's num_energy with the cost item's count, and only the held
        // amount is coloured.
        _textNeedEnergy.text = string.Format(hadEnergy >= needEnergy ? "<Color=#00FF33>{0}</Color>/{1}" : "<Color=#ff3333>{0}</Color>/{1}", GLobal.NumFormat(hadEnergy), GLobal.NumFormat(needEnergy));

        // 是否在执行研究
        if (Singleton<StateTacticInfo>.Instance.IsTacticStudying())
        {
            _objNormalName.SetActive(false);
            _objStudyingName.SetActive(true);
            _textWaitTips.SetActive(true);
            _textFinishTips.SetActive(false);
            _btnStudy.gameObject.SetActive(false);
            _textOriginName.text = Lang.Get("{0} Lv.{1}", _data.name, _data.lv - 1);
            _textNewName.text = Lang.Get("{0} Lv.{1}", _data.name, _data.lv);
        }
        else
        {
            // The status picks which name block and which tips are visible, and only Unlock shows
            // the start button.
            var status = Singleton<StateTacticInfo>.Instance.GetTacticStudyStatus(id);
            _textFinishTips.SetActive(false);
            switch (status)
            {
                case TacticStudyStatus.Unlock:
                    _objNormalName.SetActive(true);
                    _objStudyingName.SetActive(false);
                    _textWaitTips.SetActive(false);
                    _btnStudy.gameObject.SetActive(true);
                    _textStudyName.text = Lang.Get("{0} Lv.{1}", _data.name, _data.lv);
                    break;

                case TacticStudyStatus.Studying:
                    _objNormalName.SetActive(false);
                    _objStudyingName.SetActive(true);
                    _textWaitTips.SetActive(true);
                    _btnStudy.gameObject.SetActive(false);
                    _textOriginName.text = Lang.Get("{0} Lv.{1}", _data.name, _data.lv - 1);
                    _textNewName.text = Lang.Get("{0} Lv.{1}", _data.name, _data.lv);
                    break;

                case TacticStudyStatus.Finished:
                    _objNormalName.SetActive(true);
                    _objStudyingName.SetActive(false);
                    _textWaitTips.SetActive(false);
                    _btnStudy.gameObject.SetActive(false);
                    // A finished tactic blanks the tactic-point and time texts and shows the
                    // finish tip in their place.
                    _textNeedTacticPoint.text = string.Empty;
                    _textNeedTime.text = string.Empty;
                    _textFinishTips.SetActive(true);
                    _textStudyName.text = Lang.Get("{0} Lv.{1}", _data.name, _data.lv);
                    break;

                // Any other status closes the panel and shows an alert, returning before anything
                // else is set.
                default:
                    Close();
                    Alert.Ok(Lang.Get("战术研究无法进行"));
                    return;
            }
        }
    }
}
