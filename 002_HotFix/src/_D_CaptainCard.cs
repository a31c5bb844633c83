/*
 * Dialog that shows a captain's card: name coloured by maximum quality, portrait, ship type,
 * description, recruit state, medal progress, and optionally the captain's unique ship and that
 * ship's skill. InitRef creates one skill item per child of the skill content. Each item opens a
 * skill tip and highlights the chosen skill on every item. OnShow stores the cid and flag before
 * anything else, because RefreshSkills and ShowSpShip read those fields, then clears the
 * highlights and fills the rest of the card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class _D_CaptainCard : Dialog
{
    Text _nameText;
    Text _descText;
    Text _typeText;
    Image _icon;
    Image _typeIcon;
    Image _quaImg;
    JDText _textCaptainLock;
    Text _sumNameText;
    Text _sumDesText;
    Image _iconPatch;
    Text _textPatchCount;
    GameObject _objUniqueShip;
    JDText _textShipName;
    Image _iconShipType;
    Image _iconShipQua;
    Image _iconShip;
    bool _showSpShip;
    /// <summary>
    /// Slot 0 is kept for the unique ship's skill, and slots from 1 on show the captain's own
    /// skills (see RefreshSkills).
    /// </summary>
    List<_CaptainSkillItem2> _listCaptainSkills;
    RectTransform _skillRoot;
    int _qua;
    int _cid;
    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _nameText = transform.Find<JDText>("Main/TextName");
        _descText = transform.Find<JDText>("Main/DescText");
        _typeText = transform.Find<JDText>("Main/TextType");
        _icon = transform.Find<Image>("Main/Icon/Img_icon");
        _typeIcon = transform.Find<Image>("Main/TypeIcon");
        _quaImg = transform.Find<Image>("Main/Icon/Qua");
        _sumNameText = transform.Find<JDText>("Main/SumNameText");
        _sumDesText = transform.Find<JDText>("Main/SumNameText/SummonDesc");
        _textCaptainLock = transform.Find<JDText>("Main/LockCaptain/Text");
        _textPatchCount = transform.Find<Text>("Main/Patch/Text");
        _iconPatch = transform.Find<Image>("Main/Patch/Icon/Img_icon");
        _objUniqueShip = transform.Find("Main/Ship").gameObject;
        _iconShip = transform.Find<Image>("Main/Ship/Img_icon");
        _iconShipType = transform.Find<Image>("Main/Ship/ImageType");
        _iconShipQua = transform.Find<Image>("Main/Ship/Img_qua");
        _textShipName = transform.Find<JDText>("Main/Ship/TextName");
        _listCaptainSkills = new List<_CaptainSkillItem2>();
        _skillRoot = transform.Find<RectTransform>("Main/Skill/Scroll View/Viewport/Content");
        // The number of skill items is fixed by how many children the prefab's content has.
        for (int i = 0, len = _skillRoot.childCount; i < len; i++)
        {
            // A click marks every item with the clicked sid. The tip's close callback passes 0 to
            // clear the mark again.
            _listCaptainSkills.Add(new _CaptainSkillItem2(_skillRoot.GetChild(i), (cid, sid) =>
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

    public void OnShow(int cid, bool showSpShip = false)
    {
        // These must be set first, because RefreshSkills and later ShowSpShip read _cid and
        // _showSpShip.
        _cid = cid;
        _showSpShip = showSpShip;
        RefreshSkills();

        CloseSkillTips();

        bool isHave = Singleton<CaptainInfo>.Instance.CaptainDic.ContainsKey(cid);
        // _qua is the configured maximum quality and drives the name colour. haveQua is the owned
        // quality, or 0 when not owned, and drives the frame colour.
        _qua = Cfg.Captain.GetCaptainQuaMax(cid);
        int haveQua = isHave ? Singleton<CaptainInfo>.Instance.CaptainDic[cid].qua : 0;

        //  名字颜色 
        _nameText.text = string.Format("<color=#{0}>{1}</color>", Cfg.Item.GetItemQuaColor_FF(_qua), Cfg.Captain.GetCaptainName(cid));
        //  图片 
        _icon.sprite = Cfg.Captain.GetCaptainPhoto(cid);
        
        cfg_captain cfgCaptain = Cfg.Captain.GetCaptainData(cid);
        _typeIcon.sprite = Cfg.Ship.GetShipTypeNewIcon(cfgCaptain.ship_type);
        //  品质颜色 
        _quaImg.color = _ColorConfig.GetQuaColorHSV(haveQua);
        //  类型 
        int shipType = Cfg.Captain.GetCaptainShipType(cid);
        _typeText.text = string.Format(Lang.Get("{0}舰长"), Cfg.Ship.GetShipTypeNameByType(shipType));
        //  描述 
        _descText.text = Cfg.Captain.GetCaptainDesc(cid);
        //  品质 
        _quaImg.gameObject.SetActive(isHave);
        _textCaptainLock.text = isHave ? Lang.Get("已招募") : Lang.Get("未招募");
        //  勋章 
        int patchId = Cfg.Captain.GetCaptainPatchId(cid);
        int patchCountMax = Cfg.Captain.GetSummonCount(cid);
        long patchCount = Singleton<BagInfo>.Instance.GetItemCount(patchId);
        // A captain the player does not own shows progress toward the summon count. An owned
        // captain shows progress toward the next quality-up cost, for example "12/30" with 12 in
        // green, or "Max" when that cost is 0 or less.
        if (!isHave)
        {
            _textPatchCount.text = string.Format("<Color=#00ff33ff>{0}</Color>/{1}", patchCount, patchCountMax);
        }
        else
        {
            //  是否有进阶 
            int patchCountMaxNew = Cfg.Captain.GetQuaUpPathCost(cid, haveQua);
            if (patchCountMaxNew > 0)
            {
                _textPatchCount.text = string.Format("<Color=#00ff33ff>{0}</Color>/{1}", patchCount, patchCountMaxNew);
            }
            else
            {
                _textPatchCount.text = "<Color=#00ff33ff>Max</Color>";
            }
        }
        _iconPatch.sprite = Cfg.Item.GetItemIcon(patchId);
        //  勋章名字、描述 
        if (Cfg.Captain.GetCaptainData(_cid).put_in_type == 2)
        {
            _sumNameText.gameObject.SetActive(false);
        }
        else
        {
            _sumNameText.gameObject.SetActive(true);
            _sumNameText.text = Cfg.Item.GetItemName(patchId);
            _sumDesText.text = Lang.Get("搜集{0}个勋章，可以招募舰长{1}.同时也是{1}提升的必备材料.", patchCountMax, Cfg.Captain.GetCaptainName(cid));
        }

        // The ship's name colour, icon, type icon and quality frame come from the player's
        // ShipYardInfo entry for the unique ship's id.
        if (ShowSpShip())
        {
            _objUniqueShip.SetActive(true);
            cfg_battle_ship shipCfg = Cfg.Ship.FindUniqueShip(cid);
            var ship = Singleton<ShipYardInfo>.Instance.GetShipBaseInfo(shipCfg.ship_id);
            _textShipName.text = string.Format("<color={1}>{0}</color>", shipCfg.name, _ColorConfig.GetQuaColorText(ship.qua));
            _iconShip.sprite = Cfg.Ship.GetShipIcon(ship.ship_id);
            _iconShipType.sprite = Cfg.Ship.GetShipTypeIcon(ship.type, true);
            _iconShipQua.color = _ColorConfig.GetQuaColorHSV(ship.qua);
        }
        else
        {
            _objUniqueShip.SetActive(false);
        }
    }

    /// <summary>
    /// All three must hold: the captain is unique in config, its unique ship is available to the
    /// player, and the caller asked for the ship view.
    /// </summary>
    bool ShowSpShip()
    {
        return Cfg.Captain.IsUniqueCaptain(_cid) && Singleton<CaptainInfo>.Instance.IsUniqueShipAvaliable(_cid) && _showSpShip;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {

    }

    //  显示技能图标。特别是如果是专属舰长显示专属舰被动技能 
    void RefreshSkills()
    {
        // Skill ids are the keys of the config dictionary, in its enumeration order.
        var skillIds = Cfg.Captain.GetCaptainSkillExcludeMetal(_cid).Keys.ToList();
        // Relies on the skill content having at least one child for slot 0.
        var item = _listCaptainSkills[0];//  这里不需要判断 
        if (ShowSpShip())
        {
            item.transform.gameObject.SetActive(true);
            var custom = Cfg.Ship.GetUniqueDataByCaptainId(_cid);
            item.RefreshReview(_cid, custom.skillId);

            //  有专属舰 
            _skillRoot.anchoredPosition = new Vector2(_skillRoot.anchoredPosition.x, 94);
        }
        else
        {
            item.transform.gameObject.SetActive(false);
            _skillRoot.anchoredPosition = new Vector2(_skillRoot.anchoredPosition.x, 82);
        }
        // Slot i shows skillIds[i - 1]. With three ids and five slots, slots 1 to 3 get the three
        // ids and slot 4 gets 0, because 3 >= 4 is false.
        for (int i = 1, len = _listCaptainSkills.Count; i < len; i++)
        {
            var view = _listCaptainSkills[i];
            var id = skillIds.Count >= i ? skillIds[i - 1] : 0;
            view.RefreshReview(_cid, id);
        }
    }

    /// <summary>
    /// Passing 0 clears the highlight on every item.
    /// </summary>
    void CloseSkillTips()
    {
        for (int i = 0, len = _listCaptainSkills.Count; i < len; i++)
        {
            _listCaptainSkills[i].SetSelected(0);
        }
    }
}
