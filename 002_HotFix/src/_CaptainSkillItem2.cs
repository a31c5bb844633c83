/*
 * Drives one skill slot in captain views. The constructor looks up the slot's child widgets and
 * wires the click. One of several Refresh modes then stores _cid, _skillId and _qua, sets Status
 * and toggles the lock tag, max tag and level badge. OnClick sends the callback either (cid,
 * skillId) or (skillId, qua), depending on whether _cid is zero. SetSelected marks the slot whose
 * _skillId matches.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 军师界面技能项控件
/// </summary>
public class _CaptainSkillItem2
{
    private readonly Image _imgSkill;
    private readonly Button _btnOnClick;
    private readonly GameObject _lockTag;
    private readonly GameObject _maxTag;
    public CanvasGroup Group;

    private readonly JDText _textUnlockLv;
    private readonly JDText _textLv;
    private readonly GameObject _objUnlockLvBack;
    private readonly GameObject _objLvBack;
    private readonly GameObject _objSelectedTag;


    /// <summary>
    /// Receives (cid, skillId) when _cid is nonzero and (skillId, qua) when _cid is zero; it may be
    /// null, which OnClick checks.
    /// </summary>
    private readonly Action<int, int> _callback;

    private int _cid;
    private int _skillId;
    /// <summary>
    /// Skill quality, shown as the level number and used for the max-growth check; in boss mode it
    /// is the callback's second argument.
    /// </summary>
    private int _qua;

    public GameObject gameObject
    {
        get { return transform.gameObject; }
    }

    public Transform transform;

    /// <summary>
    /// Set by every Refresh mode: None for an empty slot, Preview for display-only modes, Lock or
    /// Unlock for owned captains.
    /// </summary>
    public CaptainSkillStatus Status;

    public _CaptainSkillItem2(Transform trans, Action<int, int> callback)
    {
        transform = trans;

        _lockTag = transform.Find("LockTag").gameObject;
        _maxTag = transform.Find("TaskIcon/MaxTag").gameObject;
        _imgSkill = transform.Find<Image>("TaskIcon/Mask/Icon");
        Group = transform.GetComponent<CanvasGroup>();
        _btnOnClick = transform.GetComponent<Button>();

        _textUnlockLv = transform.Find<JDText>("LockTag/Text");
        _textLv = transform.Find<JDText>("TaskIcon/Lv/Text");
        _objUnlockLvBack = transform.Find("TaskIcon/Mask/Image").gameObject;
        _objLvBack = transform.Find("TaskIcon/Lv").gameObject;
        _objSelectedTag = transform.Find("TaskIcon/Selected").gameObject;

        _btnOnClick.onClick.AddListener(OnClick);

        _callback = callback;
    }

    /// <summary>
    /// 正常刷新
    /// </summary>
    public void Refresh(int cid, int skillId)
    {
        _cid = cid;
        _skillId = skillId;

        // A skill id of 0 marks an empty slot: it is hidden with Status None, and no other widgets
        // are touched.
        if (skillId == 0)
        {
            Status = CaptainSkillStatus.None;
            transform.gameObject.SetActive(false);
            return;
        }

        transform.gameObject.SetActive(true);
        var captainInfo = MainContext.GetModule<CaptainInfo>();
        var dataCaptain = Cfg.Captain;
        //技能图标
        _imgSkill.sprite = dataCaptain.GetCaptainSkillSprite(skillId);
        //判断非持有技能
        if (!captainInfo.CaptainDic.ContainsKey(cid))
        {
            Status = CaptainSkillStatus.Preview;
            _qua = Cfg.Captain.GetCaptainQuaMax(_cid);
            _maxTag.SetActive(true);
            if (_lockTag)
            {
                _lockTag.SetActive(true);
            }
            _textUnlockLv.gameObject.SetActive(false);
            _objUnlockLvBack.SetActive(false);
            _objLvBack.SetActive(false);
            _lockTag.SetActive(false);
            return;
        }
        var info = captainInfo.CaptainDic[cid];
        _qua = captainInfo.GetSkillQua(cid, skillId);
        int unlockLv = dataCaptain.GetSkillUnlockLv(cid, skillId);
        bool isSample = Singleton<CaptainInfo>.Instance.IsCaptainSample(cid);
        bool isQuaUnlock = !isSample || dataCaptain.IsCaptainSkillUnlockInSample(info.qua, skillId);
        // isLock being true means the skill is open and the lock tag is hidden. It needs
        // captain_lv at least unlockLv and, for sample captains, the quality check; e.g. unlockLv
        // 20 with captain_lv 25 on a non-sample captain gives true.
        var isLock = unlockLv <= info.captain_lv && isQuaUnlock;
        //如果是额外技能并且对应船还没有激活
        cfg_captain_ship data = Cfg.Captain.GetUniqueDataByCaptainId(cid);
        bool isExtraSkill = data != null && skillId == data.skillId;
        // An extra skill also opens when CaptainToShip maps this captain to data.ship_id; the OR
        // below lets that bypass the level rule.
        bool isUnlocked = isExtraSkill && Singleton<CaptainInfo>.Instance.CaptainToShip.ContainsKey(cid) && Singleton<CaptainInfo>.Instance.CaptainToShip[cid] == data.ship_id;
        isLock |= isUnlocked;
        if (_lockTag)
        {
            _lockTag.SetActive(!isLock);
        }
        //判断锁定
        if (_lockTag &&  _lockTag.activeSelf)
        {
            Status = CaptainSkillStatus.Lock;
            _maxTag.SetActive(false);
            _textUnlockLv.gameObject.SetActive(true);
            _objUnlockLvBack.SetActive(true);
            _objLvBack.SetActive(false);
            //未激活的额外技能、样本
            if (isExtraSkill || isSample)
            {
                _textUnlockLv.text = Lang.Get("未激活");
            }
            else
            {
                _textUnlockLv.text = Lang.Get("Lv.{0}", unlockLv);
            }
        }
        else
        {
            Status = CaptainSkillStatus.Unlock;
            _maxTag.SetActive(dataCaptain.IsSkillGrowMax(skillId, _qua));
            _textUnlockLv.gameObject.SetActive(false);
            _objUnlockLvBack.SetActive(false);
            _objLvBack.SetActive(true);
            // The number is hidden when the max tag is shown, so a maxed skill shows only the tag.
            _textLv.gameObject.SetActive(!_maxTag.activeSelf);
            _textLv.text = _qua.ToString();
        }
    }

    /// <summary>
    /// 刷新星际对决技能
    /// </summary>
    public void RefreshStarTravel(int cid, int skillId, int capLv, int capQua)
    {
        // Takes the level and quality from its arguments rather than CaptainDic. It skips the
        // empty-slot check, the object activation and the extra-skill ship check.
        _cid = cid;
        _skillId = skillId;
        var dataCaptain = Cfg.Captain;
        _qua = capQua;
        int unlockLv = dataCaptain.GetSkillUnlockLv(cid, skillId);
        bool isSample = Singleton<CaptainInfo>.Instance.IsCaptainSample(cid);
        bool isQuaUnlock = !isSample || dataCaptain.IsCaptainSkillUnlockInSample(_qua, skillId);
        var isLock = unlockLv <= capLv && isQuaUnlock;
        //技能图标
        _imgSkill.sprite = dataCaptain.GetCaptainSkillSprite(skillId);
        if (_lockTag)
        {
            _lockTag.SetActive(!isLock);
        }
        //判断锁定
        if (_lockTag && _lockTag.activeSelf)
        {
            Status = CaptainSkillStatus.Lock;
            _maxTag.SetActive(false);
            _textUnlockLv.gameObject.SetActive(true);
            _objUnlockLvBack.SetActive(true);
            _objLvBack.SetActive(false);
            // Non-sample captains show the unlock level; sample captains get the fixed label.
            if (!isSample)
            {
                _textUnlockLv.text = Lang.Get("Lv.{0}", unlockLv);
            }
            else
            {
                _textUnlockLv.text = Lang.Get("未激活");
            }
        }
        else
        {
            Status = CaptainSkillStatus.Unlock;
            _maxTag.SetActive(dataCaptain.IsSkillGrowMax(skillId, _qua));
            _textUnlockLv.gameObject.SetActive(false);
            _objUnlockLvBack.SetActive(false);
            _objLvBack.SetActive(true);
            _textLv.gameObject.SetActive(!_maxTag.activeSelf);
            _textLv.text = _qua.ToString();
        }
    }

    /// <summary>
    /// 回顾刷新
    /// </summary>
    public void RefreshReview(int cid, int skillId)
    {
        _cid = cid;
        _skillId = skillId;

        if (skillId == 0)
        {
            Status = CaptainSkillStatus.None;
            transform.gameObject.SetActive(false);
            return;
        }

        transform.gameObject.SetActive(true);
        var dataCaptain = Cfg.Captain;
        //技能图标
        _imgSkill.sprite = dataCaptain.GetCaptainSkillSprite(skillId);
        
        Status = CaptainSkillStatus.Preview;
        // Review shows each skill at GetSkillMaxQua with the max tag, and no lock or level badges.
        _qua = Cfg.Captain.GetSkillMaxQua(_cid, skillId);
        _maxTag.SetActive(true);
        if (_lockTag)
        {
            _lockTag.SetActive(true);
        }
        _textUnlockLv.gameObject.SetActive(false);
        _objUnlockLvBack.SetActive(false);
        _objLvBack.SetActive(false);

        _lockTag.SetActive(false);     
    }

    /// <summary>
    /// Boss window 刷新
    /// </summary>
    public void RefresBossMode(int skillId, int qua = 0)
    {
        // _cid is zeroed, so OnClick takes its second branch and passes (skillId, _qua).
        _cid = 0;
        _skillId = skillId;

        if (skillId == 0)
        {
            Status = CaptainSkillStatus.None;
            transform.gameObject.SetActive(false);
            return;
        }

        transform.gameObject.SetActive(true);
        var dataCaptain = Cfg.Captain;
        //技能图标
        _imgSkill.sprite = dataCaptain.GetCaptainSkillSprite(skillId);

        Status = CaptainSkillStatus.Preview;
        // qua 0 shows the skill as maxed with _qua 1; otherwise the max tag and the level badge
        // are exclusive, decided by IsSkillGrowMax.
        if (qua == 0)
        {
            _qua = 1;
            _maxTag.SetActive(true);
            _objLvBack.SetActive(false);
        }
        else
        {
            _qua = qua;
            bool isMax = dataCaptain.IsSkillGrowMax(skillId, _qua);
            _maxTag.SetActive(isMax);
            _objLvBack.SetActive(!isMax);
            _textLv.text = _qua.ToString();
        }

        if (_lockTag)
        {
            _lockTag.SetActive(true);
        }
        _textUnlockLv.gameObject.SetActive(false);
        _objUnlockLvBack.SetActive(false);

        _lockTag.SetActive(false);
    }

    /// <summary>
    /// 刷新解锁唯一技能
    /// </summary>
    public void RefresUniqueSkillMode(int cid,int skillId, int qua)
    {
        _cid = cid;
        _skillId = skillId;

        if (skillId == 0)
        {
            Status = CaptainSkillStatus.None;
            transform.gameObject.SetActive(false);
            return;
        }

        transform.gameObject.SetActive(true);
        var dataCaptain = Cfg.Captain;
        //技能图标
        _imgSkill.sprite = dataCaptain.GetCaptainSkillSprite(skillId);

        // Unlike boss mode, the level badge stays visible, and only its number hides when the
        // skill is maxed.
        Status = CaptainSkillStatus.Preview;
        _qua = qua;

        bool isMax = dataCaptain.IsSkillGrowMax(skillId, _qua);
        _maxTag.SetActive(isMax);

        if (_lockTag)
        {
            _lockTag.SetActive(true);
        }
        _textUnlockLv.gameObject.SetActive(false);
        _objUnlockLvBack.SetActive(false);

        _lockTag.SetActive(false);

        _objLvBack.SetActive(true);
        _textLv.gameObject.SetActive(!_maxTag.activeSelf);
        _textLv.text = _qua.ToString();
    }

    private void OnClick()
    {
        //正常技能
        if (_skillId != 0 && _cid != 0 && _callback != null)
        {
            _callback(_cid, _skillId);
        }
        //界限突破技能
        else if (_cid == 0 && _skillId != 0 && _callback != null)
        {
            _callback(_skillId, _qua);
        }
    }

    public void SetSelected(int selectSid)
    {
        // Only the slot whose _skillId equals selectSid shows the selected mark; passing 0 also
        // marks slots holding skill id 0.
        _objSelectedTag.SetActive(selectSid == _skillId);
    }
}
