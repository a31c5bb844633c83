/*
 * One row of a production queue list, for either a real slot or a placeholder slot built by the
 * tab. OnCreate must run first: it finds the child panels, texts, slider and buttons, then wires
 * the buttons and two global event listeners that OnDestroy removes. Refresh stores the owning
 * team and the slot data, and DoRefresh picks the visible panel from the slot's state and fills in
 * name, time, progress and buttons. Subclasses supply the product name, and DoRefresh casts the
 * row to _soldierProduceListItem or _MatProduceItem for the Wait and Use states.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public abstract class ProduceListItem : ListItem
{
    [Tooltip("生产状态的列表项")]
    protected GameObject _busy;
    [Tooltip("空闲状态的列表项")]
    protected GameObject _free;
    [Tooltip("扩建生产队列")]
    protected GameObject _extend;
    [Tooltip("操作项")]
    protected GameObject _normal;
    [Tooltip("正在生产的产品名称")]
    protected Text _name;
    [Tooltip("生产完成剩余时间")]
    protected Text _leftTime;
    [Tooltip("生产加速按钮")]
    protected Button _btnSpeedUp;
    [Tooltip("生产收获按钮")]
    protected Button _btnHarvest;
    [Tooltip("扩建队列按钮")]
    protected Button _bteExtend;
    /// <summary>
    /// Label under the extend panel; DoRefresh writes either the extend offer or, in the Tip state,
    /// the unlock level into it.
    /// </summary>
    protected Text _bteExtendCount;
    /// <summary>
    /// Progress bar whose value is the elapsed fraction of the slot's total time, set by
    /// RefreshTime.
    /// </summary>
    public Slider _slider;
    public Color _colorOk;
    public Color _colorResLack;

    /// <summary>
    /// Slot shown by this row; placeholder slots carry only a state and a building position, so
    /// their other fields keep default values.
    /// </summary>
    [HideInInspector]
    public P_ProduceItem _info;

    /// <summary>
    /// Queue team the slot belongs to; the harvest, speed-up and extend handlers act on it.
    /// </summary>
    private ProduceTeamInfo _produce;

    [HideInInspector]
    public SoldierProduceInfo _soldierProduce;

    /// <summary>
    /// Text used as the product part of the name label, before the green count.
    /// </summary>
    protected abstract string GetProductionName(P_ProduceItem info);

    /// <summary>
    /// Both references are replaced before redrawing, so the button handlers, which read these
    /// fields when clicked, always act on the latest slot.
    /// </summary>
    public virtual void Refresh(ProduceTeamInfo produceList, P_ProduceItem info)
    {
        _produce = produceList;
        _info = info;
        DoRefresh();
    }

    /// <summary>
    /// Every child path must exist, because Transform.Find returns null and reading gameObject from
    /// it throws. InitButtons runs last since it needs the found buttons.
    /// </summary>
    public override void OnCreate()
    {
        _busy = transform.Find("Busy").gameObject;
        _free = transform.Find("Free").gameObject;
        _extend = transform.Find("Extend").gameObject;
        _normal = transform.Find("normal").gameObject;
        _name = transform.Find<Text>("Busy/TextName");
        _leftTime = transform.Find<Text>("Busy/TextLeftTime");
        _btnSpeedUp = transform.Find<Button>("Busy/BtnSpeedup");
        _btnHarvest = transform.Find<Button>("Busy/ButtonHarvest");
        _bteExtend = transform.Find<Button>("Extend/Button");
        _bteExtendCount = transform.Find<Text>("Extend/Text_01");
        _slider = transform.Find<Slider>("Busy/Slider");
        // Unity's Color channels use a 0 to 1 scale, so components above 1 are outside that range.
        _colorOk = new Color(0f, 255f, 51f, 255f);
        _colorResLack = Color.red;
        InitButtons();
    }

    /// <summary>
    /// Shows one of four panels: Busy, Finish and Wait share the busy panel, Extend and Tip share
    /// the extend panel, Use shows the normal panel and Free shows the free panel. Any other state
    /// throws.
    /// </summary>
    private void SetState(ProduceState state)
    {
        switch (state)
        {
            case ProduceState.Free:
                _busy.SetActive(false);
                _free.SetActive(true);
                _extend.SetActive(false);
                _normal.SetActive(false);
                return;
            case ProduceState.Busy:
                _busy.SetActive(true);
                _free.SetActive(false);
                _extend.SetActive(false);
                _normal.SetActive(false);
                return;
            case ProduceState.Finish:
                _busy.SetActive(true);
                _free.SetActive(false);
                _extend.SetActive(false);
                _normal.SetActive(false);
                return;
            case ProduceState.Extend:
            case ProduceState.Tip:
                _busy.SetActive(false);
                _free.SetActive(false);
                _extend.SetActive(true);
                _normal.SetActive(false);
                return;
            case ProduceState.Wait:
                _busy.SetActive(true);
                _free.SetActive(false);
                _extend.SetActive(false);
                _normal.SetActive(false);
                return;
            case ProduceState.Use:
                _busy.SetActive(false);
                _free.SetActive(false);
                _extend.SetActive(false);
                _normal.SetActive(true);
                return;
            default:
                throw new Exception("Undefiend produceState: " + _info.used.ToString());
        }
    }

    /// <summary>
    /// Rows at building position 28 keep whatever name they already had. For the others the label
    /// is the product name plus the count in green, e.g. product "A" with count 5 gives "A
    /// &lt;color=#00ff00&gt; 5&lt;/color&gt;".
    /// </summary>
    private void RefreshName()
    {
        if (_info.building_pos != 28)
        {
            _name.text = GetProductionName(_info) + " <color=#00ff00> " + _info.count.ToString() + "</color>";
        }
    }

    public void DoRefresh()
    {
        ProduceListItem item = this;
        // Every case ends with return or break, so nothing runs after the switch; a break only
        // skips the extra work done for particular building positions.
        switch (_info.used)
        {
            case ProduceState.Free:
                SetState(ProduceState.Free);
                return;
            case ProduceState.Busy:
            {
                SetState(ProduceState.Busy);
                RefreshName();
                RefreshTime(_info.left_time);
                // Written again after RefreshName, so rows at position 28, which RefreshName
                // skips, still get their name here.
                if (_name)
                {
                    _name.text = GetProductionName(_info) + " <color=#00ff00> " + _info.count.ToString() + "</color>";
                }
                _btnSpeedUp.gameObject.SetActive(true);
                _btnHarvest.gameObject.SetActive(false);
                // Only robot factory rows and rows at position 28 expose their speed-up button to
                // ExposedUI.
                if (Cfg.Building.IsRobotFactory(_info.building_pos))
                {
                    ExposedUI.Expose(new S_SolderEmploySpeedUpBtn(_btnSpeedUp));
                    return;
                }
                if (_info.building_pos == 28)
                {
                    ExposedUI.Expose(new S_SolderEmploySpeedUpBtn(_btnSpeedUp));
                    return;
                }
                break;
            }
            // A waiting slot has not started: the slider stays empty and locked, and no speed-up
            // or harvest is offered.
            case ProduceState.Wait:
                SetState(ProduceState.Wait);
                RefreshName();
                _btnSpeedUp.gameObject.SetActive(false);
                _btnHarvest.gameObject.SetActive(false);
                _leftTime.text = Lang.Get("等待前一队列完成");
                _slider.normalizedValue = 0f;
                _slider.interactable = false;
                ((_soldierProduceListItem)item).InitWait(_info);
                if (_name)
                {
                    _name.text = GetProductionName(_info) + " <color=#00ff00> " + _info.count.ToString() + "</color>";
                    return;
                }
                break;
            case ProduceState.Finish:
                SetState(ProduceState.Finish);
                RefreshName();
                _leftTime.text = Lang.Get("完成");
                // Sets left_time to zero on the shared slot object, not just on the display, so
                // later reads see the slot as done.
                _info.left_time = 0;
                _slider.normalizedValue = 1f;
                _slider.interactable = false;
                _btnSpeedUp.gameObject.SetActive(false);
                _btnHarvest.gameObject.SetActive(true);
                if (_name)
                {
                    // The reward text is read as comma-separated entries of "id|count", and only
                    // the first entry is shown; e.g. "1001|3,2002|1" shows item 1001's name with
                    // 3. Non-numeric parts make int.Parse throw FormatException.
                    if (!string.IsNullOrEmpty(_info.out_put_rewards))
                    {
                        int itemId = int.Parse(_info.out_put_rewards.Split(',')[0].Split(new char[]
                        {
                            '|'
                        })[0]);
                        int itemCount = int.Parse(_info.out_put_rewards.Split(',')[0].Split(new char[]
                        {
                            '|'
                        })[1]);
                        _name.text = Cfg.Item.GetItemName(itemId) + " <color=#00ff00> " + itemCount.ToString() + "</color>";
                        return;
                    }
                    _name.text = GetProductionName(_info) + " <color=#00ff00> " + _info.count.ToString() + "</color>";
                    return;
                }
                break;
            case ProduceState.Extend:
                SetState(ProduceState.Extend);
                // Robot factory rows show how much capacity one more queue adds, based on how many
                // queues were already added, and open the barracks extend dialog on click.
                if (Cfg.Building.IsRobotFactory(_info.building_pos))
                {
                    _bteExtendCount.text = string.Format(Lang.Get("氪晶扩建队列({0}+{1})"), Lang.Get("兵营容量"),
                        Cfg.RobotFactory.GetRobotIncreaseCap(_produce.AddedProduceListNum, _produce.BuildingPos));
                    _bteExtend.gameObject.SetActive(true);
                    _bteExtend.onClick.SetListener(() =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.Sfx, 9, 1.0f);
                        DialogManager.Show<_D_BarracksExtend>().OnShow(_produce, _info);
                    });
                    return;
                }
                // At position 28 the click checks the team's workshop limit first and only shows
                // an alert, not the dialog, once that limit is reached.
                if (_info.building_pos == 28)
                {
                    _bteExtendCount.text = Lang.Get("扩建队列");
                    _bteExtend.onClick.SetListener(delegate
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.Sfx, 9, 1.0f);
                        if (_produce.AddedProduceListNum >= _produce.MaxWorkShopIncreasedTeamNum)
                        {
                            Alert.Ok(Lang.Get("已经扩展到最大数目了！"), null);
                            return;
                        }
                        DialogManager.Show<_D_WorkShopExtend>().OnShow(_produce, _info);
                    });
                    return;
                }
                break;
            // The Use row gets its controls from the subclass, chosen by building type; rows at
            // other positions only switch panel.
            case ProduceState.Use:
                SetState(ProduceState.Use);
                if (Cfg.Building.IsRobotFactory(_info.building_pos))
                {
                    ((_soldierProduceListItem)item).InitUse();
                    return;
                }
                if (_info.building_pos == 28)
                {
                    ((_MatProduceItem)item).InitUse();
                    return;
                }
                break;
            // The Tip row has no extend button and only shows the building level at which the next
            // free queue unlocks, computed from the current level of this building.
            case ProduceState.Tip:
                SetState(ProduceState.Tip);
                _bteExtend.gameObject.SetActive(false);
                int buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(_info.building_pos);
                int queueLv = Cfg.RobotFactory.GetNextQueueLv(buildingLv, _info.building_pos);
                _bteExtendCount.text = string.Format(Lang.Get("免费扩建队列（兵营{0}级解锁）"), queueLv);
                return;
            default:
                throw new Exception("Undefiend produceState: " + _info.used.ToString());
        }
    }

    /// <summary>
    /// Button handlers read _produce and _info at click time, so they follow whatever Refresh
    /// stored last.
    /// </summary>
    private void InitButtons()
    {
        _btnHarvest.onClick.AddListener(() =>
        {
            // Soldier teams harvest and then, if the robot factory dialog is open, redraw it and
            // fly three batches of an icon from this button to the dialog's end point in screen
            // space. The sound plays right away, not in the callback.
            if (_produce.Type == ProduceType.Soldier)
            {
                _produce.HarvestWithAction(_info.id, delegate
                {
                    _D_RobotFactory instanceOfDialog = DialogManager.GetInstanceOfDialog<_D_RobotFactory>();
                    if (instanceOfDialog != null)
                    {
                        instanceOfDialog.OnShow(_info.building_pos, false);
                        Sprite eneryIcon = JDResources.Load<Sprite>("Item/icon_107");
                        if (DialogManager.GetDialogCamera() != null)
                        {
                            Vector3 pos = DialogManager.GetDialogCamera()
                                .WorldToScreenPoint(_btnHarvest.transform.position);
                            Vector3 endPos = DialogManager.GetDialogCamera()
                                .WorldToScreenPoint(instanceOfDialog._endTrans.position);
                            MessageManager.DoAnimInBatches2(eneryIcon, pos, endPos, new Vector3(52f, 52f), 3, 60f, null);
                        }
                    }
                });
                Game.Instance.AudioManager.PlaySound(AudioType.Sfx, 25, 1.0f);
                return;
            }
            // Workshop material teams redraw the open workshop dialog with -1 after harvesting;
            // any other team type harvests with no callback.
            if (_produce.Type == ProduceType.Mat)
            {
                _produce.HarvestWithAction(_info.id, delegate
                {
                    _D_Workshop instanceOfDialog2 = DialogManager.GetInstanceOfDialog<_D_Workshop>();
                    if (instanceOfDialog2 != null)
                    {
                        instanceOfDialog2.OnShow(-1);
                    }
                });
                return;
            }
            _produce.Harvest(_info.id, _info.building_pos, null);

        });
        _btnSpeedUp.onClick.AddListener(() =>
        {
            // Soldier teams pick a speed-up method in a dialog; other teams pay in item 10, priced
            // from the time left on this slot.
            if (_produce.Type == ProduceType.Soldier)
            {
                DialogManager.Show<_D_SelectSpeedUp>().OnShowSoldier(_info, _produce);
                return;
            }
            int timeDiamondCost = DataItem.GetGoldConsumeBuyTime(_produce.GetLeftTime(_info.id), _produce.Type, false);
            int AutoBuyID = 3;
            // Prompt 3 false means no confirmation: the speed-up is sent straight away if the
            // player has enough of item 10, and nothing happens otherwise.
            if (Uinfo.Instance.Prompt.GetValue(AutoBuyID) == false)
            {
                if (ItemHelper.IsCountEnough(10, timeDiamondCost))
                {
                    _produce.Speedup(_info.id, null);
                }
            }
            else
            {
                bool promptValue = Uinfo.Instance.Prompt.GetValue(AutoBuyID);
                var mAlert = _AlertWithPrompt.YesNo(
                    string.Format(Lang.Get("是否花费{0}{1}进行加速?"), timeDiamondCost, Cfg.Item.GetItemName(10)),
                    timeDiamondCost, promptValue, 0);
                // The prompt choice is saved whenever Yes is pressed, even if the player then
                // lacks the cost, and the alert closes in both branches.
                mAlert.SetYesCallbackWithPrompt(delegate
                {
                    Uinfo.Instance.Prompt.SetPrompt(AutoBuyID, mAlert.setPrompt);
                    if (ItemHelper.IsCountEnough(10, timeDiamondCost))
                    {
                        mAlert.Close();
                        _produce.Speedup(_info.id, null);
                    }
                    else
                    {
                        mAlert.Close();
                    }
                });
            }
        });
        // These global listeners are removed in OnDestroy when the row is destroyed.
        EventCenter.Instance.ConstructingFinish.AddListener(OnConstructingFinish);
        EventCenter.Instance.ServerBuffStateChange.AddListener(this.DoRefresh);
    }

    /// <summary>
    /// The building argument is ignored; the row just redraws with the team and slot it already
    /// holds.
    /// </summary>
    private void OnConstructingFinish(P_BuildingTeamInfo info)
    {
        Refresh(_produce, _info);
    }

    public override void OnDestroy()
    {
        EventCenter.Instance.ConstructingFinish.RemoveListener(OnConstructingFinish);
        EventCenter.Instance.ServerBuffStateChange.RemoveListener(this.DoRefresh);
        base.OnDestroy();
    }

    /// <summary>
    /// Time text is clamped to zero, but the slider uses the raw value; e.g. total 600 and left 150
    /// give 1 - 150/600 = 0.75.
    /// </summary>
    public void RefreshTime(int leftTime)
    {
        string strTime = GLobal.TimeFormat(Math.Max(leftTime, 0), true, true);
        _slider.normalizedValue = 1f - (leftTime / (float)_info.total_time);
        _leftTime.text = strTime;
    }

    public int GetTeamId()
    {
        return _info.id;
    }

    /// <summary>
    /// A row that was never given a slot counts as free here and as in use in IsUse.
    /// </summary>
    public bool IsFree()
    {
        return _info == null || _info.used == ProduceState.Free;
    }

    public bool IsUse()
    {
        return _info == null || _info.used == ProduceState.Use;
    }

    public ProduceState GetProduceState()
    {
        return _info.used;
    }

}
