/*
 * Renders one candidate ship in a fleet-picking list and turns a tap on its select button into the
 * matching deploy or swap request. OnCreate finds the child widgets by path and registers both
 * button listeners once. Refresh or RefreshMine then retarget the item by storing the ship id,
 * team id, slot position, the ship being replaced and the callbacks in fields that those listeners
 * read at click time. The select listener takes the first branch that matches: a custom callback,
 * a shield fleet, a mine fleet, team id -2, a ship in no team, or a ship already in another team.
 * SetBaseInfo draws the collapsed or expanded layout from _isExpand, which Refresh, SetExpand and
 * the expand button all set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using DG.Tweening;

public class _FleetSelectItem : ListItem
{
    /// <summary>
    /// Background heights for the collapsed and expanded layouts; SetBaseInfo changes only the
    /// height and keeps the current width.
    /// </summary>
    private const int LenNormal = 170;
    private const int LenExpan = 274;

    private Image _imageIcon;        //icon
    private Image _imageIconBg;      //icon背景
    private Image _imgShipType;      //战舰类型图片
    private Text _textName;         //名称
    private Text _textRobotNum;     //机器人总数
    private Image _imgTeamId;        //编队
    private Text _txtTeamId;
    private Button _btnSelect;       //选择 
    private Text _txtScore;            //评分
    private Text _txtInt;           //放技能需要攻击的次数
    private Button _btnExpand;      //展开.
    private RectTransform _rtBg;     //背景

    private GameObject _objText;

    /// <summary>
    /// These two arrays run in parallel in the order damage, shield, anti-air, hp, so index i of
    /// _sliderAttributes and _textValue refers to the same stat, as set up in OnCreate.
    /// </summary>
    private Slider[] _sliderAttributes;
    private Text[] _textValue;
    private Text _txtWeapon;

    private int _shipId;
    /// <summary>
    /// Ship now in the target slot for normal and shield fleets; null means the slot is empty, and
    /// the select handler then uses 0 as its id.
    /// </summary>
    private P_ShipInfo _replacedShip;
    /// <summary>
    /// Mine-fleet slot occupant; null and ship_id 0 are both treated as an empty slot.
    /// </summary>
    private P_ExploreShip _replacedMineShip; // 矿场特勤状态
    private P_ShipInfo _info;
    /// <summary>
    /// Receives the expanded ship id, or 0 on collapse; while it is null the expand button does
    /// nothing.
    /// </summary>
    private Action<int> _action;
    /// <summary>
    /// When set, it overrides every other branch of the select handler.
    /// </summary>
    private Action<int> _selectCallback;
    /// <summary>
    /// Target team; -2 and the ids FleetIds reports as shield or mine fleets each take their own
    /// deploy path.
    /// </summary>
    private int _teamId;
    private int _pos;
    private bool _isExpand = false;

    /// <summary>
    /// Set only by RefreshMine; it forces the mine-fleet path even when _teamId is not a mine fleet
    /// id.
    /// </summary>
    private bool _isMine = false;

    /// <summary>
    /// Must follow OnCreate, because it writes to the widgets found there. _info is dereferenced
    /// right away, so shipId must be a ship that FindShip returns. The item starts expanded only
    /// when showShipId equals shipId; with the default 0 it starts collapsed.
    /// </summary>
    public void Refresh(P_ShipInfo replacedShipInfo, int shipId, int teamid, Action<int> action, Action<int> selectCallback = null, int showShipId = 0, int pos = 0)
    {
        _shipId = shipId;
        _info = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
        _teamId = teamid;
        _action = action;
        _selectCallback = selectCallback;
        _pos = pos;
        _replacedShip = replacedShipInfo;
        _isExpand = _shipId == showShipId;
        _isMine = false;

        // The three placeholders become the ship level, the configured name and the ReformNum
        // entry indexed by star_lv.
        _textName.text = string.Format(Lang.Get("Lv.{0} {1} {2}"), _info.ship_lv, Cfg.Ship.GetShipName(_shipId), Constans.ReformNum[_info.star_lv]);
        _textName.color = _ColorConfig.GetQuaColor(Singleton<ShipYardInfo>.Instance.GetShipQua(_shipId));
        _imageIcon.sprite = Cfg.Ship.GetShipIcon(_shipId);
        _imageIconBg.color = _ColorConfig.GetQuaColorHSV(_info.qua);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(_info.type);
        // Shows hp_max as the total strength figure, tinted through a rich-text color tag.
        _textRobotNum.text = string.Format(Lang.Get("总兵力") + ": <color=#99FFFFFF>  {0}</color>", _info.hp_max);

        _txtScore.text = Lang.Get("评分 {0}", Cfg.Ship.GetShipScore(_shipId));
        _txtInt.text = string.Format(Lang.Get("攻击间隔{0}秒"), Cfg.Ship.GetShipAtkInterval(_info.ship_id));
        // Applies the expand state chosen above, so the height and the stat panel match _isExpand.
        SetBaseInfo();

        SetTeamIdImg(_info); //第二排是否需要编队显示

        ExposedUI.Expose(new S_ShipSetAtkBtn(_btnSelect, _shipId));
    }

    /// <summary>
    /// Shows the same display as Refresh, but for the mine fleet. It clears _selectCallback so the
    /// select handler cannot short-circuit, and sets _isMine so the mine branch runs whatever
    /// _teamId is. It does not make the ExposedUI call that Refresh makes.
    /// </summary>
    public void RefreshMine(P_ExploreShip replacedMineShip, int mineShipId, int teamid, Action<int> action, int showShipId = 0, int pos = 0)
    {
        _shipId = mineShipId;
        _info = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
        _teamId = teamid;
        _action = action;
        _selectCallback = null;
        _pos = pos;
        _replacedMineShip = replacedMineShip;
        _isExpand = _shipId == showShipId;
        _isMine = true;

        _textName.text = string.Format(Lang.Get("Lv.{0} {1} {2}"), _info.ship_lv, Cfg.Ship.GetShipName(_shipId), Constans.ReformNum[_info.star_lv]);
        _textName.color = _ColorConfig.GetQuaColor(Singleton<ShipYardInfo>.Instance.GetShipQua(_shipId));
        _imageIcon.sprite = Cfg.Ship.GetShipIcon(_shipId);
        _imageIconBg.color = _ColorConfig.GetQuaColorHSV(_info.qua);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(_info.type);
        _textRobotNum.text = string.Format(Lang.Get("总兵力") + ": <color=#99FFFFFF>  {0}</color>", _info.hp_max);

        _txtScore.text = Lang.Get("评分 {0}", Cfg.Ship.GetShipScore(_shipId));
        _txtInt.text = string.Format(Lang.Get("攻击间隔{0}秒"), Cfg.Ship.GetShipAtkInterval(_info.ship_id));
        SetBaseInfo();

        SetTeamIdImg(_info); //第二排是否需要编队显示
    }

    /// <summary>
    /// Called once from OnCreate. The lambdas read fields at click time, so later Refresh calls
    /// retarget them without adding listeners again.
    /// </summary>
    private void InitBtn()
    {
        _btnSelect.onClick.AddListener(delegate ()
        {
            // Both values are read when the button is clicked. A replaceShipId of 0 stands for an
            // empty target slot and decides below whether the unload prompt appears.
            int replaceShipId = _replacedShip == null ? 0 : _replacedShip.ship_id;
            P_ShipInfo info = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);

            if (_selectCallback != null)
            {
                _selectCallback(_shipId);
            }
            else if (FleetIds.IsShieldFleet(_teamId))
            { //舰队
                // For a shield fleet, an empty slot is filled directly. Otherwise a yes/no alert
                // picks the flag passed to ReplaceSdShip, 1 for Yes and 0 for No, and either
                // answer performs the swap.
                if (_replacedShip == null)
                {
                    Singleton<StarMeetingInfo>.Instance.PickUpSdShip(_pos, _shipId, new Action(() =>
                    {
                        MessageManager.Show(Lang.Get("成功上阵!"));
                        DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
                    }));
                }
                else
                {
                    var alert = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长、雷达和粒子矩阵全部卸下？"));
                    alert.SetYesCallback(() =>
                    {
                        Singleton<StarMeetingInfo>.Instance.ReplaceSdShip(_pos, _shipId, _replacedShip.ship_id, 1, new Action(() =>
                        {
                            MessageManager.Show(Lang.Get("成功上阵!"));
                            DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
                        }));
                        alert.Close();
                    });
                    alert.SetNoCallback(() =>
                    {
                        Singleton<StarMeetingInfo>.Instance.ReplaceSdShip(_pos, _shipId, _replacedShip.ship_id, 0, new Action(() =>
                        {
                            MessageManager.Show(Lang.Get("成功上阵!"));
                            DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
                        }));
                        alert.Close();
                    });
                }
            }
            else if (FleetIds.IsMineFleet(_teamId) || _isMine)
            { // 矿场特勤队
                // An empty mine slot is deployed into without any confirmation.
                if (_replacedMineShip == null || _replacedMineShip.ship_id == 0)
                {
                    Singleton<ExploreShipsInfo>.Instance.PutOnMineShip(_replacedMineShip, _shipId, delegate ()
                    {
                        DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
                        MessageManager.Show(Lang.Get("成功部署!"));
                    });
                }
                else
                {
                    string shipName = Cfg.Ship.GetShipName(_shipId);
                    var alert = Alert.YesNo(
                        Lang.Get("确定将 {0}替换{1}部署到特勤舰队吗？", shipName, Cfg.Ship.GetShipName(_replacedMineShip.ship_id)));
                    // Confirmation takes two steps. Yes on the replace prompt closes it and opens
                    // the unload prompt, whose answer becomes the 1 or 0 flag for ReplaceMineShip.
                    // No on the first prompt has no callback, so nothing is sent.
                    alert.SetYesCallback(() =>
                    {
                        alert.Close();
                        var alert2 = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长、雷达和粒子矩阵全部卸下？"));
                        alert2.SetYesCallback(() =>
                        {
                            Singleton<ExploreShipsInfo>.Instance.ReplaceMineShip(_replacedMineShip, _shipId, 1, delegate ()
                            {
                                DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
                                MessageManager.Show(Lang.Get("成功部署!"));
                            });
                            alert2.Close();
                        });
                        alert2.SetNoCallback(() =>
                        {
                            Singleton<ExploreShipsInfo>.Instance.ReplaceMineShip(_replacedMineShip, _shipId, 0, delegate ()
                            {
                                DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
                                MessageManager.Show(Lang.Get("成功部署!"));
                            });
                            alert2.Close();
                        });
                    });
                }
            }
            else if (_teamId == -2) //垫船上阵
            {
                // The training slot swaps by position with no confirmation, even when
                // replaceShipId is nonzero.
                Singleton<ShipDockInfo>.Instance.ChangeTrainingShip(_pos, replaceShipId, _shipId, new Action(() =>
                {
                    MessageManager.Show(Lang.Get("成功上阵!"));
                    DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
                }));
            }
            else if (info.team_id == 0)
            {
                // Reached when the chosen ship belongs to no team. In either base type, an
                // occupied slot brings up the unload alert, whose answer sets the flag passed to
                // SwitchToAtk; an empty slot sends flag 0 with no alert.
                if (_GameSceneManager.Instance.GetCurrentBaseType() == BaseType.MainWorld)
                {
                    if (replaceShipId != 0)
                    {
                        //交换战舰为空的情况不会弹出询问框
                        var dw = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长、雷达和粒子矩阵全部卸下？"));

                        dw.SetYesCallback(() =>
                        {
                            // Unlike the shield and mine paths, success here only shows a message
                            // and leaves the change dialog open.
                            Singleton<ShipYardInfo>.Instance.SwitchToAtk(_shipId, replaceShipId, _teamId, 1, delegate ()
                            {
                                MessageManager.Show(Lang.Get("成功上阵!"));
                            });
                            dw.Close();
                        });

                        dw.SetNoCallback(() =>
                        {
                            Singleton<ShipYardInfo>.Instance.SwitchToAtk(_shipId, replaceShipId, _teamId, 0, delegate ()
                            {
                                MessageManager.Show(Lang.Get("成功上阵!"));
                            });
                            dw.Close();
                        });
                    }
                    else
                    {
                        Singleton<ShipYardInfo>.Instance.SwitchToAtk(_shipId, replaceShipId, _teamId, 0, delegate ()
                        {
                            MessageManager.Show(Lang.Get("成功上阵!"));
                        });
                    }
                }
                else
                {
                    if (replaceShipId != 0)
                    {
                        //交换战舰为空的情况不会弹出询问框
                        var dw = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长、雷达和粒子矩阵全部卸下？"));

                        dw.SetYesCallback(() =>
                        {
                            Singleton<ShipYardInfo>.Instance.SwitchToAtk(_shipId, replaceShipId, _teamId, 1, delegate ()
                            {
                                MessageManager.Show(Lang.Get("成功上阵!"));
                            });
                            dw.Close();
                        });

                        dw.SetNoCallback(() =>
                        {
                            Singleton<ShipYardInfo>.Instance.SwitchToAtk(_shipId, replaceShipId, _teamId, 0, delegate ()
                            {
                                MessageManager.Show(Lang.Get("成功上阵!"));
                            });
                            dw.Close();
                        });
                    }
                    else
                    {
                        Singleton<ShipYardInfo>.Instance.SwitchToAtk(_shipId, replaceShipId, _teamId, 0, delegate ()
                        {
                            MessageManager.Show(Lang.Get("成功上阵!"));
                        });
                    }
                }


            }
            else
            {
                //没有替补船的弹出提示上阵的确认
                if (replaceShipId == 0)
                {
                    // The chosen ship is already in another team. The prompt names its current
                    // team, the ship and the target team; only Yes sends SwitchToAtk, with flag 0.
                    var alert = Alert.YesNo(Lang.Get("确定将 舰队{0}的{1}上阵到舰队{2}吗？",
                        Singleton<ShipYardInfo>.Instance.GetTeamCustomName(info.team_id),
                        Cfg.Ship.GetShipName(_shipId),
                        Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_teamId)
                        )
                        );
                    alert.SetYesCallback(() =>
                        {
                            Singleton<ShipYardInfo>.Instance.SwitchToAtk(_shipId, replaceShipId, _teamId, 0, delegate ()
                            {
                                MessageManager.Show(Lang.Get("成功上阵!"));
                            });
                            alert.Close();
                        });
                }
                else
                {
                    // The four placeholders take the target team, the replaced ship, the chosen
                    // ship's team and the chosen ship; {1} appears again on the second line.
                    var alert = Alert.YesNo(Lang.Get("确定将 舰队{0}的{1} 更换为舰队{2}的{3}么？\n更换后 {1}将在舰队{2}上阵",
                        Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_teamId),
                        Cfg.Ship.GetShipName(_replacedShip.ship_id),
                        Singleton<ShipYardInfo>.Instance.GetTeamCustomName(info.team_id),
                        Cfg.Ship.GetShipName(_shipId)
                        )
                        );
                    alert.SetYesCallback(() =>
                        {
                            Singleton<ShipYardInfo>.Instance.SwitchToAtk(_shipId, replaceShipId, _teamId, 0, delegate ()
                            {
                                MessageManager.Show(Lang.Get("成功上阵!"));
                            });
                            alert.Close();
                        });
                }
            }
        });

        _btnExpand.onClick.AddListener(delegate ()
        {
            if (_action != null)
            {
                // Example: the collapsed item for ship 1005 becomes expanded, showShipId is 1005
                // and _action(1005) follows; a second click sends 0.
                _isExpand = _isExpand ? false : true;
                int showShipId = _isExpand ? _shipId : 0;
                // The item is resized before _action is called, so its height is already updated
                // when the owner reacts.
                SetBaseInfo();

                _action(showShipId);
            }
        });
    }

    /// <summary>
    /// A team_id of 0 hides the badge. Any other id shows it, tinted by the quality colour
    /// GameRules maps that team id to and labelled with the ship's fixed fleet name.
    /// </summary>
    private void SetTeamIdImg(P_ShipInfo info) //第二排是否需要编队
    {
        P_ShipInfo tmpInfo = info;
        if (tmpInfo.team_id == 0)
        {
            _imgTeamId.gameObject.SetActive(false);
        }
        else
        {
            _imgTeamId.gameObject.SetActive(true);
            int qua = GameRules.TeamIdToQua(tmpInfo.team_id);
            _imgTeamId.color = _ColorConfig.GetQuaColorHSV(qua);
            _txtTeamId.text = info.GetFixedFleetName();
        }
    }

    /// <summary>
    /// Expands this item only when its ship id matches; any other id, including 0, collapses it.
    /// Example: SetExpand(1005) on the items for 1005 and 1007 leaves only 1005 open.
    /// </summary>
    public void SetExpand(int shipId)
    {
        _isExpand = _shipId == shipId;
        SetBaseInfo();
    }

    /// <summary>
    /// The expanded layout shows the stat panel at height 274; the collapsed layout hides it at
    /// 170.
    /// </summary>
    private void SetBaseInfo()
    {
        if (_isExpand)
        {
            _objText.SetActive(true);
            _rtBg.sizeDelta = new Vector2(_rtBg.sizeDelta.x, LenExpan);

            // The stat numbers come from GetShipBaseInfo for the ship's config id, while the
            // slider fills come from the ship's trait config, so bar length and number can differ.
            P_ShipInfo info = Singleton<ShipYardInfo>.Instance.GetShipBaseInfo(_info.ship_id);

            cfg_battle_ship cfgShipCfg = Cfg.Ship.GetPlayerShipData(_info.ship_id);
            cfg_ship_trait attr_cfg = Cfg.Ship.GetShipTrait(cfgShipCfg.ship_trait);

            // Trait values are percentages, so fire 80 gives 0.8. Unity's Slider clamps
            // normalizedValue into 0..1, so any value above 100 shows a full bar.
            float per_damage = attr_cfg.fire / 100f;
            float per_shield = attr_cfg.shield / 100f;
            float per_antiaircraft = attr_cfg.anti_aircraft / 100f;
            float per_hp = attr_cfg.hp_max / 100f;

            _txtWeapon.text = info.GetEquipTypeName() + "：";
            _textValue[0].text = info.GetFirePower().ToString();
            _textValue[1].text = info.shield.ToString();
            _textValue[2].text = info.anti_aircraft.ToString();
            _textValue[3].text = info.hp_max.ToString();
            _sliderAttributes[0].normalizedValue = per_damage;
            _sliderAttributes[1].normalizedValue = per_shield;
            _sliderAttributes[2].normalizedValue = per_antiaircraft;
            _sliderAttributes[3].normalizedValue = per_hp;
        }
        else
        {
            _objText.SetActive(false);
            _rtBg.sizeDelta = new Vector2(_rtBg.sizeDelta.x, LenNormal);
        }
    }

    /// <summary>
    /// Must run before Refresh or RefreshMine. It finds every widget by path below this item and
    /// ends with InitBtn, so each item gets its listeners once.
    /// </summary>
    public override void OnCreate()
    {
        _imageIcon = transform.Find<Image>("Busy/Icon/Icon");
        _imageIconBg = transform.Find<Image>("Busy/Icon/Bg");
        _imgShipType = transform.Find<Image>("Busy/ImagesIcon/ImagesIcon");
        _textName = transform.FindText("Busy/Text_Name");
        _textRobotNum = transform.FindText("Busy/Num");
        _btnSelect = transform.FindButton("Busy/Btn_01");
        _imgTeamId = transform.Find<Image>("Image_01");
        _txtTeamId = transform.Find<Text>("Image_01/Text");
        _txtScore = transform.Find<Text>("Busy/Icon/Text");
        _txtInt = transform.Find<Text>("Busy/ImagesTime/Text");

        _sliderAttributes = new Slider[4] {
            transform.Find<Slider>("Text/Loading/Slider_damage"),
            transform.Find<Slider>("Text/Loading/Slider_shield"),
            transform.Find<Slider>("Text/Loading/Slider_antiair"),
            transform.Find<Slider>("Text/Loading/Slider_hp")
        };
        _textValue = new Text[4]
        {
            transform.Find<Text>("Text/Loading/Slider_damage/Text"),
            transform.Find<Text>("Text/Loading/Slider_shield/Text"),
            transform.Find<Text>("Text/Loading/Slider_antiair/Text"),
            transform.Find<Text>("Text/Loading/Slider_hp/Text"),
        };

        _txtWeapon = transform.Find<Text>("Text/Text_note/TextType");

        _btnExpand = transform.Find<Button>("");
        _rtBg = transform.Find<RectTransform>("");

        // Root of the stat panel, which SetBaseInfo shows or hides by _isExpand.
        _objText = transform.Find("Text").gameObject;

        InitBtn();
    }

}
