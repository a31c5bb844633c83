/*
 * Shows a captain's preview, driven by a cid passed to OnShow. OnShow plays a turn-in on the
 * picture that blocks the close button until it ends, then fills in the name, description, ship
 * type, ownership notice and sect panel. It also restarts the skill-slot animation and assigns
 * skill ids to the slots. Clicking a slot opens a skill tip and marks that skill as selected on
 * every slot, and the selection is cleared when the tip closes and when this dialog closes.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_CaptainPreview : Dialog
{
    /// <summary>
    /// Target local positions for the skill slots, indexed by child order under Main/Inf/Skill.
    /// DoSkillItemsAnime indexes this array directly, so the skill root can hold at most three
    /// children.
    /// </summary>
    private readonly Vector2[] _posFor5Skills = new Vector2[] { new Vector2(-268f, 0f), new Vector2(268f, 0f), new Vector2(0, 274) };

    private Text _name1;
    private Transform _pic;
    private Text _captainDesc;
    private Text _previewNotice;
    private Canvas _canvasInfo;
    private _CaptainStand _captainStand;
    private List<_CaptainSkillItem2> _listCaptainSkills;
    private Text _typeText;
    private Image _typeIcon;

    private Image _formationImg;
    private JDText _textFormation;
    GameObject _leftInf;
    private int _cid;
    private float _tweenTime = .4f;

    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.Immediately;
        }
    }

    protected override void InitRef()
    {
        _name1 = transform.Find<Text>("Main/Title/Text_name");
        _pic = transform.Find("Main/Img_pic");
        _captainDesc = transform.Find<Text>("Main/Inf/Text_cidDesc");
        _canvasInfo = transform.Find<Canvas>("Main/Inf");
        _previewNotice = transform.Find<Text>("Main/Inf/Image/Text_title");

        _captainStand = new _CaptainStand(transform.Find("Main/Img_pic"), this);

        _formationImg = transform.Find<Image>("Main/LeftInf/UniqueArrtiAdd/icon");
        _textFormation = transform.Find<JDText>("Main/LeftInf/UniqueArrtiAdd/Text");

        _typeText = transform.Find<JDText>("Main/RightInf/CaptainType/TypeName");
        _typeIcon = transform.Find<Image>("Main/RightInf/CaptainType/TypeIcon");

        _leftInf = transform.Find<GameObject>("Main/LeftInf");

        _listCaptainSkills = new List<_CaptainSkillItem2>();
        Transform skillRoot = transform.Find("Main/Inf/Skill");
        for (int i = 0, cnt = skillRoot.childCount; i < cnt; ++i)
        {
            // Each slot's callback marks the clicked sid on all slots, so that matching slots look
            // selected. The tip's close callback resets every slot to 0.
            _listCaptainSkills.Add(new _CaptainSkillItem2(skillRoot.GetChild(i), (cid, sid) =>
            {
                DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() => {
                    for (int j = 0, m = _listCaptainSkills.Count; j < m; ++j)
                    {
                        _listCaptainSkills[j].SetSelected(0);
                    }
                }).ShowMax(cid, sid);
                for (int j = 0, m = _listCaptainSkills.Count; j < m; ++j)
                {
                    _listCaptainSkills[j].SetSelected(sid);
                }
            }));

        }
    }

    public override bool IsFullScreen() { return false; }

    protected override void OnCreate()
    {
    }

    public override void OnChangeCanvasSortingOrder(int zorder)
    {
        // Places the info canvas four orders above the dialog, so a dialog order of 100 puts it at
        // 104.
        _canvasInfo.sortingOrder = zorder + 4;
    }

    public void OnShow(int cid)
    {
        StartEffect();
        _cid = cid;
        _captainStand.SetCaptainStand(_cid);
        var skillExcepts = Cfg.Captain.GetSkillData();

        cfg_captain data = Cfg.Captain.GetCaptainData(_cid);
        _name1.text = data.name;
        _captainDesc.text = data.description;

       
        var captain = Cfg.Captain.GetCaptainData(cid);
        var shipType = Cfg.Captain.GetCaptainShipType(cid);
        _typeText.text = string.Format(Lang.Get("{0}舰长"), Cfg.Ship.GetShipTypeNameByType(shipType));
        _typeIcon.sprite = Cfg.Ship.GetShipTypeNewIcon(captain.ship_type);

        // Owned captains always get the acquired notice. Otherwise put_in_type 2 selects the
        // female preview title and any other value selects the plain preview title.
        if (Singleton<CaptainInfo>.Instance.ContainsCapt(_cid))
        {
            _previewNotice.text = Lang.Get("女舰长已获得");
        }
        else
        {
            _previewNotice.text = captain.put_in_type == 2 ? Lang.Get("女舰长预览") : Lang.Get("舰长预览");
        }
        RefreshSect();
       
        DoSkillItemsAnime();
        RefreshSkills(_cid);

    }

    public void RefreshSect()
    {
        var sectType = Cfg.CaptSect.GetSectId(_cid);
        _textFormation.text = Cfg.CaptSect.GetSectNameByCid(_cid);

        // The sect name text is set in every case, but the left panel, with its icon, is shown
        // only when the sect id exists in the sect config.
        if (Cfg.CaptSect.ContainSect(sectType))
        {
            _leftInf.SetActive(true);
            _formationImg.sprite = Cfg.CaptSect.GetSectSprite(sectType);
        }
        else
        {
            _leftInf.SetActive(false);
        }
    }
    #region 

    private void RefreshSkills(int cid)
    {
        // Slot i takes the i-th key of the skill map, or 0 once the keys run out. When the captain
        // is unique and its unique ship is available, any slot left at 0 is given the unique
        // ship's skill instead. For example, two keys and three slots means slot 2 shows that
        // skill.
        List<int> skillIds = Cfg.Captain.GetCaptainSkillExcludeMetal(_cid, 0).Keys.ToList();

        for (int i = 0, cnt = _listCaptainSkills.Count; i < cnt; ++i)
        {
            _CaptainSkillItem2 item = _listCaptainSkills[i];

            int skillId = skillIds.Count > i ? skillIds[i] : 0;

            if (skillId == 0 && Cfg.Captain.IsUniqueCaptain(cid)
                && CaptainInfo.Instance.IsUniqueShipAvaliable(_cid))
                skillId = Cfg.Ship.GetUniqueDataByCaptainId(cid).skillId;
            item.Refresh(_cid, skillId);
        }
    }

    private void CloseSkillTips()
    {
        for (int i = 0, cnt = _listCaptainSkills.Count; i < cnt; ++i)
        {
            _listCaptainSkills[i].SetSelected(0);
        }
    }

    #endregion

    #region  动画
    private void DoSkillItemsAnime()
    {
        for (int i = 0, cnt = _listCaptainSkills.Count; i < cnt; ++i)
        {
            _CaptainSkillItem2 skillItem = _listCaptainSkills[i];
            // Running tweens are killed before the reset, so a re-show during the animation does
            // not leave old tweens fighting the new ones. Each slot then fades in and moves from
            // the center to its position over 0.4 seconds.
            skillItem.transform.DOKill();
            skillItem.Group.DOKill();
            skillItem.transform.localPosition = Vector3.zero;
            skillItem.Group.alpha = 0;

            skillItem.Group.DOFade(1, _tweenTime);
            skillItem.transform.DOLocalMove(_posFor5Skills[i], _tweenTime);
        }
    }
    #endregion

    #region AboutEffect
    private void StartEffect()
    {
        BtnClose.interactable = false;

        //抖动特效
        _pic.transform.localEulerAngles = new Vector3(0, 90, 0);
        _pic.transform.DOLocalRotate(Vector3.zero, .5f, RotateMode.Fast)
            .OnComplete(() => { BtnClose.interactable = true; });
    }

    #endregion

    protected override void OnClose()
    {
        CloseSkillTips();
    }
}
