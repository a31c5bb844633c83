/*
 * One entry in a selectable ship list. It shows the ship's icon, a quality-coloured name with
 * reform level, the level, type and fleet badge, and a marker tinted by the quality of the
 * particle the ship carries. It also acts as a tab whose taps go through a TabHelper keyed by ship
 * id.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ParticleMShipItem : ListItem, ITab
{
    private Image _shipIcon;
    private Text _shipName;
    private Text _shipLv;
    private Image _imgShipType;
    private Button _select;
    public Image _imgTeamID;
    public Text _tetTeamID;
    private GameObject _imgSeclect;
    private GameObject _imgNormal;
    private Image _imgParticleM;
    public P_ShipInfo _shipInfo;
    private TabHelper _tabs;

    public override void OnCreate()
    {
        _shipIcon = transform.Find<Image>("ImageShip");
        _shipName = transform.Find<Text>("TextName");
        _shipLv = transform.Find<Text>("TextLv");
        _imgShipType = transform.Find<Image>("ImageType");
        _select = transform.Find<Button>("");
        _imgTeamID = transform.Find<Image>("Image_01");
        _tetTeamID = transform.Find<JDText>("Image_01/Text");
        _imgParticleM = transform.Find<Image>("ImageParticleM");
        _imgSeclect = transform.Find("ImageSelect").gameObject;
        _imgNormal = transform.Find("ImageNormal").gameObject;

        _select.onClick.AddListener(delegate
        {
            Game.Instance.AudioManager.PlaySound(AudioType.Sound, 84);
            _tabs.ClickBySpId(_shipInfo.ship_id);
        });
    }

    public void Refresh(P_ShipInfo shipInfo, TabHelper tabs)
    {
        _tabs = tabs;
        _shipInfo = shipInfo;
        _shipIcon.sprite = Cfg.Ship.GetShipIcon(_shipInfo.ship_id);

        // The reform suffix is looked up in Constans.ReformNum by star_lv, so star_lv must be a
        // valid index into it.
        _shipName.text = string.Format(Lang.Get("<Color={0}>{1} {2}</Color>"),
            _ColorConfig.GetQuaColorText(_shipInfo.qua), Cfg.Ship.GetShipName(_shipInfo.ship_id),
            Constans.ReformNum[_shipInfo.star_lv]);
        _shipLv.text = string.Format(Lang.Get("Lv.{0}"), _shipInfo.ship_lv);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(shipInfo.type);

        // team_id 0 hides the fleet badge. Any other value colours the badge with the quality that
        // GameRules maps the team id to.
        if (shipInfo.team_id == 0)
        {
            _imgTeamID.gameObject.SetActive(false);
        }
        else
        {
            _imgTeamID.gameObject.SetActive(true);
            var team = GameRules.TeamIdToQua(shipInfo.team_id);
            _imgTeamID.color = _ColorConfig.GetQuaColorHSV(team);
            _tetTeamID.text = shipInfo.GetFixedFleetName();
        }

        P_ParticleM pmInfo = Singleton<ParticleMInfo>.Instance.GetParticleMByShipId(shipInfo.ship_id, true);
        // Ships without a particle hide the marker; returning early skips the tint.
        if (pmInfo == null)
        {
            _imgParticleM.gameObject.SetActive(false);
            return;
        }

        _imgParticleM.gameObject.SetActive(true);
        _imgParticleM.color = _ColorConfig.GetQuaColorHSV(Singleton<ParticleMInfo>.Instance.GetQuaMById(pmInfo.itemid));
    }

    public int SpId { get; set; }

    public int Index { get; set; }

    /// <summary>
    /// The selected entry shows at full size with the select frame. Unselected entries shrink to 94
    /// percent and show the normal frame.
    /// </summary>
    public void Select()
    {
        _imgSeclect.SetActive(true);
        _imgNormal.SetActive(false);
        transform.localScale = Vector3.one;
    }

    public void Unselect()
    {
        _imgSeclect.SetActive(false);
        _imgNormal.SetActive(true);
        transform.localScale = new Vector3(0.94f, 0.94f, 0.94f);
    }

    public void Click()
    {
    }

    public bool CanBeSelect()
    {
        // Every ship can be selected.
        return true;
    }
}
