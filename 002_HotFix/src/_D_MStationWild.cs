/*
 * Shows details for a wild planet unit: its name, its coordinates as a hyperlink, the shortest
 * fleet travel time and ten reward slots filled from the server. OnShow fills the header and
 * clears the list, then GetReward sends getWildDropInfo and ShowReward parses the reply into
 * RewardItem rows. OnCreate listens for WorldUnitInfoChange to re-show or close the dialog, wires
 * the attack and quit buttons, and sets the coordinate link handler. _planetInfo must be set by
 * OnShow before those handlers run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_MStationWild : Dialog
{
    private Text _name;
    private JDText _pos;
    private Text _time;
    private ListView _list;
    private Button _btnAtk;
    private Button _btnQuit;
    P_WorldUnitInfo _planetInfo;

    protected override void InitRef()
    {
        _name = Find<Text>("Main/View1/Text_name");
        _pos = Find<JDText>("Main/View1/Text_pos");
        _time = Find<Text>("Main/View1/Text_time");
        var content = Find<RectTransform>("Main/View2/Content");
        // The first child of Content is the row template passed to ListView.Create.
        var item = content.GetChild(0).gameObject;
        _list = ListView.Create<RewardItem>(content, item);
        _btnAtk = Find<Button>("Main/Btn_atk");
        _btnQuit = Find<Button>("Main/Btn_quit");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {
        AddEvent<int, P_WorldUnitInfo>(EventCenter.Instance.WorldUnitInfoChange, (planetId, info) =>
        {
            // Events that arrive while the dialog is hidden, or that concern other planets, are
            // ignored. A null info for this planet closes the dialog.
            if (!IsShowing)
                return;
            if (planetId != _planetInfo.planet_id)
                return;
            if (info == null)
                Close();
            else
                OnShow(info);
        });
        _btnQuit.onClick.AddListener(Close);
        _btnAtk.onClick.AddListener(() =>
        {
            // Hands the planet to the fleet-action dialog and closes this one.
            DialogManager.Show<_D_FleetAction_base>().OnAtkMStationWild(_planetInfo);
            Close();
        });
        SetCoordToTalk();
    }

    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _planetInfo = planetInfo;
        _name.text = planetInfo.planet_name2;
        _pos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        int time = WorldUtils.Inst.GetShortestBaseReachTime(_planetInfo.planet_id,
            _planetInfo.GetPlanetType(), GameRules.PlanetTypeToBattleType(_planetInfo.GetPlanetType()));
        // A non-positive reach time is treated as no fleet being able to reach the planet.
        if (time <= 0)
            _time.text = Lang.Get("无舰队可达");
        else
            _time.text = String.Format(Lang.Get("航行时间: {0}"), WorldUtils.CountTime(time));
        // Old rewards are cleared before the request so they are not shown while the reply is
        // pending.
        ClearView();
        GetReward();

    }

    void GetReward()
    {
        Rpc.Send<string>("getWildDropInfo", Json.ToJsonString(new object[]{
            _planetInfo.land_type, _planetInfo.land_lv, _planetInfo.planet_id }), data =>
       {
           // A reply that arrives after the dialog closed is dropped.
           if (!IsShowing)
               return;
           ShowReward(data);
       });
    }

    void ClearView()
    {
        _list.Clear();
    }

    void ShowReward(string reward)
    {
        _list.Clear();
        // The reply is a comma-separated list of entries, each either id or id|count, and a
        // missing count becomes 0. For example, "7|3,9" yields (7,3) and (9,0), followed by eight
        // empty slots.
        string[] ss = reward.Split(',');
        P_Item[] items = new P_Item[ss.Length];
        for (int i = 0; i < ss.Length; i++)
        {
            string[] s = ss[i].Split('|');
            int id = Convert.ToInt32(s[0]);
            int count = 0;
            if (s.Length > 1)
                count = Convert.ToInt32(s[1]);
            items[i] = new P_Item(id, count);
        }
        // Exactly ten slots are added; entries past the tenth are parsed but not shown.
        for (int i = 0; i < 10; i++)
        {
            if (i < ss.Length)
                _list.AddItem<RewardItem>().Refresh(items[i]);
            else
                _list.AddItem<RewardItem>().SetEmpty();
        }
    }

    void SetCoordToTalk()
    {
        _pos.SetHyperlinkCallback((text, url) =>
        {
            // The link url is split on '|', and its fourth and fifth fields are parsed as the x
            // and y coordinates passed to the chat dialog.
            string[] s = url.Split('|');
            var coord = new Vector2(int.Parse(s[3]), int.Parse(s[4]));
            DialogManager.Show<_D_Talk>().OnShowWithCoord(coord);
        });
    }

    /// <summary>
    /// Free holds the empty-slot look. Busy holds the quality background and the icon, and the icon
    /// button opens a tip for the captured item id and count.
    /// </summary>
    class RewardItem : ListItem
    {
        GameObject _free;
        Image _qua;
        Image _icon;
        Button _detail;

        public override void OnCreate()
        {
            _free = transform.Find("Free").gameObject;
            _qua = transform.Find<Image>("Busy");
            _icon = transform.Find<Image>("Busy/Img_icon");
            _detail = transform.Find<Button>("Busy/Img_icon");
        }

        public void Refresh(P_Item item)
        {
            _free.SetActive(false);
            _qua.gameObject.SetActive(true);
            ItemForShow iItem = ItemForShow.Create(item.id, item.count);
            _qua.color = _ColorConfig.GetQuaColorHSV(iItem.GetQua());
            _icon.sprite = iItem.GetIcon();
            _detail.onClick.SetListener(() =>
            {
                ItemHelper.ShowTip(item.id, item.count, _detail.transform);
            });
        }

        public void SetEmpty()
        {
            _free.SetActive(true);
            _qua.gameObject.SetActive(false);
        }
    }
}
