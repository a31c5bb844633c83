/*
 * Renders one ship as a row in the shipyard list and handles that row's two buttons. OnCreate
 * finds the child widgets by path and wires the click handlers once. Refresh(info) stores the ship
 * record and fills every widget from it, reading names, scores and icons from Cfg.Ship and quality
 * colors from _ColorConfig. The details and share handlers read the stored record when clicked, so
 * Refresh must have run before either click does anything useful; when the list reuses the row,
 * each new Refresh replaces the record.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _ShipyardItemIdle : ListItem
{
    Text _Busy_textShipName;
    Image _Busy_imgShipIcon;
    public Image _Busy_IconBack;
    Image _imgShipType;
    Slider _sdrHp;
    Text _txtHp;
    Text _textLv;

    Button _Details;
    Button _share;
    GameObject _noticeTip;
    GameObject _objFlagShip;
    Text _txtScore;
    /// <summary>
    /// Set by Refresh and read later by both click handlers, so it always holds the ship this row
    /// last displayed.
    /// </summary>
    P_ShipInfo ShipInfo;

    Image _imgTeamID;
    Text _tetTeamID;
    public override void OnCreate()
    {
        _Busy_textShipName = transform.Find<Text>("Busy/Text_01");
        _Busy_imgShipIcon = transform.Find<Image>("Busy/Icon/ImageShip");
        _imgShipType = transform.Find<Image>("Busy/ImagesIcon/ImagesIcon");
        _Busy_IconBack = transform.Find<Image>("Busy/Icon/ImageBack");
        _sdrHp = transform.Find<Slider>("Busy/Slider");
        _txtHp = transform.Find<Text>("Busy/Slider/Text");
        _textLv = transform.Find<Text>("Busy/Text");
        _Details = transform.Find<Button>("Bg");
        _share = transform.Find<Button>("Busy/Button");
        _noticeTip = transform.Find("Busy/Img_redmind").gameObject;
        _objFlagShip = transform.Find("Busy/Img").gameObject;
        _txtScore = transform.Find<JDText>("Busy/Icon/Text");

        _imgTeamID = transform.Find<Image>("Busy/Image_01");
        _tetTeamID = transform.Find<JDText>("Busy/Image_01/Text");

        // The lambda reads ShipInfo at click time rather than capturing it here, so a reused row
        // opens the ship it currently shows.
        _Details.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Airship>().OnShow(ShipInfo, 1);
        });

        _share.onClick.AddListener(ShareShip);
    }

    public void Refresh(P_ShipInfo info)
    {
        ShipInfo = info;
        
        // The red-point marker is looked up per ship_id from ShipYardInfo on every refresh.
        _noticeTip.SetActive(Singleton<ShipYardInfo>.Instance.NeedShowRedPointInShipYard(info.ship_id));

        _Busy_textShipName.text = GetShipName(info);
        _textLv.text = string.Format(Lang.Get("攻击间隔{0}秒"), Cfg.Ship.GetShipAtkInterval(info.ship_id));
        _txtScore.text = string.Format(Lang.Get("评分 {0}"), Cfg.Ship.GetShipScore(info.ship_id));


        _Busy_imgShipIcon.sprite = Cfg.Ship.GetShipIcon(info.ship_id);
        // The cast to float avoids integer division; for example, hp 30 of hp_max 120 gives 0.25
        // instead of 0.
        _sdrHp.value = (float)info.hp / info.hp_max;
        // Any damage turns the fill yellow; it is green only when hp is not below hp_max.
        _sdrHp.fillRect.transform.GetComponent<Image>().color = info.hp < info.hp_max ? _ColorConfig.HPSliderYellow : _ColorConfig.HPSliderGreen;
        _txtHp.text = info.hp + "/" + info.hp_max;
        _Busy_IconBack.color = _ColorConfig.GetQuaColorHSV(info.qua);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(ShipInfo.type);

        _objFlagShip.SetActive(false);

        SetTeamIdImg(info);
    }

    /// <summary>
    /// 获取战舰名字
    /// </summary>
    private string GetShipName(P_ShipInfo info)
    {
        // The format places the quality color ({2}) around the level ({3}), the name ({0}) and the
        // reform numeral ({1}), which is indexed by star_lv. Refresh assigns ShipInfo before
        // calling this, so ShipInfo.ship_lv belongs to the same record as info.
        return string.Format("<Color={2}>" + Lang.Get("Lv.{3}  {0} {1}") + "</Color>", Cfg.Ship.GetShipName(info.ship_id), Constans.ReformNum[info.star_lv], _ColorConfig.GetQuaColorText(Singleton<ShipYardInfo>.Instance.GetShipQua(info.ship_id)), ShipInfo.ship_lv);
    }

    private void SetTeamIdImg(P_ShipInfo info)
    {
        // A team_id of 0 hides the fleet badge, and the method returns before touching its color
        // or text.
        if (info.team_id == 0)
        {
            _imgTeamID.gameObject.SetActive(false);
            return;
        }
        _imgTeamID.gameObject.SetActive(true);

        // The badge color comes from a quality value derived from the team id, not from the ship's
        // own quality.
        int qua = GameRules.TeamIdToQua(info.team_id);
        _imgTeamID.color = _ColorConfig.GetQuaColorHSV(qua);
        _tetTeamID.text = info.GetFixedFleetName();
    }

    void ShareShip()
    {
        Debug.Assert(ShipInfo != null, "ShipInfo should not null");
        // The shared text shows the type name in brackets, then the ship name and the reform
        // numeral; the quality color is passed separately to the share call.
        string shareText = string.Format("[{2}] {0} {1}", Cfg.Ship.GetShipName(ShipInfo.ship_id), Constans.ReformNum[ShipInfo.star_lv], Cfg.Ship.GetShipTypeNameByType(ShipInfo.type));
        IShareToChat.CreatShareInfo(ShareType.ShipInfo).ShareOnClick(ShipInfo.ship_id, shareText, _ColorConfig.GetQuaColorText(ShipInfo.qua));
    }
}
