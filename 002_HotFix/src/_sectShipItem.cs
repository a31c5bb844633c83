/*
 * Plain class, not a component, around one strategy-captain card's transform: the constructor
 * finds the child widgets and wires the captain and radar buttons, which read _sectInfo as set by
 * the last Refresh. One Refresh overload draws a SectStrategyCaptainInfo, marking owned captains
 * and showing radar details only when a radar id exists and radar display is open. The other draws
 * a given captain, radar and ship directly and builds a matching _sectInfo so the buttons still
 * work. SetEmpty shows the placeholder and leaves _sectInfo as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class _sectShipItem
{
    private GameObject _objInfo;
    private GameObject _objEmpty;

    private Image _imgType;
    private Image _imgHead;
    private Image _imgRadar;
    private Text _txtType;
    private Text _txtName;
    private Text _txtRadar;
    private GameObject _objText;
    private GameObject _objRadar;
    private GameObject _objHave;
    private Button _btnCap;
    private Button _btnRadar;

    /// <summary>
    /// Set once in the constructor; every child lookup below is relative to it.
    /// </summary>
    private Transform transform { get; }
    public _sectShipItem(Transform tans)
    {
        transform = tans;

        _objInfo = transform.Find("Info").gameObject;
        _objEmpty = transform.Find("Empty").gameObject;

        _imgType = transform.Find<Image>("Info/Captain/ImageType");
        _imgHead = transform.Find<Image>("Info/Captain/ImageHead");
        _imgRadar = transform.Find<Image>("Info/Radar/Radar/ImageRadar");
        // The three texts are looked up as JDText and held in the Text fields.
        _txtType = transform.Find<JDText>("Info/Captain/TextType");
        _txtName = transform.Find<JDText>("Info/Captain/TextName");
        _txtRadar = transform.Find<JDText>("Info/Radar/Radar/TextRadar");
        _objText = transform.Find("Info/Radar/Text").gameObject;
        _objRadar = transform.Find("Info/Radar/Radar").gameObject;
        _objHave = transform.Find("Info/Captain/ImageHave").gameObject;
        _btnCap = transform.Find<Button>("Info/Captain");
        _btnRadar = transform.Find<Button>("Info/Radar");

        // Both click handlers read _sectInfo, so a Refresh call must come before any click.
        _btnCap.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_CaptainCard>().OnShow(_sectInfo.captain_id, _sectInfo.special_tag);
        });
        
        _btnRadar.onClick.AddListener(() =>
        {
            // A radar id of 0 or below makes the radar tap do nothing.
            if (_sectInfo.radar_id <= 0)
            {
                return;
            }
            DialogManager.Show<_D_BuyRadar>().OnShowByTip(_sectInfo.radar_id);
        });
    }
    
    private SectStrategyCaptainInfo _sectInfo;
    public void Refresh(SectStrategyCaptainInfo sect, bool isRadarOpen)
    {
        _sectInfo = sect;
        _objInfo.SetActive(true);
        _objEmpty.SetActive(false);

        int shiptype = Cfg.Captain.GetCaptainShipType(_sectInfo.captain_id);
        // The ship type from the captain's config indexes ShipTypeIcon directly.
        _imgType.sprite = SpriteConfig.ShipTypeIcon[shiptype];
        _imgHead.sprite = Cfg.Captain.GetCaptainPhoto(_sectInfo.captain_id);
        _txtType.text = Cfg.Ship.GetShipTypeNameByType(shiptype);
        // Owned means the captain id is a key in the player's CaptainDic.
        bool isCaptainOwn = Singleton<CaptainInfo>.Instance.CaptainDic.ContainsKey(_sectInfo.captain_id);
        _objHave.SetActive(isCaptainOwn);
        var captainName = Cfg.Captain.GetCaptainName(_sectInfo.captain_id);
        if (_sectInfo.special_tag)
        {
            // Captains with special_tag get their name wrapped in a localized format with an extra
            // suffix.
            _txtName.text = Lang.Get("{0}(专属)", captainName);
        }
        else
        {
            _txtName.text = captainName;
        }

        // Radar details show only when a radar is set and the caller reports radar as open;
        // otherwise the plain text object takes their place.
        if (_sectInfo.radar_id == 0 || !isRadarOpen)
        {
            _objRadar.SetActive(false);
            _objText.SetActive(true);
        }
        else
        {
            _objRadar.SetActive(true);
            _objText.SetActive(false);
            _imgRadar.sprite = Cfg.Radar.GetIcon(_sectInfo.radar_id);

            var after1 = "";
            var after2 = "";
            if (sect.skill3 > 0)
            {
                after1 = "\n" + Cfg.RadarAttribute.GetName(sect.skill3);
            }
            if (sect.skill4 > 0)
            {
                after2 = "\n" + Cfg.RadarAttribute.GetName(sect.skill4);
            }
            _txtRadar.text = string.Format("<Color={3}>{0}</Color>{1}{2}", Cfg.Radar.GetName(_sectInfo.radar_id), after1, after2, _ColorConfig.GetQuaColorText(Cfg.Radar.GetQuailty(_sectInfo.radar_id)));
        }
    }

    public void Refresh(int captainId, int radarId, int shipId)
    {
        _objInfo.SetActive(true);
        _objEmpty.SetActive(false);

        // Here the ship type comes from the ship id, not from the captain config.
        int shiptype = Cfg.Ship.GetShipType(shipId);
        _imgType.sprite = SpriteConfig.ShipTypeIcon[shiptype];
        _imgHead.sprite = Cfg.Captain.GetCaptainPhoto(captainId);
        _imgRadar.sprite = Cfg.Radar.GetIcon(radarId);
        _txtType.text = Cfg.Ship.GetShipTypeNameByType(shiptype);
        _txtName.text = Cfg.Captain.GetCaptainName(captainId);

        string master = string.Empty;
        string sec = string.Empty;
        // Master and secondary skill texts are filled through ref parameters and shown under the
        // name in a fixed color.
        Cfg.Radar.GetMasterSkill(radarId, ref master);
        Cfg.Radar.GetSecSkills(radarId, ref sec);
        _txtRadar.text = string.Format("<Color=#ff3333>{0}</Color>\n{1}\n{2}", Cfg.Radar.GetName(radarId), master, sec);

        _objRadar.SetActive(true);
        // This overload always shows the radar section and hides the owned mark, whatever radarId
        // is.
        _objHave.SetActive(false);
        _objText.SetActive(false);
        // A built _sectInfo lets the captain and radar buttons open their dialogs for this card,
        // with special_tag false.
        _sectInfo = new SectStrategyCaptainInfo
        {
            captain_id = captainId,
            radar_id = radarId,
            special_tag = false,
        };
    }

    public void SetEmpty()
    {
        _objInfo.SetActive(false);
        _objEmpty.SetActive(true);
    }
}
