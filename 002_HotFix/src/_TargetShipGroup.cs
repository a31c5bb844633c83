/*
 * Renders one fleet row of the player profile and defines the data shapes of the two server
 * replies it uses. _TargetShipGroup either lays out up to six ships in fixed slots ordered by
 * battle weight, or shows a locked-fleet note in place of the ships. Each slot is a
 * _TargetShipItem that shows name, level, type and quality colours. On click it fetches that
 * ship's details with getTargetPlayerShip and opens a property tip. P_TargetPlayer,
 * P_TargetShipInfo and P_TargetPlayInfo hold the profile reply; P_TargetPlayerShip holds the
 * per-ship reply and a parsing helper for its extra fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _TargetShipGroup : ListItem
{
    private Text _shipGroup;
    /// <summary>
    /// Six fixed slots matching _shipItem0 to _shipItem5.
    /// </summary>
    private _TargetShipItem[] _ships;

    /// <summary>
    /// Scratch list of battle weights, rebuilt on each refresh and passed to Cfg.Ship.SortOrder.
    /// </summary>
    private List<int> _shipWeight;

    private Text _note;
    private GameObject noteObject;
    private GameObject ships;

    public override void OnCreate()
    {
        _shipGroup = transform.Find<Text>("Airship/Title/_txtIndexTitle");
        _ships = new[]
        {
            new _TargetShipItem(transform.Find("Airship/_shipItemRoot/_shipItem0")),
            new _TargetShipItem(transform.Find("Airship/_shipItemRoot/_shipItem1")),
            new _TargetShipItem(transform.Find("Airship/_shipItemRoot/_shipItem2")),
            new _TargetShipItem(transform.Find("Airship/_shipItemRoot/_shipItem3")),
            new _TargetShipItem(transform.Find("Airship/_shipItemRoot/_shipItem4")),
            new _TargetShipItem(transform.Find("Airship/_shipItemRoot/_shipItem5")) };

        _shipWeight = new List<int>(6);

        _note = transform.Find<Text>("Obj_note/Text");
        noteObject = transform.Find<GameObject>("Obj_note");
        ships = transform.Find<GameObject>("Airship");
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    /// <param name="shipInfo">舰船数据</param>
    /// <param name="info">舰队类别</param>
    public void RefreshShipInfo(List<P_TargetShipInfo> shipInfo, P_ShipTeamInfo info, int uid)
    {
        // Switches the row to ship mode, undoing what RefreshUI sets.
        noteObject.SetActive(false);
        ships .SetActive(true);
        // More than six ships is treated as a data error and throws rather than overrunning the
        // slots.
        if (shipInfo.Count > 6)
        {
            throw new System.Exception("a team ship count shouldn't > 6 teamid=");
        }

        _shipGroup.text =Lang.Get(info.team_name);

        // All slots are hidden first, so slots left over from a larger fleet do not stay visible.
        for (int i = 0; i < _ships.Length; i++)
        {
            _ships[i].SetVisible(false);
        }

        _shipWeight.Clear();
        for (int i = 0; i < shipInfo.Count; i++)
        {
            int weight = Cfg.Ship.GetPlayerShipData(shipInfo[i].ship_id).battle_weight;
            _shipWeight.Add(weight);
        }

        // Each non-zero entry of the result is read as the 1-based slot for the ship at the same
        // index; a zero leaves that ship unshown.
        var shipOrder = Cfg.Ship.SortOrder(_shipWeight);

        for (int i = 0; i < shipOrder.Length; i++)
        {
            if (shipOrder[i] != 0)
            {
                _ships[shipOrder[i] - 1].SetVisible( true);
                _ships[shipOrder[i] - 1].RefreshShipInfo(shipInfo[i], uid);
            }
        }
    }


    /// <summary>
    /// 刷新解锁界面
    /// </summary>
    /// <param name="teamCount">舰队类别</param>
    public void RefreshUI(int teamCount)
    {
        string teamname = "";
        switch (teamCount)
        {
            case 1:
                teamname = Lang.Get("第一舰队");
                break;
            case 2:
                teamname = Lang.Get("第二舰队");
                break;
            case 3:
                teamname = Lang.Get("第三舰队");
                break;
            default:
                teamname = string.Empty;
                break;
        }

        // Example: teamCount 3 labels the note with the third fleet name. Values outside 1 to 3
        // give an empty name, and the note is shown only when teamCount is at most 3.
        _note.text = string.Format(Lang.Get("暂未开启{0}"), teamname);
        noteObject.SetActive(teamCount-1<3);
        ships.SetActive(false);
    }
}



public class _TargetShipItem : BindTransform
{
    private Text _txtName;
    private Image _iconShip;
    private Image _imgBg;
    private Image _imgShipType;
    private Image _imgSoldier;
    private Button _btnShip;

    public _TargetShipItem(Transform trans)
        : base(trans)
    {
        _txtName = transform.Find<Text>("_txtName");
        _iconShip = transform.Find<Image>("_iconShip");
        _imgBg = transform.Find<Image>("_imgBg");
        _imgSoldier = transform.Find<Image>("_imgSoldier");
        _imgShipType = transform.Find<Image>("Image");

        // The background image doubles as the click target.
        _btnShip = transform.Find<Button>("_imgBg");
    }

    public void RefreshShipInfo(P_TargetShipInfo info, int uid)
    {
        SetContent(info);
        SetColor(info);

        // The click handler captures uid and this ship's id, sends them as a JSON array, and opens
        // _D_ShipPropertyTip with the reply.
        UguiExtension.SetListener(_btnShip.onClick, () =>
        {
            Rpc.Send<P_TargetPlayerShip>("getTargetPlayerShip", Json.ToJsonString(new object[] { uid,info.ship_id }), data=> {
                DialogManager.Show<_D_ShipPropertyTip>().OnShow(data.ship_info.ship_id, data);
            });
        });
    }

    private void SetContent(P_TargetShipInfo info)
    {
        _txtName.text = Lang.Get("Lv.") + info.ship_lv + " " + Cfg.Ship.GetShipName(info.ship_id);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(info.ship_id));
        _imgSoldier.color = _ColorConfig.GetLightQuaColorHSV(info.qua);
    }

    private void SetColor(P_TargetShipInfo info)
    {
        _txtName.color = _ColorConfig.GetQuaColor(info.qua);
        _imgBg.color = _ColorConfig.GetLightQuaColorHSV(info.qua);
        _iconShip.sprite = Cfg.Ship.GetShipIcon(info.ship_id);
    }

}

/// <summary>
/// Shape of the getTargetPlayerInfo reply. team_count decides how many fleet rows are built, and
/// team_names must have at least that many entries.
/// </summary>
internal class P_TargetPlayer
{
    public P_TargetPlayInfo uinfo;
    public P_TargetShipInfo[] ship_list;
    public List<P_ShipTeamInfo> team_names;
    public int team_count;
}


public class P_TargetShipInfo
{
    /// <summary>
    /// team_id links the ship to a P_ShipTeamInfo entry; qua drives the name and background
    /// colours.
    /// </summary>
    public int team_id;
    public int qua;
    public int ship_lv;
    public int star_lv;
    public int ship_id;
    public int seq;


}

public class P_TargetPlayInfo
{
    public int uid;
    public string uname;
    public int upower;
    public int uphoto;
    public int uchief;
    public int world_pos;
    public int photo_frame;
    public int league_id;
}


public class P_TargetPlayerShip
{
    public P_ShipInfo ship_info;
    public P_RadarInfo radar_info;
    public P_Captain captain_info;
    //装备镀层后返回的
    public string equip_plat_suit;
    /// <summary>
    /// Parses radar_info.extra_attr as a JSON object of string to int and stores it in _extraAttr;
    /// this is skipped when there is no radar info.
    /// </summary>
    public void init()
    {
        if( radar_info != null)
        {
            radar_info._extraAttr = LitJson.JsonMapper.ToObject<Dictionary<string, int>>(radar_info.extra_attr);
        }

    }

    /// <summary>
    /// Returns null when no gilding string was sent. Otherwise it parses the string into items and
    /// keeps each id whose id and count match suit data in Cfg.Gilding, which may leave the list
    /// empty.
    /// </summary>
    public List<int> GetGildingSuit()
    {
        if (string.IsNullOrEmpty(this.equip_plat_suit))
        {
            return null;
        }

        P_Item[] items = GlobalUtils.ParseItem(this.equip_plat_suit);
        List<int> suitList = new List<int>();
        for (int i = 0; i < items.Length; i++)
        {
            int id = items[i].id;
            int once = items[i].count;
            if (Cfg.Gilding.GetSuitData(id, once) != null)
            {
                suitList.Add(id);
            }
        }
        return suitList;
    }
}
