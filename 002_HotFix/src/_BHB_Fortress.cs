/*
 * Drives one fortress node on the map: its name, attack and defence totals, ownership art and the
 * command buttons for a selected fleet. Init binds the widgets, wires five command buttons and
 * builds the button list, then hides everything. SetInfo stores the fixed fortress data, applies a
 * status through SetStatus and places the fleet anchor. SetStatus alone can later push new status
 * data through RefreshUI. ShowBtns decides which commands a given fleet may issue here and sets
 * _price. Each button sends the fortress position, its own command code and that price to
 * _BHB_MainMod.DoFleetCommand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _BHB_Fortress
{
    /// <summary>
    /// This cost is charged for assault, defence and sneak attack; plain attack and move stay at 0.
    /// </summary>
    private const int DEFAULT_PRICE = 10;
    /// <summary>
    /// Horizontal spacing of fleet markers; with 3 fleets, SetFleetPosition puts them at x = -80, 0
    /// and 80.
    /// </summary>
    private static readonly int FleetItemSize = 80;
    private static readonly Vector3 SCALE_FORTESS = new Vector3(1.0f, 1.0f, 1.0f);
    private static readonly Vector3 BLACKHOLE_SCALE = new Vector3(1.2f, 1.2f, 1.2f);
    /// <summary>
    /// Points missing from this table fall back to the entry for point 0 in SetInfo.
    /// </summary>
    private static readonly Dictionary<int, Vector3> FLEETANCHOR_POS = new Dictionary<int, Vector3>()//部队位置
    {
        {0, new Vector3(0, 120, 0) },
        {1, new Vector3(-16, 120, 0) },
        {2, new Vector3(16, 120, 0)},
        {3, new Vector3(0, 120, 0) },
    };

    P_BHB_Fortress _fortressInfo; //堡垒不能动的信息

    P_BHB_FortressStatus _statusInfo; //堡垒的状态

    Image _img_FRT;
    Image _img_State;
    _StateFlag _unionIcon;

    Image _iconAtk;
    Image _iconDef;
    Image _iconState;
    Text _txt_Name;
    Text _txt_AtkNum;
    Text _txt_DefNum;

    Button _btnMove;
    Button _btnAttack;
    Button _btnDefense;
    Button _btnSneakATK;
    Button _btnAssault;

    GameObject _effect;

    GameObject _priceTag;
    Text _txtPrice;

    Transform _fleetAnchor;
    ObjectGroup UI;
    Animator _effectAnim;

    Dictionary<int, _BHB_Fleet> _fleetList;

    List<Transform> _btnTransforms;

    /// <summary>
    /// Written by ShowBtns and read by every button handler, so a click sends the price of the last
    /// ShowBtns call, or 0 before the first one.
    /// </summary>
    int _price;

    /// <summary>
    /// Rebuilt on every ShowBtns call; only the buttons chosen there are switched on.
    /// </summary>
    List<Transform> _active_btns = new List<Transform>();

    public string FortressName
    {
        get;
        private set;
    }

    public void Init(ObjectGroup og)
    {
        UI = og;
        _img_FRT = UI.Get<Image>("planet");
        _img_State = UI.Get<Image>("state");
        _iconAtk = UI.Get<Image>("_iconAtk");
        _iconDef = UI.Get<Image>("_iconDef");
        _iconState = UI.Get<Image>("_iconState");
        _unionIcon = new _StateFlag(_iconState.transform);

        _txt_Name = UI.Get<Text>("name");
        _txt_AtkNum = UI.Get<Text>("atk");
        _txt_DefNum = UI.Get<Text>("def");

        _btnAttack = UI.Get<Button>("BtnAtk");
        _btnMove = UI.Get<Button>("BtnMove");
        _btnDefense = UI.Get<Button>("BtnDef");
        _btnSneakATK = UI.Get<Button>("BtnSneak");
        _btnAssault = UI.Get<Button>("BtnAssault");
        _priceTag = UI.Get<GameObject>("PriceTag");
        _txtPrice = UI.Get<Text>("_txtPrice");

        _effect = UI.Get<GameObject>("pfb_battle");
        _effect.AddComponent<EffectOrderUtil>();
        _effect.SetLayerToChildren(12);
        _effect.gameObject.SetActive(false);
        Transform _effectOccupy = GameObject.Instantiate(JDResources.Load<Transform>("PFB_Blackhole_Button_lighting"));
        _effectOccupy.SetParent(_img_State.transform, false);
        _effectOccupy.gameObject.AddComponent<EffectOrderUtil>();
        _effectOccupy.gameObject.SetLayerToChildren(12);
        _effectAnim = _effectOccupy.GetComponentInChildren<Animator>();
        _btnAttack.onClick.AddListener(() =>
        {
            JDDebug.Dump(_statusInfo, "status");
            // Command codes sent per button: attack 3, move 2, defence 4, sneak attack 5, assault
            // 6.
            _BHB_MainMod.Inst.DoFleetCommand(this._statusInfo.pos, 3, _price);
        });
        _btnMove.onClick.AddListener(() =>
        {
            _BHB_MainMod.Inst.DoFleetCommand(this._statusInfo.pos, 2, _price);
        });
        _btnDefense.onClick.AddListener(() =>
        {
            _BHB_MainMod.Inst.DoFleetCommand(this._statusInfo.pos, 4, _price);
        });
        _btnSneakATK.onClick.AddListener(() =>
        {
            _BHB_MainMod.Inst.DoFleetCommand(this._statusInfo.pos, 5, _price);
            
        });
        _btnAssault.onClick.AddListener(() =>
        {
            _BHB_MainMod.Inst.DoFleetCommand(this._statusInfo.pos, 6, _price);

        });
        // HideBtns walks this list, so all five buttons must be in it before Clean runs below.
        _btnTransforms = new List<Transform>()
        {
            _btnAttack.transform,
            _btnMove.transform,
            _btnDefense.transform,
            _btnSneakATK.transform,
            _btnAssault.transform
        };

        _fleetAnchor = UI.Get<Transform>("_fleetAnchor");
        _fleetList = new Dictionary<int, _BHB_Fleet>();
        // Clean calls HideBtns, which needs _btnTransforms and _priceTag, so this call must stay
        // last.
        Clean();
    }
    public void Clean()
    {
        _fleetList.Clear();
        HideBtns();
        UI.gameObject.SetActive(false);
        // HideBtns has already hidden all five buttons, including assault, which is not repeated
        // in this list.
        _btnAttack.gameObject.SetActive(false);
        _btnMove.gameObject.SetActive(false);
        _btnDefense.gameObject.SetActive(false);
        _btnSneakATK.gameObject.SetActive(false);
    }
    /// <summary>
    /// 清理所有部队
    /// </summary>
    public void ClearFleets()
    {
        _fleetList.Clear();
        HideBtns();
        _btnAttack.gameObject.SetActive(false);
        _btnMove.gameObject.SetActive(false);
        _btnDefense.gameObject.SetActive(false);
        _btnSneakATK.gameObject.SetActive(false);
    }


    public void AddFleet(_BHB_Fleet fleet)
    {
        fleet.SetPosition(_fleetAnchor);
        _fleetList.Add(fleet.GetID(), fleet);
        SetFleetPosition(_fleetList);
    }

    public void RemoveFleet(int id)
    {
        if (_fleetList.ContainsKey(id))
        {
            _fleetList.Remove(id);
        }
        SetFleetPosition(_fleetList);
    }

    /// <summary>
    /// 重新刷新所有部队位置
    /// </summary>
    /// <param name="fleetList"></param>
    public static void SetFleetPosition(Dictionary<int, _BHB_Fleet> fleetList)
    {
        int count = fleetList.Count;
        float posAnchl = FleetItemSize * (count - 1);
        int i = 0;
        foreach (var item in fleetList)
        {
            item.Value.SetPosX(-posAnchl * 0.5f + i * FleetItemSize);
            i++;
        }
    }



    void RefreshUI()
    {
        // The name has the form "[league name]description"; the description goes through Lang.Get,
        // so it is read from the fixed fortress info.
        FortressName = string.Format(Lang.Get("[{0}]{1}"), Singleton<ServerLeagueList>.Instance.GetLeagueName(_statusInfo.league_id), Lang.Get(_fortressInfo.desc));
        _txt_Name.text = FortressName;
        _txt_AtkNum.text = GLobal.NumFormat(_statusInfo.atk);
        _txt_DefNum.text = GLobal.NumFormat(_statusInfo.def);
        //攻防图标
        if (_statusInfo.atk == 0 || _statusInfo.def == 0)
        {
            _effect.gameObject.SetActive(false);
            _iconAtk.sprite = JDResources.Load<Sprite>("Icon/icon_229");
            _iconDef.sprite = JDResources.Load<Sprite>("Icon/icon_230");
        }
        else if (_statusInfo.atk > _statusInfo.def)
        {
            _effect.gameObject.SetActive(true);
            _iconAtk.sprite = JDResources.Load<Sprite>("Icon/icon_276");
            _iconDef.sprite = JDResources.Load<Sprite>("Icon/icon_277");
        }
        else
        {
            _effect.gameObject.SetActive(true);
            _iconAtk.sprite = JDResources.Load<Sprite>("Icon/icon_277");
            _iconDef.sprite = JDResources.Load<Sprite>("Icon/icon_276");
        }
        // Ownership code: 2 for the player's league, 3 for another league with id above 0,
        // otherwise 0. It selects the sprite names, e.g. "fortress2" and "state2", and drives the
        // animator's "state" value.
        int status = 0;
        if (_statusInfo.league_id == Singleton<PlayerInfo>.Instance.Info.league_id)
        {
            status = 2;
        }
        else if (_statusInfo.league_id > 0)
        {
            status = 3;
        }
        // Position 0 always uses the black-hole sprite, whatever the ownership code, and its state
        // image is scaled to 1.2 further down.
        if (_statusInfo.pos == 0)
        {
            _img_FRT.sprite = _BHB_MainMod.GetSprite("fortress_blackhole");
            _img_FRT.transform.localScale = SCALE_FORTESS;
        }
        else
        {
            _img_FRT.sprite = _BHB_MainMod.GetSprite("fortress" + status);
            _img_FRT.transform.localScale = SCALE_FORTESS;
        }
        _img_State.sprite = _BHB_MainMod.GetSprite("state" + status);
        _unionIcon.SetState(_statusInfo.league_id);
        _effectAnim.SetInteger("state", status);
        if (_statusInfo.pos == 0)
        {
            _img_State.transform.localScale = BLACKHOLE_SCALE;
        }
        else
        {
            _img_State.transform.localScale = Vector3.one;
        }

    }
    public void SetInfo(P_BHB_Fortress info, P_BHB_FortressStatus status)
    {
        _fortressInfo = info;
        // RefreshUI reads _fortressInfo.desc, so the fixed info must be assigned before the status
        // is applied.
        SetStatus(status);
        // The object is renamed from the point, e.g. "fortress3".
        this.UI.name = "fortress" + _fortressInfo.point.ToString();
        UI.gameObject.SetActive(true);
        Vector3 anchor;
        if (FLEETANCHOR_POS.TryGetValue(_fortressInfo.point, out anchor))
        {
            _fleetAnchor.localPosition = anchor;
        }
        else
        {
            _fleetAnchor.localPosition = FLEETANCHOR_POS[0];
        }
    }
    public void SetPosition(Transform anchor)
    {
        UI.transform.SetParent(anchor, false);
    }

    /// <summary>
    /// Returns the opposing force at this fortress: the attack total when the player's league holds
    /// it, otherwise the defence total.
    /// </summary>
    int GetHotileEnemy()
    {
        if (_statusInfo.league_id == Uinfo.Instance.Player.Info.league_id)
        {
            return _statusInfo.atk;
        }
       return _statusInfo.def;
    }

    /// <summary>
    /// Takes the selected fleet's position, its id and whether it is defending. It picks at most
    /// one button and its price, then shows the chosen button and the price tag.
    /// </summary>
    public void ShowBtns(int fleetpos, int fleetid, bool fleetindefense)
    {
        // Every call starts from a clean state: all buttons hidden, the list emptied and the price
        // reset to 0.
        HideBtns();
        _active_btns.Clear();
        _price = 0;
        int leagueId = Uinfo.Instance.Player.Info.league_id;
        // A fleet already at this fortress can only assault, and only while an opposing force is
        // present.
        if (fleetpos == this._statusInfo.pos)//在城堡
        {
            if (GetHotileEnemy() > 0)//有敌军
            {
                _active_btns.Add(_btnAssault.transform);
                _price = DEFAULT_PRICE;
            }
        }
        else
        {
            if (_statusInfo.league_id == leagueId)//攻防的阵列目标
            {
                // For the player's own fortress, an outer fleet (position 3 or less) that is not
                // defending is offered defence at a price. In this branch the fleet's position
                // already differs from the fortress, so the Move checks always pass.
                if (fleetpos <= 3)//外围
                {
                    if (!fleetindefense)
                    {
                        _active_btns.Add(_btnDefense.transform);
                        _price = DEFAULT_PRICE;
                    }
                    else
                    {
                        if (this._statusInfo.pos != fleetpos)
                        {
                            _active_btns.Add(_btnMove.transform);
                        }

                    }
                }
                else
                {
                    if (_statusInfo.pos != fleetpos)
                    {
                        _active_btns.Add(_btnMove.transform);
                    }
                }
            }
            else//是敌对军团
            {
                // At an enemy fortress, a defending fleet gets the free attack; any other fleet
                // gets the priced sneak attack.
                if (fleetindefense)//如果是防守则要生成攻击按钮
                {
                    _active_btns.Add(_btnAttack.transform);
                }
                else
                {
                    _active_btns.Add(_btnSneakATK.transform);
                    _price = DEFAULT_PRICE;
                }
            }
        }
        for (int i = 0; i < _active_btns.Count; i++)
        {
            _active_btns[i].gameObject.SetActive(true);
        }
        // HideBtns hid the tag earlier, so it only reappears when a priced command was chosen.
        if (_price > 0)
        {
            _priceTag.SetActive(true);
            _txtPrice.text = _price.ToString();
        }
    }
    public void HideBtns()
    {
        for (int i = 0; i < _btnTransforms.Count; i++)
        {
            _btnTransforms[i].gameObject.SetActive(false);
        }
        _priceTag.SetActive(false);
    }

    public P_BHB_FortressStatus GetStatus()
    {
        return this._statusInfo;
    }

    /// <summary>
    /// The caller replaces the status and redraws; SetInfo must have run at least once so that
    /// _fortressInfo is set.
    /// </summary>
    public void SetStatus(P_BHB_FortressStatus status)
    {
        this._statusInfo = status;
        RefreshUI();
    }
}
