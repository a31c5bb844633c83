/*
 * Renders one device card, either as a shop entry built from a cfg_fission_shop row
 * (RefreshShopItem) or as a stored device built from a P_FissionStationBaseInfo
 * (RefreshStoreItem). Both paths clear effects, set the particle count and its colour, pick action
 * icons and enhanced or normal sprites, and colour the stars from Info.starLv. Clicking the
 * background opens the detail panel of Tab1 or Tab4 on _D_FissionStation, depending on the review
 * flag, which is false unless RefreshShopItem set it. The remaining methods drive animation
 * effects (start glow, fade-in, fly-up, light), and Copy clones the card's object into a new item
 * refreshed as a stored card.
 */
using System.Linq;
using System;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;


public class _FissionStationCardItem : ListItem
{
    public Image ImgType{get;private set;}
    public Text TxtParticleCount{get;private set;}
    public P_FissionStationBaseInfo Info;
    public CanvasGroup Cg {get;private set;}
    private Image _imgBg;
    private Image _imgDeviceTypeBg;
    private GameObject _objAction;//装配类型总容器
    private Image _iconChain;//连锁
    private Image _iconInstall;//安远
    private Image _iconStart;//起动
    private Text _txtName;
    private Text _textLeftCount;
    private Image[] _objStars;
    public GameObject EffLight;
    public GameObject EffBattle;
    public GameObject EffFadeIn;
    public GameObject EffFadeOut;
    public GameObject EffUp;
    private GameObject _objStar;
    public GameObject EffStart;
    /// <summary>
    /// Stars beyond starLv stay white but drop to alpha 42/255, so they read as unlit.
    /// </summary>
    private Color _colStarDsp = new Color(1,1,1,42f/255);//暗星星
    /// <summary>
    /// Particle text colour for any value that is neither at or above max nor equal to base; see
    /// SetColor.
    /// </summary>
    private Color _colUp = new Color(0.2f, 1f, 0.6f);//带颗粒精力可收集
    private Color _colFull = new Color(1f, 0.8f, 0f);//带颗粒精力 满溢
    private RectTransform _rectTransform;
    private Button _btn;
    private RectTransform _rectImageType;
    private cfg_fission_shop _data;
    /// <summary>
    /// Zero for shop cards; stored cards take the stored device id.
    /// </summary>
    public int Id;
    public int DeviceId;
    public int Row;
    public int Col;
    public override void OnCreate()
    {
        ImgType = transform.Find<Image>("ImageType");
        _imgBg = transform.Find<Image>("ImageBg");
        _imgDeviceTypeBg = transform.Find<Image>("ImageAction");
        _objAction = transform.Find("ImageAction").gameObject;
        _iconChain = transform.Find<Image>("ImageAction/ImageChain");
        _iconInstall = transform.Find<Image>("ImageAction/ImageInstall");
        _iconStart = transform.Find<Image>("ImageAction/ImageStart");
        _txtName = transform.Find<Text>("TextName");
        TxtParticleCount = transform.Find<Text>("TextCount");
        EffLight = transform.Find("ImageAction/pfb_img_1246_lighten").gameObject;
        EffBattle = transform.Find("pfb_img_1246_glow").gameObject;
        EffFadeIn = transform.Find("PFB_summon_fadein").gameObject;
        EffFadeOut = transform.Find("PFB_summon_fadeout").gameObject;
        EffUp = transform.Find("pfb_fly_glow").gameObject;
        _objStar = transform.Find("Star").gameObject;
        EffStart = transform.Find("pfb_card_glow").gameObject;
        Cg = transform.Find<CanvasGroup>("");
        _rectTransform = transform.GetComponent<RectTransform>();
        _rectImageType = transform.Find<RectTransform>("ImageType");
        _objStars = new Image[]{
            transform.Find<Image>("Star/Image1"),
            transform.Find<Image>("Star/Image2"),
            transform.Find<Image>("Star/Image3"),
            transform.Find<Image>("Star/Image4"),
            transform.Find<Image>("Star/Image5"),
            transform.Find<Image>("Star/Image6"),
        };
        _btn = transform.Find<Button>("ImageBg");
        _btn.onClick.AddListener(() =>
        {
            // A non-review click turns off Tab1's battle effects before showing the card there; a
            // review click goes to Tab4's panel. Both panels receive the flag.
            if(_onlyReview == false){
                var tab = _D_FissionStation.Instance.Tab1;
                tab.SetItemsBattleEffect(false);
                tab.Panel.ShowCard(Info, _onlyReview);
            }
            else{
                _D_FissionStation.Instance.Tab4.Panel.ShowCard(Info, _onlyReview);
            }
        });
        // RefreshStoreItem checks this for null before use, while RefreshShopItem and
        // RefreshLeftCount use it directly.
        _textLeftCount = transform.Find<Text>("TextLeftCount", false);
    }
    private Vector3 _startPos1 = new Vector3(-244,-117,0);
    private Vector3 _startPos2 = new Vector3(-244,-152,0);
    private float spacingX = 161;
    private float spacingY = 219;
    /// <summary>
    /// Set only by RefreshShopItem and read by the click handler.
    /// </summary>
    private bool _onlyReview;
    public void RefreshShopItem(cfg_fission_shop item, bool onlyReview = false)
    {
        _onlyReview = onlyReview;
        Cg.alpha = 1f;
        this._data = item;
        Id = 0;
        // The shop row id is mapped through GetEnhanceId, and the mapped id drives the info
        // lookup, the sprites and the remaining count.
        DeviceId = Singleton<FissionSpaceStationInfo>.Instance.GetEnhanceId(item.id);
        Info = Singleton<FissionSpaceStationInfo>.Instance.GetShopDeviceInfoById(DeviceId);
        // When no info exists for the device, HandleShopItem builds one with 0 as its second
        // argument, so the rest of the refresh has data.
        if(Info == null)
        {
            Info = Singleton<FissionSpaceStationInfo>.Instance.HandleShopItem(DeviceId, 0);
        }
        _textLeftCount.gameObject.SetActive(true);
        // Needs _data, which is set a few lines above.
        RefreshLeftCount();
        ClearEffect();
        // SetParticle may switch EffStart by the start condition, but the later EffStart line sets
        // it to Info.canStart, so that value wins.
        SetParticle(Info.particle);
        TxtParticleCount.transform.localScale = Vector3.one;
        Info.tempParticle = Info.particle;
        SetDeviceType(0);
        SetBg();
        EffStart.SetActive(Info.canStart);
        _objStar.SetActive(Info.isShop);
        _txtName.text = Info.name;
        ImgType.gameObject.SetActive(Info.type > 0);
        if (Info.type > 0)
        {
            ImgType.sprite = Cfg.FissionShop.GetTypeIcon(Info.type);
            // Type 10 gets a square 36x36 icon; every other positive type gets 36x24.
            _rectImageType.sizeDelta = Info.type == 10 ? new Vector2(36,36) : new Vector2(36,24);
        }
        for (int i = 0; i < _objStars.Length; i++)
        {
            _objStars[i].color = i < Info.starLv ? Color.white : _colStarDsp;
        }
    }
    
    public void RefreshStoreItem(P_FissionStationBaseInfo info, bool needHide = false)
    {
        // needHide keeps the card in the layout but makes it fully transparent.
        Cg.alpha = needHide == true ? 0 : 1;
        this.Info = info;
        Id = info.id;
        // _data is not changed here. SetDeviceType and RefreshLeftCount therefore see the last
        // shop row stored, or null on a fresh or copied card.
        DeviceId = info.deviceId;
        if(_textLeftCount != null)
        {
            _textLeftCount.gameObject.SetActive(false);
        }
        ClearEffect();
        SetParticle(Info.particle);
        TxtParticleCount.transform.localScale = Vector3.one;
        Info.tempParticle = Info.particle;
        SetDeviceType(0);
        SetBg();
        EffStart.SetActive(Info.canStart);
        _objStar.SetActive(Info.isShop);
        _txtName.text = Info.name;
        ImgType.gameObject.SetActive(Info.type > 0);
        if (Info.type > 0)
        {
            ImgType.sprite = Cfg.FissionShop.GetTypeIcon(Info.type);
            _rectImageType.sizeDelta = Info.type == 10 ? new Vector2(36,36) : new Vector2(36,24);
        }
        for (int i = 0; i < _objStars.Length; i++)
        {
            _objStars[i].color = i < Info.starLv ? Color.white : _colStarDsp;
        }
    }

    public void SetStartState()
    {
        // Shop cards never show the start glow; stored cards reload Info by id and follow its
        // canStart.
        if (Info.isShop)
        {
            EffStart.SetActive(false);
        }
        else
        {
            // Replaces Info with the object GetLatestData returns for the same id.
            Info = Singleton<FissionSpaceStationInfo>.Instance.GetLatestData(Info.id);
            EffStart.SetActive(Info.canStart);
        }
    }

    public void CloseBattleEffect()
    {
        EffBattle.SetActive(false);
    }

    public void SetPos()
    {
        var isNotQuickShop = !Info.isShop;
    }

    //寄存器item特效清理
    public void ClearEffect()
    {
        EffLight.SetActive(false);
        EffFadeIn.SetActive(false);
        EffFadeOut.SetActive(false);
        EffUp.SetActive(false);
        EffStart.SetActive(false);
    }

    //属性装置 为置空 类型特效
    public void ClearTempEffect()
    {
        // Same as ClearEffect but leaves EffStart untouched.
        EffLight.SetActive(false);
        EffFadeIn.SetActive(false);
        EffFadeOut.SetActive(false);
        EffUp.SetActive(false);
    }

    public void SetDeviceType(int type = 0)
    {
        // 0 and 4 mean "use Info.deviceType", and any other value overrides it. Only 1 (start), 2
        // (install) and 3 (chain) show an icon; type 5, for example, hides the whole action group.
        if (type == 0 || type == 4)
        {
            _objAction.SetActive(Info.deviceType >= 1 && Info.deviceType <= 3);
            _iconStart.gameObject.SetActive(Info.deviceType == 1);
            _iconInstall.gameObject.SetActive(Info.deviceType == 2);
            _iconChain.gameObject.SetActive(Info.deviceType == 3);
        }
        else
        {
            _objAction.SetActive(type >= 1 && type <= 3);
            _iconStart.gameObject.SetActive(type == 1);
            _iconInstall.gameObject.SetActive(type == 2);
            _iconChain.gameObject.SetActive(type == 3);
        }
        var dialog = DialogManager.GetInstanceOfDialog<_D_FissionStation>();
        // The enhanced state is checked by the shop row id when one is set, otherwise by
        // Info.deviceId.
        var isEnhance = Cfg.FissionShop.IsDeviceEnhance(_data != null ? _data.id : Info.deviceId);
        if(_iconStart.gameObject.activeSelf == true){
            _iconStart.sprite = isEnhance == true ? dialog.GetUiSprite("CardTipsActionStartEnhance") : dialog.GetUiSprite("CardTipsActionStart");
        }
        if(_iconInstall.gameObject.activeSelf == true){
            _iconInstall.sprite = isEnhance == true ? dialog.GetUiSprite("CardTipsActionInstallEnhance") : dialog.GetUiSprite("CardTipsActionInstall");
        }
        if(_iconChain.gameObject.activeSelf == true){
            _iconChain.sprite = isEnhance == true ? dialog.GetUiSprite("CardTipsActionChainEnhance") : dialog.GetUiSprite("CardTipsActionChain");
        }
        EffBattle.SetActive(false);
        // The battle glow is on when at least one action has action type 5; the scan stops at the
        // first match.
        for (int i = 0; i < Info.Actions.Count; i++)
        {
            var action = Info.Actions[i];
            var actionType = Cfg.FissionShop.GetActionType(action.action);
            if (actionType == 5)
            {
                EffBattle.SetActive(true);
                break;
            }
        }
    }

    public void ShowEffect(Sequence seq = null)
    {
        // Turning EffLight off before on makes it activate again even when it was already active.
        EffLight.SetActive(false);
        _objAction.SetActive(true);
        EffLight.SetActive(true);
        if (seq != null)
        {
            // Callers that pass a sequence get one second added to it while the light plays.
            seq.AppendInterval(1f);
        }
    }
    private void SetColor()
    {
        // For example, with base 10 and max 30: 10 is white, 15 uses _colUp, and 30 or more uses
        // _colFull. A value below base also gets _colUp.
        if (Info.tempParticle >= Info.maxParticle)
        {
            TxtParticleCount.color = _colFull;
        }
        else
        {
            if (Info.tempParticle == Info.baseParticle)
            {
                TxtParticleCount.color = Color.white;
            }
            else
            {
                TxtParticleCount.color = _colUp;
            }
        }
    }

    

    private Color _colorOutlineNormal = new Color(0f, 0.165f, 0.31f, 0.5f);
    private Color _colorOutlineEnhance = new Color(0.56f, 0.267f, 0f, 0.5f);
    private void SetBg()
    {
        var dialog = DialogManager.GetInstanceOfDialog<_D_FissionStation>();
        var isEnhance = Cfg.FissionShop.IsDeviceEnhance(DeviceId);
        // Enhanced cards get the name outline, the brown particle outline and the Enhance sprite
        // variants; normal cards get the blue particle outline and no name outline.
        _txtName.GetComponent<Outline>().enabled = isEnhance;
        TxtParticleCount.GetComponent<Outline>().effectColor = isEnhance ? _colorOutlineEnhance : _colorOutlineNormal;
        _imgBg.sprite = isEnhance == true ? dialog.GetUiSprite("CardItemBgEnhance") : dialog.GetUiSprite("CardItemBg");
        _imgDeviceTypeBg.sprite = isEnhance == true ? dialog.GetUiSprite("CardTipsTypeBgEnhance") : dialog.GetUiSprite("CardTipsTypeBg");
    }

    public void RefreshLeftCount(){
        // Rows above MaxDeviceCoinLv show only the count. Other rows show the level as a Roman
        // numeral from Constans.RomaNum indexed by shop_level, then the show type name and the
        // count.
        if(_data.shop_level > Cfg.FissionShop.MaxDeviceCoinLv){// 仓库占位不展示剩余可购买次数
            _textLeftCount.text = Lang.Get("剩余数量:{0}", Singleton<FissionSpaceStationInfo>.Instance.GetItemCount(DeviceId));
        } 
        else{// 商城道具显示等级和剩余可购买次数
            _textLeftCount.text = Lang.Get("{0}星{1}({2})", Constans.RomaNum[_data.shop_level], Cfg.FissionShop.GetShowTypeName(_data.show_type), Singleton<FissionSpaceStationInfo>.Instance.GetItemCount(DeviceId));
        }
    }
    public void SetParticle(int count)
    {
        // tempParticle is the displayed value that SetColor compares with base and max.
        Info.tempParticle = count;
        TxtParticleCount.text = count.ToString();
        var startCond = Cfg.FissionShop.GetStartCondCollectParticle(Info.deviceId);
        // A start condition of 0 or less leaves EffStart alone. Otherwise the glow turns on once
        // count reaches the condition; for example, condition 50 is off at 40 and on at 50.
        if(startCond > 0){
            if(startCond > count){// 起动前置条件积累的符文值超过装置所需符文值，装置红光闪烁。
                EffStart.SetActive(false);
            }
            else{
                EffStart.SetActive(true);
            }
        }
        SetColor();
    }

    public void ShowFadeIn(int count, Action callback)
    {
        SetParticle(count);
        EffFadeIn.SetActive(true);
        Cg.alpha = 0;
        // Timeline: 0.5 s hold at alpha 0, then a 1.5 s fade to 1, then the effect is hidden and
        // the callback, if any, runs, about 2 s in all.
        DOTween.Sequence().AppendInterval(0.5f).Append(Cg.DOFade(1, 1.5f)).AppendCallback(() =>
        {
            EffFadeIn.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void ShowFlyUp()
    {
        EffUp.SetActive(true);
    }

    public Vector3 GetTextPos()
    {
        return TxtParticleCount.transform.position;
    }

    public _FissionStationCardItem Copy()
    {
        // Instantiate is given no parent, so the clone is created at the root of the hierarchy.
        var clone = UnityEngine.Object.Instantiate(transform);
        var card = new _FissionStationCardItem();
        // OnCreate must run after gameObject is set, because it looks up children under it and
        // registers the click listener.
        card.gameObject = clone.gameObject;
        card.OnCreate();
        // The copy is refreshed as a stored card from the same Info, so its left-count text is
        // hidden and its _data stays null.
        card.RefreshStoreItem(Info);
        return card;
    }

}
