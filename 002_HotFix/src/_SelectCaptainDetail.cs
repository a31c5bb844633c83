/*
 * Three Unity UI views for picking captains and fleet chips. _SelectCaptainDetail fills a detail
 * panel for one captain: portrait, quality colours, capture status, ship and fleet, sect,
 * exclusive skill, and a row of skill items whose taps open a tip dialog and highlight the tapped
 * skill. _SelectCaptainItem is a list cell that can show an owned captain, an unowned captain
 * built from config data, a default head, or an empty slot, and it reports taps through a callback
 * carrying a captain id, or 0 to deselect. _SelectChipItem is a list cell for one chip; its
 * selected state comes from membership in a list the caller owns, and it resizes its height to fit
 * its description. Each class looks up its child objects once, in Awake or OnCreate, and its
 * Refresh methods rely on those cached references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Detail panel for a single captain. It is active only while it shows a captain, and CaptainId 0
/// means it is empty and hidden.
/// </summary>
public class _SelectCaptainDetail : JDBehaviour
{
    private Image _imgHead;
    private Image _imgQua;
    private Text _textName;
    private Text _textLv;

    private Image _imgFleetCornerBack;
    private Text _textFleetCorner;

    private Image _imgShipNameBack;
    private Text _textShipName;


    private Text _textCaptainStatue;
    private Transform _statueObj;

    /// <summary>
    /// One item per child of _skillRoot, in child order. Index 0 is the exclusive-skill slot, and
    /// indexes 1 and up show the regular skills.
    /// </summary>
    private List<_CaptainSkillItem2> _listCaptainSkills;
    private RectTransform _skillRoot;

    private JDText _textSect;
    private Image _iconSect;
    private JDText _textSectDesc;

    private JDText _textUniqueSkill;
    private GameObject _objSectBackShort;
    private GameObject _objSectBackLong;
    private GameObject _objUniqueSkill;

    public int CaptainId { get; private set; }

    public override void Awake()
    {
        base.Awake();
        _imgHead = transform.Find<Image>("Hero/Prop/ImageIcon");
        _imgQua = transform.Find<Image>("Hero/Prop/ImageQua");
        _textName = transform.Find<Text>("Hero/Prop/TextName");
        _textLv = transform.Find<Text>("Hero/Prop/TextLv", false);

        _imgFleetCornerBack = transform.Find<Image>("Hero/Prop/FleetBack", false);
        _textFleetCorner = transform.Find<Text>("Hero/Prop/FleetBack/FleetText", false);

        _imgShipNameBack = transform.Find<Image>("Hero/Prop/ShipNameBack", false);
        _textShipName = transform.Find<Text>("Hero/Prop/ShipNameBack/ShipName", false);
        
        _textCaptainStatue = transform.Find<Text>("Hero/Prop/Obj_statue/Text_statue",false);
        _statueObj = transform.Find<Transform>("Hero/Prop/Obj_statue", false);

        _textSect = transform.Find<JDText>("HeroText/Sect/Text");
        _textSectDesc = transform.Find<JDText>("HeroText/Attri/Viewport/Text");

        _textUniqueSkill = transform.Find<JDText>("HeroText/Skill/Text");

        _iconSect = transform.Find<Image>("HeroText/Sect/Image");
        _objSectBackLong = transform.Find<GameObject>("HeroText/Sect/Text0");
        _objSectBackShort = transform.Find<GameObject>("HeroText/Sect/Text1");
        _objUniqueSkill = transform.Find<GameObject>("HeroText/Skill");

        _listCaptainSkills = new List<_CaptainSkillItem2>();
        _skillRoot = transform.Find<RectTransform>("Skill");
        // The number of skill items is fixed here from the child count. RefreshSkills never adds
        // or removes items; it only fills the existing ones.
        for (int i = 0, max = _skillRoot.childCount; i < max; i++)
        {
            // Tapping a skill opens the tip dialog and then marks every item with the tapped skill
            // id, so only the matching item shows as selected. The dialog's close callback passes
            // 0 to every item, which clears the highlight again.
            _listCaptainSkills.Add(new _CaptainSkillItem2(_skillRoot.GetChild(i), (cid, sid) =>
            {
                DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
                {
                    for (int x = 0, xMax = _listCaptainSkills.Count; x < xMax; x++)
                    {
                        _listCaptainSkills[x].SetSelected(0);
                    }
                }).ShowMax(cid, sid);

                for (int j = 0, jMax = _listCaptainSkills.Count; j < jMax; j++)
                {
                    _listCaptainSkills[j].SetSelected(sid);
                }
            }));
        }
    }

    /// <summary>
    /// A positive id loads the captain and shows the panel. Zero or a negative id hides it through
    /// Clear. In both cases the skill highlight is reset so a tip from the previous captain does
    /// not stay marked.
    /// </summary>
    public void Refresh(int captainId)
    {
        if (captainId > 0)
        {
            P_Captain captainInfo = Singleton<CaptainInfo>.Instance.GetCaptInfo(captainId, false);
            RefreshCaptainUi(captainInfo);
        }
        else
        {
            RefreshBlank();
        }

        CloseSkillTips();
    }
    
    void RefreshCaptainUi(P_Captain captainInfo)
    {
        gameObject.SetActive(true);
        // CaptainId must be set first, because RefreshSkills, ShowSpShip and the sect lookups
        // below all read it.
        CaptainId = captainInfo.captain_id;

        _imgHead.sprite = Cfg.Captain.GetCaptainPhoto(CaptainId, 0);
        _textName.text = Cfg.Captain.GetCaptainName(CaptainId);
        _textName.color = _ColorConfig.GetQuaColor(captainInfo.qua);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(captainInfo.qua);

        RefreshSkills();
        // Capture status 1 or 2 replaces the name with a status label: 1 shows the captured text
        // and 2 shows the dead text. Any other status, or no capture info, shows the name.
        var shouldShowCaptainStatue = captainInfo.capture_info != null &&
            (captainInfo.capture_info.status == 1 || captainInfo.capture_info.status == 2);
        if (shouldShowCaptainStatue)
        {
            _textName.gameObject.SetActive(false);
            if (_textCaptainStatue != null)
            {
                _statueObj.gameObject.SetActive(true);
                if (captainInfo.capture_info.status == 1)
                {
                    _textCaptainStatue.text = Lang.Get("被俘");
                }
                else
                {
                    _textCaptainStatue.text = Lang.Get("死亡");
                }
            }
        }
        else
        {
            _textName.gameObject.SetActive(true);
            if (_statueObj != null) _statueObj.gameObject.SetActive(false);
        }
        
        // A nonzero ship_id shows the ship name, coloured by the ship record's quality, and the
        // captain level. With no ship, the ship plate and fleet corner are hidden and the level
        // text is blanked.
        if (captainInfo.ship_id != 0)
        {
            P_ShipInfo shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(captainInfo.ship_id);

            _imgShipNameBack.gameObject.SetActive(true);
            _textShipName.text = Cfg.Ship.GetShipName(captainInfo.ship_id);
            _textShipName.color = _ColorConfig.GetQuaColor(shipInfo.qua);
            _textLv.text = Lang.Get("Lv.{0}", captainInfo.captain_lv);

            // The fleet corner appears only when the ship belongs to a team. Its colour comes from
            // the quality that the team id maps to.
            if (shipInfo.team_id != 0)
            {
                _imgFleetCornerBack.gameObject.SetActive(true);
                
                int qua = GameRules.TeamIdToQua(shipInfo.team_id);
                _imgFleetCornerBack.color = _ColorConfig.GetQuaColorHSV(qua);
                _textFleetCorner.text = shipInfo.GetFixedFleetName();
            }
            else
            {
                _imgFleetCornerBack.gameObject.SetActive(false);
            }
        }
        else
        {
            _imgFleetCornerBack.gameObject.SetActive(false);
            _imgShipNameBack.gameObject.SetActive(false);
            _textLv.text = "";
        }

        // The sect name is looked up by captain id. The sect id then supplies the icon and
        // description, and an empty description falls back to generic text for captains without a
        // sect.
        _textSect.text = Cfg.CaptSect.GetSectNameByCid(CaptainId);
        var sectId = Cfg.CaptSect.GetSectId(CaptainId);
        _iconSect.sprite = Cfg.CaptSect.GetSectSprite(sectId);
        _textSectDesc.text = Cfg.CaptSect.GetCaptainSectDesc(sectId);
        if (string.IsNullOrEmpty(_textSectDesc.text))
        {
            _textSectDesc.text = Lang.Get("无流派舰长通常带有各流派通用的辅助能力，在战斗中同样发挥重要作用");
        }
        var data = Cfg.Ship.GetUniqueDataByCaptainId(CaptainId);
        // The exclusive-skill line has text only when the captain sits on its own exclusive ship,
        // meaning data.ship_id equals the captain's ship_id. Otherwise it is an empty string,
        // while the skill row stays visible whenever data exists.
        _textUniqueSkill.text = data == null || data.ship_id != captainInfo.ship_id 
            ? string.Empty
            : Lang.Get("激活专属技能<Color=#00ff00>[{0}]</Color>", Cfg.Captain.GetSkillName(data.skillId));
        // The sect background has two lengths. The long one is used when there is no
        // exclusive-skill row, and the short one is used when that row is shown beside it.
        if (data == null)
        {
            _objSectBackLong.SetActive(true);
            _objSectBackShort.SetActive(false);
            _objUniqueSkill.SetActive(false);
        }
        else
        {
            _objSectBackLong.SetActive(false);
            _objSectBackShort.SetActive(true);
            _objUniqueSkill.SetActive(true);
        }
    }

    /// <summary>
    /// True only when config marks the captain as unique and CaptainInfo reports its exclusive ship
    /// as available. This decides whether skill slot 0 is shown.
    /// </summary>
    bool ShowSpShip()
    {
        return Cfg.Captain.IsUniqueCaptain(CaptainId) &&
            Singleton<CaptainInfo>.Instance.IsUniqueShipAvaliable(CaptainId);
    }

    /// <summary>
    /// Slot 0 holds the exclusive skill or is hidden. Slot i, for i of 1 or more, shows skillList[i
    /// - 1], or 0 when the list runs out. Example: with 4 items and 2 skills, item 1 gets
    /// skillList[0], item 2 gets skillList[1], and item 3 gets 0 because 2 &gt;= 3 is false.
    /// </summary>
    void RefreshSkills()
    {
        //排除金属主题技能
        List<int> skillList = Cfg.Captain.GetCaptainSkillExcludeMetal(CaptainId, 0).Keys.ToList();
        
        _CaptainSkillItem2 item = _listCaptainSkills[0];
        var shouldShowUniqueSkill = ShowSpShip();
        if (shouldShowUniqueSkill)
        {
            item.transform.gameObject.SetActive(true);
            var uni = Cfg.Ship.GetUniqueDataByCaptainId(CaptainId);
            item.Refresh(CaptainId, uni.skillId);
        }
        else
        {
            item.transform.gameObject.SetActive(false);
        }
        for (int i = 1, max = _listCaptainSkills.Count; i < max; i++)
        {
            item = _listCaptainSkills[i];
            var skillId = skillList.Count >= i ? skillList[i - 1] : 0;
            item.Refresh(CaptainId, skillId);
        }
    }

    /// <summary>
    /// Passes 0 to every skill item's SetSelected, which removes the highlight from all of them.
    /// </summary>
    void CloseSkillTips()
    {
        for (int i = 0, max = _listCaptainSkills.Count; i < max; i++)
        {
            _listCaptainSkills[i].SetSelected(0);
        }
    }

    public void RefreshBlank()
    {
        Clear();
    }

    /// <summary>
    /// True after Clear, and before any positive-id Refresh.
    /// </summary>
    public bool IsEmpty()
    {
        return CaptainId == 0;
    }

    /// <summary>
    /// Resets the id, hides the whole panel, and clears the skill highlight so the next Refresh
    /// starts unmarked.
    /// </summary>
    public void Clear()
    {
        CaptainId = 0;
        gameObject.SetActive(false);
        CloseSkillTips();
    }
}

/// <summary>
/// Grid cell for choosing a captain. Row and Col are set through Init, and the cell reports choices
/// through _selectCallback.
/// </summary>
public class _SelectCaptainItem : ListItem
{
    private Image _imgHead;
    private Image _imgQua;
    private Text _textName;
    private Text _textLv;
    private Button _btnUnselect;
    private Button _btnSelect;
    private Button _btnTip;
    private GameObject _objFree;
    /// <summary>
    /// The "Prop" root doubles as a button covering the whole cell. It is active while the cell
    /// shows a captain, and _objFree is active while the cell is empty.
    /// </summary>
    private Button _btnBusy;

    private GameObject _notHaveFlag;
    
    private Image _imgFleetCornerBack;
    private Text _textFleetCorner;
    
    private Image _imgShipNameBack;
    private Text _textShipName;

    private Text _textCaptainStatue;
    private Transform _statueObj;

    public int Row;
    public int Col;

    /// <summary>
    /// Called with this cell's CaptainId to request selection, or with 0 to request deselection.
    /// Set to null while the cell cannot be picked.
    /// </summary>
    private Action<int> _selectCallback;
    
    private GameObject _objNotHave;

    public override void OnCreate()
    {
        _objFree = transform.Find("Empty").gameObject;
        _btnBusy = transform.Find<Button>("Prop");
        _imgHead = transform.Find<Image>("Prop/ImageIcon");
        _imgQua = transform.Find<Image>("Prop/ImageQua");
        _textName = transform.Find<Text>("Prop/TextName");
        _textLv = transform.Find<Text>("Prop/TextLv", false);
        _btnUnselect = transform.Find<Button>("Prop/BtnUnselect");
        _btnSelect = transform.Find<Button>("Prop/BtnSelect");
        _btnTip = transform.Find<Button>("Prop/Button", false);
        _imgFleetCornerBack = transform.Find<Image>("Prop/FleetBack", false);
        _textFleetCorner = transform.Find<Text>("Prop/FleetBack/FleetText", false);
        _imgShipNameBack = transform.Find<Image>("Prop/ShipNameBack", false);
        _textShipName = transform.Find<Text>("Prop/ShipNameBack/ShipName", false);
        _textCaptainStatue = transform.Find<Text>("Prop/Obj_statue/Text_statue",false);
        _statueObj = transform.Find<Transform>("Prop/Obj_statue", false);

        // A new cell starts in the empty state until Refresh or RefreshDefaultHead fills it.
        _objFree.SetActive(true);
        _btnBusy.gameObject.SetActive(false);

        // The not-owned flag and the not-owned overlay are optional children. Every later use
        // checks them for null.
        Transform flag = transform.Find("Prop/NotHaveFlag");
        if (flag != null)
        {
            _notHaveFlag = flag.gameObject;
        }

        Transform notHave = transform.Find("Prop/Obj_notHave");
        if (notHave != null)
        {
            _objNotHave = notHave.gameObject;
        }
        
        
        // OnSelectCaptain shows _btnUnselect while the cell is not selected, so a click on it asks
        // to select this captain.
        _btnUnselect.onClick.SetListener(() =>
        {
            if (_selectCallback != null && !Selected)
            {
                _selectCallback(CaptainId);
            }
        });
        // _btnSelect is visible only while the cell is selected, and a click on it asks to
        // deselect by sending 0.
        _btnSelect.onClick.SetListener(() =>
        {
            if (_selectCallback != null && Selected)
            {
                _selectCallback(0);
            }
        });
        // A click anywhere on the cell toggles: it selects when unselected and sends 0 when
        // selected.
        _btnBusy.onClick.SetListener(() =>
        {
            if (_selectCallback != null)
            {
                if (!Selected)
                {
                    _selectCallback(CaptainId);
                }
                else
                {
                    _selectCallback(0);
                }
            }
        });
        if (_btnTip != null)
        {
            _btnTip.onClick.AddListener(() =>
            {
                // Opens the captain card for whatever CaptainId the cell holds at click time.
                DialogManager.Show<_D_CaptainCard>().OnShow(CaptainId, false);
            });
        }
    }

    public int CaptainId { get; private set; }
    public bool Selected { get; private set; }

    public void Init(int row, int col)
    {
        Row = row;
        Col = col;
    }


    /// <summary>
    /// Three outcomes. An owned captain is taken from CaptainDic. An unowned captain is built from
    /// config when whetherToShowNoCaptain is true, or when it is unique and the overlay exists.
    /// Anything else becomes an empty slot with CaptainId 0.
    /// </summary>
    public void Refresh(int captainId, int selectId, int mode, Action<int> selectCallback, bool whetherToShowNoCaptain = false)
    {
        Dictionary<int, P_Captain> dic = MainContext.GetModule<CaptainInfo>().CaptainDic;
        if (dic.ContainsKey(captainId))
        {
            RefreshCaptainUi(dic[captainId], mode);
            // The not-owned overlay must be hidden before OnSelectCaptain runs, because that
            // method returns early while the overlay is active.
            if (_objNotHave != null)
            {
                _objNotHave.SetActive(false);
            }
            if (_notHaveFlag != null)
            {
                _notHaveFlag.SetActive(false);
            }
            // This must run after RefreshCaptainUi, because it compares selectId with the
            // CaptainId that RefreshCaptainUi just set.
            OnSelectCaptain(selectId);
            _selectCallback = selectCallback;
        }
        else
        {
            // An exclusive captain that is not owned is drawn from config data with the not-owned
            // overlay. It returns early with both buttons hidden and the callback cleared, so
            // it cannot be picked. This needs the overlay object to exist in the prefab.
            if (Cfg.Captain.IsUniqueCaptain(captainId) && !whetherToShowNoCaptain && _objNotHave != null)
            {
                RefreshCaptainUi(Cfg.Captain.GetCaptainData(captainId).ToCaptainInfo(), mode);
                if (_objNotHave != null)
                {
                    _objNotHave.SetActive(true);
                }
                _btnSelect.gameObject.SetActive(false);
                _btnUnselect.gameObject.SetActive(false);
                _selectCallback = null;
                Selected = false;
                return;
            }

            if (_statueObj != null)
            {
                _statueObj.gameObject.SetActive(false);
            }
            if (_objNotHave != null)
            {
                _objNotHave.SetActive(false);
            }

            // With whetherToShowNoCaptain, an unowned captain is drawn from config with the
            // not-owned flag and stays selectable, because the callback is kept and the overlay
            // was hidden above.
            if (whetherToShowNoCaptain)
            {
                if (_notHaveFlag != null)
                {
                    _notHaveFlag.SetActive(true);
                }
                _objFree.SetActive(false);

                P_Captain pCaptain = Cfg.Captain.GetCaptainData(captainId).ToCaptainInfo();

                _selectCallback = selectCallback;
                RefreshCaptainUi(pCaptain,mode);
                OnSelectCaptain(selectId);
            }
            else
            {
                
                // Empty slot: the placeholder shows, and all three buttons are hidden, so no click
                // handler can fire.
                CaptainId = 0;
                _objFree.SetActive(true);
                _btnSelect.gameObject.SetActive(false);
                _btnUnselect.gameObject.SetActive(false);
                _btnBusy.gameObject.SetActive(false); 
            }
        }
    }

    /// <summary>
    /// Sets CaptainId and switches the cell from empty to filled. Only mode 0 goes on to refresh
    /// the ship name, level and fleet corner. Any other mode stops after the name and status.
    /// </summary>
    void RefreshCaptainUi(P_Captain captainInfo, int mode)
    {
        CaptainId = captainInfo.captain_id;
        _objFree.SetActive(false);
        _btnBusy.gameObject.SetActive(true);
        
        _imgHead.sprite = Cfg.Captain.GetCaptainPhoto(CaptainId, 0);
        _textName.text = Cfg.Captain.GetCaptainName(CaptainId);
        _textName.color = _ColorConfig.GetQuaColor(captainInfo.qua);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(captainInfo.qua);
        var shouldShowCaptainStatue = captainInfo.capture_info != null &&
            (captainInfo.capture_info.status == 1 || captainInfo.capture_info.status == 2);
        // The same capture-status rule as the detail panel: status 1 shows the captured label,
        // status 2 shows the dead label, and the name is hidden for both.
        if (shouldShowCaptainStatue)
        {
            _textName.gameObject.SetActive(false);
            if (_textCaptainStatue != null)
            {
                _statueObj.gameObject.SetActive(true);
                if (captainInfo.capture_info.status == 1)
                {
                    _textCaptainStatue.text = Lang.Get("被俘");
                }
                else
                {
                    _textCaptainStatue.text = Lang.Get("死亡");
                }
            }
        }
        else
        {
            _textName.gameObject.SetActive(true);
            if (_statueObj != null) _statueObj.gameObject.SetActive(false);
        }

        if (mode != 0)
        {
            return;
        }

        if (captainInfo.ship_id != 0)
        {
            P_ShipInfo shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(captainInfo.ship_id);

            _imgShipNameBack.gameObject.SetActive(true);
            _textShipName.text = Cfg.Ship.GetShipName(captainInfo.ship_id);
            _textShipName.color = _ColorConfig.GetQuaColor(shipInfo.qua);
            _textLv.text = Lang.Get("Lv.{0}", captainInfo.captain_lv);

            if (shipInfo.team_id != 0)
            {
                _imgFleetCornerBack.gameObject.SetActive(true);
                int qua = GameRules.TeamIdToQua(shipInfo.team_id);
                _imgFleetCornerBack.color = _ColorConfig.GetQuaColorHSV(qua);
                _textFleetCorner.text = shipInfo.GetFixedFleetName();
            }
            else
            {
                _imgFleetCornerBack.gameObject.SetActive(false);
            }
        }
        else
        {
            _imgFleetCornerBack.gameObject.SetActive(false);
            _imgShipNameBack.gameObject.SetActive(false);
            _textLv.text = "";
        }
    }

    /// <summary>
    /// Shows a default role head instead of a captain. The cell id is derived as defaultId - 10000;
    /// for example, 10003 gives 3, and selectId is compared against that derived value. The name is
    /// blanked and the frame uses quality 1.
    /// </summary>
    public void RefreshDefaultHead(int defaultId, int selectId, Action<int> selectCallback)
    {
        CaptainId = defaultId - 10000;
        _objFree.SetActive(false);
        _btnBusy.gameObject.SetActive(true);

        _imgHead.sprite = Cfg.Role.GetHeadIcon(defaultId, 0);
        _textName.text = "";
        _imgQua.color = _ColorConfig.GetQuaColorHSV(1);

        OnSelectCaptain(selectId);

        _selectCallback = selectCallback;
    }

    public void RefreshBlank()
    {
        Clear();
    }

    public bool IsEmpty()
    {
        return CaptainId == 0;
    }

    /// <summary>
    /// Selected is a plain comparison between CaptainId and selectId. It drives which of the two
    /// buttons is visible and whether the tip button shows.
    /// </summary>
    public void OnSelectCaptain(int selectId)
    {
        if (_objNotHave != null && _objNotHave.activeSelf)
        {
            //未拥有的舰长不能被选中
            return;
        }
        
        Selected = CaptainId == selectId;
        _btnSelect.gameObject.SetActive(Selected);
        _btnUnselect.gameObject.SetActive(!Selected);
        if (_btnTip != null)
        {
            _btnTip.gameObject.SetActive(Selected);
        }
    }

    /// <summary>
    /// Returns the cell to the empty placeholder and drops the callback and the selection, so a
    /// reused cell cannot report its old captain.
    /// </summary>
    public void Clear()
    {
        CaptainId = 0;
        Selected = false;
        _selectCallback = null;
        _objFree.SetActive(true);
        _btnBusy.gameObject.SetActive(false);
    }
}

/// <summary>
/// List cell for one fleet chip. It is selected when the chip is in the caller's selection list.
/// </summary>
public class _SelectChipItem : ListItem
{
    private Image _imgIcon;
    private Image _imgQua;
    private JDText _textName;
    private JDText _textDesc;
    private Button _btnUnselect;
    private Button _btnSelect;
    private P_FleetChipInfo _chipInfo;
    /// <summary>
    /// This holds the caller's list itself, not a copy, so Selected reflects later changes to that
    /// list. The buttons, however, update only when OnSelectChip is called.
    /// </summary>
    private List<P_FleetChipInfo> _selectChipList;

    private Image _imgFleetCornerBack;
    private JDText _textFleet;
    private JDText _textCount;
    private JDText _textCaptain;
    public RectTransform RectTransform { get; private set; }

    private int _teamId;

    public override void OnCreate()
    {
        _imgIcon = transform.Find<Image>("Icon/Img_icon");
        _imgQua = transform.Find<Image>("Icon/Img_qua");
        _textName = transform.Find<JDText>("Text_name");
        _textDesc = transform.Find<JDText>("Text/Text");
        _btnUnselect = transform.Find<Button>("Btn_remove");
        _btnSelect = transform.Find<Button>("Btn_add");
        _textCount = transform.Find<JDText>("Icon/TextCount");

        RectTransform = transform.GetComponent<RectTransform>();
        _imgFleetCornerBack = transform.Find<Image>("FleetBack");
        _textFleet = transform.Find<JDText>("FleetBack/FleetText");
        _textCaptain = transform.Find<JDText>("Text_Captain");
        // Both buttons pass the same chip, so the callback receives no add-or-remove flag. Each
        // click handler does nothing while no chip is set.
        _btnUnselect.onClick.SetListener(() =>
        {
            if (_selectCallback != null && _chipInfo != null)
            {
                _selectCallback(_chipInfo);
            }
        });
        _btnSelect.onClick.SetListener(() =>
        {
            if (_selectCallback != null && _chipInfo != null)
            {
                _selectCallback(_chipInfo);
            }
        });
    }

    public P_FleetChipInfo ChipInfo
    {
        get { return _chipInfo; }
    }

    public bool Selected
    {
        get
        {
            return _chipInfo != null && _selectChipList.Contains(_chipInfo);
        }
    }

    private Action<P_FleetChipInfo> _selectCallback;

    /// <summary>
    /// RefreshUi must set _chipInfo before OnSelectChip, because the button state is computed from
    /// Selected, which reads _chipInfo.
    /// </summary>
    public void Refresh(P_FleetChipInfo chipInfo, List<P_FleetChipInfo> selectChipList, int teamId, Action<P_FleetChipInfo> selectCallback)
    {
        _teamId = teamId;
        RefreshUi(chipInfo);
        OnSelectChip(selectChipList);
        _selectCallback = selectCallback;
    }

    public void RefreshUi(P_FleetChipInfo chipInfo)
    {
        _chipInfo = chipInfo;

        _imgIcon.sprite = Cfg.FleetChip.GetChipIcon(chipInfo.chip_id);
        _textName.text = Cfg.FleetChip.GetChipName(chipInfo.chip_id, chipInfo.lv, true);
        int qua = Cfg.FleetChip.GetQuality(chipInfo.chip_id);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(qua);
        _textName.color = _ColorConfig.GetQuaColor(qua);
        // The count badge is shown only for stacks larger than one, for example "x3" when num is
        // 3.
        _textCount.gameObject.SetActive(chipInfo.num > 1);
        if (_textCount.gameObject.activeSelf)
        {
            _textCount.text = string.Format("x{0}", chipInfo.num);
        }

        _textCaptain.text = Cfg.FleetChip.GetNeedCaptainDesc(chipInfo.captain_id);

        _textDesc.text = Singleton<FleetChipInfo>.Instance.GetChipAttriText(chipInfo, -1, false);
        // The row height follows the description text plus 120, and the width is unchanged. For
        // example, a preferred height of 80 gives a row height of 200.
        RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, _textDesc.preferredHeight + 120);

        // The fleet corner is shown only when the chip is assigned to a team, meaning team_id > 0.
        // Its colour and fleet name come from that team id.
        _imgFleetCornerBack.gameObject.SetActive(_chipInfo.team_id>0);
        if (_chipInfo.team_id > 0)
        {
            int fleetQua = GameRules.TeamIdToQua(_chipInfo.team_id);
            _imgFleetCornerBack.color = _ColorConfig.GetQuaColorHSV(fleetQua);
            _textFleet.text = Singleton<ShipYardInfo>.Instance.GetFleetNameOfPosByTeamId(_chipInfo.team_id);
        }
    }

    public void RefreshBlank()
    {
        Clear();
    }

    /// <summary>
    /// A null list is replaced with an empty list, so Selected can still test membership, and the
    /// chip then shows only the add button.
    /// </summary>
    public void OnSelectChip(List<P_FleetChipInfo> selectChipList)
    {
        _selectChipList = selectChipList;
        if (_selectChipList == null)
        {
            _selectChipList = new List<P_FleetChipInfo>();
        }
        _btnSelect.gameObject.SetActive(!Selected);
        _btnUnselect.gameObject.SetActive(Selected);
    }

    /// <summary>
    /// Only the data is dropped; texts and buttons keep their last state. Selected becomes false,
    /// and both click handlers stop calling back.
    /// </summary>
    public void Clear()
    {
        _chipInfo = null;
        _selectCallback = null;
    }
}
