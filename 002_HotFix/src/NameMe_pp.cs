/*
 * Drives a planet's name label on the map. ShowInfo stores a P_WorldUnitInfo, and ShowInfoUI picks
 * one of five text styles and builds the display string from the planet type. SetNameText then
 * shows only the Text for that style. InitUI must run first, since it looks up the Image and Texts
 * and sizes the tweener slots. The fade methods use one-second DOFade tweens, slots 0-4 for the
 * texts and slot 5 for the image. StopAni kills running tweens and restores full alpha, but only
 * after a fade method has set _fadeType.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

#region 星球信息面板 UI
public class NameMe_pp
{
    #region 支持的功能
    /// <summary>
    /// Each value is the index into _nameText that InitUI fills, so the order must match there.
    /// </summary>
    private enum TextIndex
    {
        Default = 0,
        Mine = 1,
        NPC = 2,
        Enemy = 3,
        FarmRes = 4,    //农业星区资源点有 TA 所属的联盟
    }

    /// <summary>
    /// The slot just after the five text tweens, which is why _tweeners has six entries.
    /// </summary>
    private const int ImgTweenerIndex = 5;
    private P_WorldUnitInfo planetInfo;


    private ObjectGroup UI;
    private Text[]  _nameText;
    private Image _img;

    /// <summary>
    /// 显示方式和样式
    /// </summary>
    private TextIndex text_type;
    
    private Tweener[] _tweeners;


    private Image _imgFarmRes;      //农业星区资源点显示所属联盟的 Icon


    /// <summary>
    /// Left at its default until the first fade call, and in that state StopAni does nothing.
    /// </summary>
    NameMe_PP_FadeType _fadeType;
    #endregion


    #region 初始化
    public GameObject gameObject { get; private set; }
    public Transform transform { get; private set; }

    public void InitUI(ObjectGroup ui)
    {
        UI = ui;
        gameObject = ui.gameObject;
        transform = ui.transform;
        _img = UI.Get<Image>("Image");
        _nameText = new Text[5];
        _tweeners = new Tweener[6];
        _nameText[0] = UI.Get<Text>("UserName_Default");
        _nameText[1] = UI.Get<Text>("UserName_Mine"); 
        _nameText[2] = UI.Get<Text>("UserName_NPC"); 
        _nameText[3] = UI.Get<Text>("UserName_Enemy"); 
        _nameText[4] = UI.Get<Text>("UserName_FarmRes");
        _imgFarmRes = UI.Get<Image>("Icon");     // 专属于 ======  农业星区资源点 ====== 的小标志图片： Icon
    }
    #endregion

    #region 显示和隐藏
    public virtual void ShowInfoUI()
    {
        // A land_type of -1 leaves the label exactly as it was.
        if( planetInfo.land_type == -1 )
        {
            return;
        }

        // land_type 10001 uses planet_name and every other type uses planet_name2; either one goes
        // through Lang.Get.
        string planet_name = Lang.Get(planetInfo.land_type == 10001 ? planetInfo.planet_name : planetInfo.planet_name2);
        string displayName = null;     // 详细描述
        var planetType = PlanetTypeID.GetPlanetType(planetInfo.land_type);
        switch (planetType)
        {
            case PlanetType.PirateLegend:
                text_type = TextIndex.NPC;
                break;
            case PlanetType.Pirate:
                // Pirates at or below the attackable level get the Default style, higher ones get
                // Enemy. For example, a limit of 5 and land_lv 6 gives Enemy.
                text_type = (planetInfo.land_lv <= WorldUtils.Inst.GetEnableAttackPritateLv()) ?
                    TextIndex.Default : TextIndex.Enemy;
                break;
            case PlanetType.NPC:
                text_type = TextIndex.NPC;
                if (planetInfo.GetNpcDetailType() == PlanetType.RottenPlanet)
                {
                    displayName = Lang.Get("{0}.被腐蚀的{1}", planetInfo.land_lv, planet_name);
                }
                break;
            case PlanetType.Player:
            case PlanetType.Asteroid:
            case PlanetType.DeadStar:
            case PlanetType.Moon:
                // With league_id 1 the bracket is omitted, giving "7.Name"; any other league gives
                // "7.[LeagueName]Name".
                displayName = planetInfo.league_id == 1 ? string.Format("{0}.{1}", planetInfo.land_lv, planet_name) : string.Format("{0}.[{2}]{1}", planetInfo.land_lv, planet_name, planetInfo.League.name);
                // Mine is used only when the conquering uid equals the current user.
                text_type = (planetInfo.cqr_uid == User.Uid) ? TextIndex.Mine : TextIndex.Default;
                break;
            case PlanetType.Res:
                text_type = TextIndex.Default;
                // Without an occupying user name, displayName stays null and falls through to the
                // level-and-name format below.
                if (!string.IsNullOrEmpty(planetInfo.in_res_uname))
                {
                    displayName = string.Format("<color={2}>" + Lang.Get("[{0}]{1}") + "</color>" ,planetInfo.League.name, planetInfo.in_res_uname, _ColorConfig._defaultLeagueColor);
                }
                break;
            case PlanetType.ThroneGuard:
                text_type = TextIndex.Default;
                displayName = "<color=#ffcc00>" + planet_name + "</color>";
                break;
            case PlanetType.RebelRobot:
            case PlanetType.RebelCloned:
            case PlanetType.RebelAutonomousMech:
                text_type = TextIndex.Default;
                displayName = string.Format("<color=#ac79dc>{0}.{1}</color>", getPlanetInfo().land_lv, planet_name); ; break;
            case PlanetType.KrShip:
                text_type = TextIndex.Default;
                displayName = planet_name; ; break;
            case PlanetType.FocusPlanet:
                text_type = TextIndex.NPC;
                displayName = Lang.Get("{0}.{1}(焦点星)", planetInfo.land_lv, planet_name); ; break;
            case PlanetType.LimitTimeLocation:
                // SetNebulaName sets text_type itself.
                SetNebulaName(out displayName);
                break;
            default:
                text_type = TextIndex.Default;
                break;
        }

        // The shared fallback format; for example, land_lv 3 and name X give "3.X".
        if (displayName == null)
            displayName = string.Format("{0}.{1}", planetInfo.land_lv, planet_name);
        SetNameText(displayName);
    }
    /// <summary>
    /// With a nebula_name, shows "[league]name" in the league's colour. Otherwise shows the league
    /// name with a translated generic nebula word and no colour.
    /// </summary>
    private void SetNebulaName(out string planetName)
    {
        text_type = TextIndex.Default;
        if (!string.IsNullOrEmpty(planetInfo.nebula_name))
        {
            planetName = string.Format("<color={2}>" + Lang.Get("[{0}]{1}") + "</color>", Singleton<ServerLeagueList>.Instance.GetLeagueName(planetInfo.league_id), planetInfo.nebula_name, _ColorConfig.GetLeagueColor(planetInfo.league_id));
        }
        else
        {
            planetName = string.Format(Lang.Get("[{0}]{1}"), Singleton<ServerLeagueList>.Instance.GetLeagueName(planetInfo.league_id), Lang.Get("星云"));
        }
    }
    /// <summary>
    /// Deactivates every other style's Text, and only the active one gets the new string.
    /// </summary>
    private void SetNameText(string text)
    {
        int cnt = _nameText.Length;
        int realIndex = (int)text_type;
        for (int i = 0; i < cnt; i++)
        {
            _nameText[i].gameObject.SetActive(i == realIndex);
        }
        _nameText[realIndex].text = text;
    }

    public void ShowInfo(P_WorldUnitInfo info)
    {
        planetInfo = info;
        ShowInfoUI();
    }

    public P_WorldUnitInfo getPlanetInfo()
    {
        return planetInfo;
    }


    /// <summary>
    /// StopAni runs first so a pending HideUI_fade cannot deactivate the object later. Kill here
    /// does not fire its OnComplete.
    /// </summary>
    public void ShowUI()
    {
        StopAni();
        gameObject.SetActive(true);
    }
    public void HideUI()
    {
        StopAni();
        gameObject.SetActive(false);
    }
    #endregion


    #region tween 动画
    public void StopAni()
    {
        // Outside Fade mode no tweens were created, so there is nothing to stop.
        if (_fadeType == NameMe_PP_FadeType.Fade)
        {
            for (int i = 0; i < _tweeners.Length; i++)
            {
                if (_tweeners[i] != null && !_tweeners[i].IsComplete())
                {
                    _tweeners[i].Kill();
                }
                // The slot is cleared even when the tween had already completed.
                _tweeners[i] = null;
            }
            Color c = _img.color;
            c.a = 1f;
            _img.color = c;
            for (int i = 0; i < _nameText.Length; i++)
            {
                Color cc = _nameText[i].color;
                cc.a = 1f;
                _nameText[i].color = cc;
            }
        }
    }
    /// <summary>
    /// Alpha starts at 0 and each element tweens to 1 over one second.
    /// </summary>
    public void ShowUI_fade()
    {
        _fadeType = NameMe_PP_FadeType.Fade;
        StopAni();
        gameObject.SetActive(true);
        Color c = _img.color;
        c.a = 0;
        _img.color = c;
        // 显示对应的 图片原型
        _tweeners[ImgTweenerIndex] = _img.DOFade(1, 1);

        for (int i = 0; i < _nameText.Length; i++)
        {
            c = _nameText[i].color;
            c.a = 0;
            _nameText[i].color = c;
            _tweeners[i] = _nameText[i].DOFade(1, 1);
        }
    }

    /// <summary>
    /// StopAni has just reset alpha to 1, so the fade always runs from fully visible. The object is
    /// deactivated when the image fade completes.
    /// </summary>
    public void HideUI_fade()
    {
        _fadeType = NameMe_PP_FadeType.Fade;
        StopAni();
        _tweeners[ImgTweenerIndex] = _img.DOFade(0, 1).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        for (int i = 0; i < _nameText.Length; i++)
        {
            _tweeners[i] = _nameText[i].DOFade(0, 1);
        }
    }
    #endregion
}
#endregion
