/*
 * Dialog that presents a newly obtained captain: a portrait that flips in, name, description, ship
 * type, sect, and skill items that fade and slide out to their positions. OnShow stores the
 * captain info and optional callback, then fills the view. The appoint button closes this dialog
 * and the recruit dialog and opens ship selection for the captain. OnClose clears skill highlights
 * and runs the callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class _D_CaptainGet : Dialog
{
    Text _name1;
    Transform _pic;
    Text _captainDesc;
    Button _appoint;
    GameObject _note;
    Canvas _canvasInfo;
    _CaptainStand _captainStand;
    List<_CaptainSkillItem2> _listCaptainSkills;
    /// <summary>
    /// These are target positions indexed by skill item index. DoSkillItemsAnime reads them by the
    /// same index, so the skill root is expected to have at most three children.
    /// </summary>
    readonly Vector2[] _posFor3Skills = { new Vector2(-268, 0), new Vector2(268, 0), new Vector2(0, 274) };
    float _tweenTime = 0.4f;

    Text _typeText;
    Image _typeIcon;
    Image _formationImg;
    JDText _textFormation;
    GameObject _leftInf;
    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Immediately; }
    }

    protected override void InitRef()
    {
        _name1 = transform.Find<Text>("Main/Title/Text_name");
        _pic = transform.Find("Main/Img_pic");
        _captainDesc = transform.Find<Text>("Main/Inf/Text_cidDesc");
        _appoint = transform.Find<Button>("Main/Btn_appoint");
        _note = transform.Find("Main/Text_note").gameObject;
        _canvasInfo = transform.Find<Canvas>("Main/Inf");
        _captainStand = new _CaptainStand(transform.Find("Main/Img_pic"), this);

        _formationImg = transform.Find<Image>("Main/LeftInf/UniqueArrtiAdd/icon");
        _textFormation = transform.Find<JDText>("Main/LeftInf/UniqueArrtiAdd/Text");

        _typeText = transform.Find<JDText>("Main/RightInf/CaptainType/TypeName");
        _typeIcon = transform.Find<Image>("Main/RightInf/CaptainType/TypeIcon");
        _leftInf = transform.Find<GameObject>("Main/LeftInf");
        
        _listCaptainSkills = new List<_CaptainSkillItem2>();
        Transform cellsRoot = transform.Find("Main/Inf/Skill");
        for (int i = 0, len = cellsRoot.childCount; i < len; i++)
        {
            _listCaptainSkills.Add(new _CaptainSkillItem2(cellsRoot.GetChild(i), (cid, sid) =>
            {
                DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
                {
                    for (int j = 0, jLen = _listCaptainSkills.Count; j < jLen; j++)
                    {
                        _listCaptainSkills[j].SetSelected(0);
                    }
                }).ShowMax(cid, sid);
                for (int j = 0, jLen = _listCaptainSkills.Count; j < jLen; j++)
                {
                    _listCaptainSkills[j].SetSelected(sid);
                }
            }));
        }
    }

    protected override void OnCreate()
    {
        _appoint.onClick.AddListener(() =>
        {
            Close();
            DialogManager.CloseDialog<_D_CaptainRecruit>();
            DialogManager.Show<_D_Top_SelectCaptainShip>().OnShow(_info.captain_id);
        });
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    /// <summary>
    /// Keeps the info canvas four orders above the dialog, so it draws on top; for example, zorder
    /// 100 gives 104.
    /// </summary>
    public override void OnChangeCanvasSortingOrder(int zorder)
    {
        _canvasInfo.sortingOrder = zorder + 4;
    }

    P_Captain _info;
    System.Action _ac;
    int _cid;

    public void OnShow(P_Captain info, System.Action ac = null)
    {
        // StartEffect runs first and blocks the close button until the portrait rotation ends.
        StartEffect();
        _info = info;
        _ac = ac;
        _cid = _info.captain_id;
        _captainStand.SetCaptainStand(_cid, null);
        
        Cfg.Captain.GetSkillData();
        cfg_captain cfgCaptain = Cfg.Captain.GetCaptainData(_cid);
        _name1.text = cfgCaptain.name;
        _captainDesc.text = cfgCaptain.description;

        // The dialog throws if the captain has no first skill at its level, and the rest of the
        // view is not filled.
        if (Cfg.Captain.GetFirstCaptainSkill(_cid, _info.captain_lv) == 0)
        {
            throw new System.Exception("find no skill cid=" + _cid + " lv=" + _info.captain_lv);
        }
        //  这里修改 临时的 要求 
        if (_cid == 1 || _cid == 2)
        {
            BtnClose.onClick.RemoveAllListeners();
            _note.SetActive(false);
        }
        else
        {
            BtnClose.onClick.SetListener(Close);
            _note.SetActive(true);
        }
        cfg_captain cfg = Cfg.Captain.GetCaptainData(_cid);
        int type = Cfg.Captain.GetCaptainShipType(_cid);
        _typeText.text = string.Format(Lang.Get("{0}舰长"), Cfg.Ship.GetShipTypeNameByType(type));
        _typeIcon.sprite = Cfg.Ship.GetShipTypeNewIcon(cfg.ship_type);

        RefreshSect();
        
        DoSkillItemsAnime();
        RefreshSkills(_cid);
    }

    /// <summary>
    /// The sect name is always set. The left panel with the sect icon shows only when the sect id
    /// is contained in the sect config.
    /// </summary>
    public void RefreshSect()
    {
        int sectId = Cfg.CaptSect.GetSectId(_cid);
        this._textFormation.text = Cfg.CaptSect.GetSectNameByCid(_cid);
        if (Cfg.CaptSect.ContainSect(sectId))
        {
            _leftInf.SetActive(true);
            _formationImg.sprite = Cfg.CaptSect.GetSectSprite(sectId);
        }
        else
        {
            _leftInf.SetActive(false);
        }
    }

    /// <summary>
    /// Slot i gets skills[i]. Any slot left empty gets the unique ship's skill when the captain is
    /// unique and its ship is available. With one skill and three slots, slots 1 and 2 would both
    /// get that skill.
    /// </summary>
    void RefreshSkills(int cid)
    {
        var skills = Cfg.Captain.GetCaptainSkillExcludeMetal(_cid).Keys.ToList();
        //  这里不需要判断专属舰长 
        for (int i = 0, len = _listCaptainSkills.Count; i < len; i++)
        {
            var item = _listCaptainSkills[i];
            int id = skills.Count > i ? skills[i] : 0;//  这里面默认技能已经存在 
            if (id == 0 && Cfg.Captain.IsUniqueCaptain(cid) &&
                Singleton<CaptainInfo>.Instance.IsUniqueShipAvaliable(_cid))
            {
                id = Cfg.Ship.GetUniqueDataByCaptainId(cid).skillId;
            }
            item.RefreshReview(_cid, id);
        }
    }

    void CloseSkillTips()
    {
        for (int i = 0, len = _listCaptainSkills.Count; i < len; i++)
        {
            _listCaptainSkills[i].SetSelected(0);
        }
    }

    /// <summary>
    /// Running tweens are killed before the reset, so a repeated OnShow restarts every item from
    /// the centre at alpha 0 instead of mixing with earlier tweens.
    /// </summary>
    void DoSkillItemsAnime()
    {
        for (int i = 0, len = _listCaptainSkills.Count; i < len; i++)
        {
            var item = _listCaptainSkills[i];
            DOTween.Kill(item.transform, false);
            DOTween.Kill(item.Group, false);
            item.transform.localPosition = Vector3.zero;
            item.Group.alpha = 0;
            item.Group.DOFade(1, _tweenTime);
            item.transform.DOLocalMove(_posFor3Skills[i], _tweenTime);
        }
    }



    /// <summary>
    /// The portrait starts turned 90 degrees on Y, so it is edge-on, and rotates back to 0 over 0.5
    /// seconds. The close button turns interactable again on completion.
    /// </summary>
    void StartEffect()
    {
        BtnClose.interactable = false;
        _pic.transform.localEulerAngles = new Vector3(0, 90, 0);

        _pic.transform.DOLocalRotate(Vector3.zero, 0.5f).OnComplete(() =>
        {
            BtnClose.interactable = true;
        });
    }

    /// <summary>
    /// The callback given to OnShow runs on every close, if one was passed.
    /// </summary>
    protected override void OnClose()
    {
        CloseSkillTips();
        if (_ac != null)
        {
            _ac();
        }
    }
}
