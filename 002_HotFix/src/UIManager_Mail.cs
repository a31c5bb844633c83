/*
 * Builds the mail screen's UI pieces: a tech-unlock row, a battle-report panel with a damage tab
 * and an honor tab, honor ranking rows, mail list rows and a prize row. _MailFightInfo.Refresh
 * takes a P_MailDetail and fills both sides' header data. It splits ships into attacker and
 * defender lists and resets per-tab flags, so each tab builds its content only the first time it
 * opens after a Refresh. _MailListItem.Refresh stores a P_Mail in Info, which every other Set
 * method on the row reads. Several of those methods re-fetch the mail from MailInfo by mid before
 * using it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

#region _LvUpUnlockTechItem
/// <summary>
/// List row that shows one tech's icon, name and level; OnCreate caches the three child components
/// and must run before Refresh uses them.
/// </summary>
public class _LvUpUnlockTechItem : ListItem
{
    Image _icon;
    JDText _textName;
    JDText _textLv;

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Icon");
        _textName = transform.Find<JDText>("Name");
        _textLv = transform.Find<JDText>("Lv");
    }

    /// <summary>
    /// The icon, name and level all come from Cfg.Tech using the same id, and the level is placed
    /// in the localized "Lv.{0}" template.
    /// </summary>
    public void Refresh(int tid)
    {
        _icon.sprite = Cfg.Tech.GetTechIcon(tid);
        _textName.text = Cfg.Tech.GetTechName(tid);
        _textLv.text = Lang.Get("Lv.{0}", Cfg.Tech.GetTechLv(tid));
    }
}
#endregion
/// <summary>
/// Battle-report panel bound to an existing transform; the constructor finds every child by path
/// and then wires the button listeners.
/// </summary>
public class _MailFightInfo : BindTransform
{
    ObjectGroup _group;

    /// <summary>
    /// These jump to the world view at the coordinates that Refresh stores in _atk and _def.
    /// </summary>
    readonly Button _btnAttackToWorld;
    readonly Button _btnDefenceToWorld;
    /// <summary>
    /// Each two-element array below uses index 0 for the attacker (User_01 / Img_Atk) and index 1
    /// for the defender (User_02 / Img_Def).
    /// </summary>
    readonly Text[] _sideNames;
    readonly Text[] _totalSoldier;
    readonly Text[] _sideCoords;
    readonly Image[] _sideHeadIcons;
    readonly Image[] _sideResultIcons;
    _StateFlag[] _sideCountryIcons;
    /// <summary>
    /// Filled from the two result images' prefab sprites; GetResultIconSprite1 uses index 0 for a
    /// win and index 1 for a loss.
    /// </summary>
    readonly Sprite[] _sideResultIconSprites;

    readonly ListView _listViewHonor;
    readonly _BattleContrastPanel _listDamage;

    readonly Button[] _tabBtns;
    readonly Image[] _tabBtnBacks;
    readonly Text[] _tabBtnTexts;
    readonly Color _colorSelectTabText = Color.white;
    readonly Color _colorUnselectTabText = new Color(0f, 0.8f, 1f, 1f);
    readonly GameObject[] _contentTabs;
    readonly Sprite _spriteSelectTabBtn;
    readonly Sprite _spriteUnselectTabBtn;

    /// <summary>
    /// Each value is a position in _tabBtns, _tabBtnBacks, _tabBtnTexts and _contentTabs: 0 is the
    /// "02Root" damage content and 1 is the "04Root" honor content.
    /// </summary>
    internal static class TabIndex
    {
        public static int TabDamageConstrast = 0;
        public static int TabHonor = 1;

    }

    /// <summary>
    /// World coordinates of each side's castle, set by Refresh and read when a world button is
    /// clicked; they are zero vectors until the first Refresh.
    /// </summary>
    Vector2 _atk;
    Vector2 _def;

    /// <summary>
    /// Kept so RefreshTab can build a tab's content later, when that tab is first opened.
    /// </summary>
    P_MailDetail _data;

    /// <summary>
    /// Lazy-build flags; Refresh clears them, and RefreshTab sets the damage and honor flags after
    /// building that content.
    /// </summary>
    bool _hasShownDamageList = false;
    bool _hasShownKillList = false;
    bool _hasShownHonorList = false;
    int _lastTabIndex = 0;

    /// <summary>
    /// 双方基础战船数据
    /// </summary>
    List<P_ShipFightingInfo> _atkShips = new List<P_ShipFightingInfo>(6);
    /// <summary>
    /// Filled by Refresh from ship_info and padded with nulls so both lists have the same length.
    /// </summary>
    List<P_ShipFightingInfo> _defShips = new List<P_ShipFightingInfo>(6);

    /// <summary>
    /// The order matters: the result images must be found before their sprites are copied, and the
    /// ObjectGroup must be read before the tab sprites are taken from it.
    /// </summary>
    public _MailFightInfo(Transform trans) : base(trans)
    {
        _sideNames = new Text[2];
        _totalSoldier = new Text[2];
        _sideCoords = new Text[2];
        _sideHeadIcons = new Image[2];
        _sideResultIcons = new Image[2];
        RectTransform[] _sideCountryFlagRoots = new RectTransform[2];
        _sideResultIconSprites = new Sprite[2];

        _btnAttackToWorld = transform.Find<Button>("User/User_01/Btn_aktworld");
        _btnDefenceToWorld = transform.Find<Button>("User/User_02/Btn_defworld");
        _sideNames[0] = transform.Find<Text>("User/User_01/Text_name");
        _sideNames[1] = transform.Find<Text>("User/User_02/Text_name");
        _totalSoldier[0] = transform.Find<Text>("User/User_01/Text_soldier");
        _totalSoldier[1] = transform.Find<Text>("User/User_02/Text_soldier");
        _sideCoords[0] = transform.Find<Text>("User/User_01/Text_coord");
        _sideCoords[1] = transform.Find<Text>("User/User_02/Text_coord");
        _sideHeadIcons[0] = transform.Find<Image>("User/User_01/Img_head");
        _sideHeadIcons[1] = transform.Find<Image>("User/User_02/Img_head");
        _sideResultIcons[0] = transform.Find<Image>("VictoryDefeat/Img_Atk");
        _sideResultIcons[1] = transform.Find<Image>("VictoryDefeat/Img_Def");
        _sideCountryFlagRoots[0] = transform.Find<RectTransform>("VictoryDefeat/Img_AtkState");
        _sideCountryFlagRoots[1] = transform.Find<RectTransform>("VictoryDefeat/Img_DefState");

        // Each flag wraps the RectTransform found for its side; SetState on it is called from
        // Refresh.
        _sideCountryIcons = new _StateFlag[2] { new _StateFlag(_sideCountryFlagRoots[0]), new _StateFlag(_sideCountryFlagRoots[1]) };

        // The prefab's sprites are captured here, before Refresh overwrites the images, so that
        // both sprites stay available for later swaps.
        _sideResultIconSprites[0] = _sideResultIcons[0].sprite;
        _sideResultIconSprites[1] = _sideResultIcons[1].sprite;


        // The root's ObjectGroup supplies the tab button sprites by name.
        ObjectGroup _objectGroup = transform.GetComponent<ObjectGroup>();

        GameObject contrastDetailPanel = transform.Find("ContrastDetailPanel").gameObject;
        // The detail list lives in ContrastDetailPanel and is handed to the damage panel, together
        // with the two damage sliders and the email dialog instance.
        ListView listViewContrastDetail = ListView.Create<_BattleContrastDetailItem>(contrastDetailPanel.transform.Find("Main/Scroll View"));
        _D_Top_Email dialog = DialogManager.GetInstanceOfDialog<_D_Top_Email>();
        _listDamage = new _BattleContrastPanel();
        _listDamage.InitDamagePanel(transform.Find("02Root/Inf/Scroll View"), transform.Find<Slider>("02Root/02Title_Inf/SliderMyDamage"), transform.Find<Slider>("02Root/02Title_Inf/SliderEnemyDamage"), contrastDetailPanel, listViewContrastDetail, dialog, 5);
        _listDamage.PerItemHeight = 42;

        _listViewHonor = ListView.Create<_MailHonorListItem>(transform.Find("04Root/Inf/Scroll View"));

        // Tabs
        _tabBtns = new Button[]
        {
            transform.Find<Button>("Button/01"),
            transform.Find<Button>("Button/02")
        };

        // These arrays run parallel to _tabBtns, so the same index always means the same tab in
        // every array.
        _tabBtnBacks = new Image[] { _tabBtns[0].transform.GetComponent<Image>(), _tabBtns[1].transform.GetComponent<Image>() };
        _tabBtnTexts = new Text[] { _tabBtns[0].transform.Find<Text>("Text"), _tabBtns[1].transform.Find< Text>("Text") };
        _contentTabs = new GameObject[] { transform.Find("02Root").gameObject, transform.Find("04Root").gameObject };

        _spriteSelectTabBtn = _objectGroup.Sprite("SelectBtnSprite");
        _spriteUnselectTabBtn = _objectGroup.Sprite("UnselectBtnSprite");

        InitListerner();
    }

    /// <summary>
    /// The world buttons convert the stored coordinate to a planet id at click time, so they always
    /// follow the latest Refresh.
    /// </summary>
    void InitListerner()
    {
        _btnAttackToWorld.onClick.AddListener(() =>
        {
            var planetId = WorldPositionCul.WorldPosToPlanetId(_atk);
            WorldConfig.WorldController.EnterWorld(false, planetId);
        });

        _btnDefenceToWorld.onClick.AddListener(() =>
        {
            var planetId = WorldPositionCul.WorldPosToPlanetId(_def);
            WorldConfig.WorldController.EnterWorld(false, planetId);
        });

        for (int i = 0, j = _tabBtns.Length; i < j; ++i)
        {
            // A copy is needed because the lambda would otherwise capture the shared loop
            // variable. Every button would then call RefreshTab(2), which matches no tab.
            int index = i;
            _tabBtns[i].onClick.AddListener(() => { RefreshTab(index); });
        }
    }

    /// <summary>
    /// Picks the prefab's win sprite (index 0) or loss sprite (index 1); Refresh calls it with
    /// opposite flags for the two sides.
    /// </summary>
    Sprite GetResultIconSprite1(bool isWin)
    {
        if (isWin)
            return _sideResultIconSprites[0];
        else
            return _sideResultIconSprites[1];
    }


    /// <summary>
    /// Fills both sides' headers, rebuilds the ship lists, clears the lazy flags and opens the
    /// damage tab, which builds its list at once.
    /// </summary>
    public void Refresh(P_MailDetail data)
    {
        _data = data;

        // Only win == 1 counts as an attacker win; any other value shows the defender as the
        // winner.
        bool isAtkWin = data.win == 1;

        #region 攻击方信息

        _sideResultIcons[0].sprite = GetResultIconSprite1(isAtkWin);
        _sideCountryIcons[0].SetState(data.atk_state);
        _sideNames[0].text = data.uname_atk;

        // The castle id becomes a coordinate, which is cached for the world button and shown as
        // "[x,y]".
        Vector2 coord = GLobal.GetCoordByCastleId(data.castle_id_atk);
        _atk = coord;
        _sideCoords[0].text = string.Format("[{0},{1}]", coord.x, coord.y);
        _sideHeadIcons[0].sprite = Cfg.Role.GetHeadIcon(data.atk_photo);
        #endregion


        #region 防守方信息

        _sideResultIcons[1].sprite = GetResultIconSprite1(!isAtkWin);
        _sideCountryIcons[1].SetState(data.def_state);
        _sideNames[1].text = data.uname_def;

        coord = GLobal.GetCoordByCastleId(data.castle_id_def);
        _def = coord;
        _sideCoords[1].text = string.Format("[{0},{1}]", coord.x, coord.y);

        // When def_state_detail equals 2, the defender's head comes from WorldUtils.GetLegendIcon;
        // otherwise it comes from the role config, like the attacker's.
        if (data.def_state_detail == 2)
        {
            _sideHeadIcons[1].sprite = WorldUtils.GetLegendIcon(data.def_photo);
        }
        else
        {
            _sideHeadIcons[1].sprite = Cfg.Role.GetHeadIcon(data.def_photo);
        }


        #endregion

        _totalSoldier[0].text = string.Format(Lang.Get("损兵：{0}"), GLobal.NumFormat(data.atk_loss_hp));
        _totalSoldier[1].text = string.Format(Lang.Get("损兵：{0}"), GLobal.NumFormat(data.def_loss_hp));

        // Cleared first so that repeated Refresh calls do not append to the previous mail's ships.
        _atkShips.Clear();
        _defShips.Clear();

        int count = data.ship_info.Count;
        int atkCount;
        int defCount;

        for (int i = 0; i < count; i++)
        {
            P_ShipFightingInfo shipInfo = data.ship_info[i];
            // A ship_uuid below 20000 puts the ship on the attacker's side, and any other uuid
            // puts it on the defender's side; for example, 10003 goes to attackers and 20001 goes
            // to defenders.
            if (shipInfo.ship_uuid < 20000)
            {
                _atkShips.Add(shipInfo);
            }
            else
            {
                _defShips.Add(shipInfo);
            }
        }

        atkCount = _atkShips.Count;
        defCount = _defShips.Count;

        // Pads the shorter list with nulls. For example, 4 attacker ships and 2 defender ships
        // gives two nulls in _defShips, so both lists have 4 entries; readers must allow for null.
        count = System.Math.Max(atkCount, defCount);
        while (_atkShips.Count < count)
        {
            _atkShips.Add(null);
        }
        while (_defShips.Count < count)
        {
            _defShips.Add(null);
        }


        // Clearing these makes each tab rebuild from the new mail the next time it opens.
        _hasShownDamageList = false;
        _hasShownKillList = false;
        _hasShownHonorList = false;
        RefreshTab(TabIndex.TabDamageConstrast);
    }

    /// <summary>
    /// Totals honor per player, but only for the local player's side of the battle. The side is the
    /// attacker when the player's ustate equals atk_state. Ships with uid &lt;= 0 and ships on the
    /// other side are skipped.
    /// </summary>
    public void RefreshHonorList(P_MailDetail mailDetail)
    {
        var shipInfos = mailDetail.ship_info;
        var honorDict = new Dictionary<int, P_FleetsHonor>();
        var isAtk = mailDetail.atk_state == Uinfo.Instance.Player.Info.ustate;

        for (int i = 0, j = shipInfos.Count; i < j; ++i)
        {
            var info = shipInfos[i];
            if (info.uid <= 0)
                continue;
            // Keeps a ship only when its uuid side (below 20000 means attacker) matches the local
            // player's side.
            if ((info.ship_uuid < 20000) != isAtk)
                continue;

            P_FleetsHonor data;
            if (!honorDict.ContainsKey(info.uid))
            {
                honorDict.Add(info.uid, new P_FleetsHonor());
                data = honorDict[info.uid];
                data.uid = info.uid;
                // A uuid above 20000 takes the defender's state as the league id; otherwise the
                // attacker's state is used. The name is looked up in relate_uinfo with the uid as
                // a string key.
                data.league_id = info.ship_uuid > 20000 ? mailDetail.def_state : mailDetail.atk_state;
                var infoR = mailDetail.relate_uinfo[info.uid.ToString()];
                data.name = infoR.uname;
            }
            else
            {
                data = honorDict[info.uid];
                data.uid = info.uid;
            }

            // Only distinct battle_order values are stored, so their count is the number of
            // fleets. For example, ships with orders 1, 1 and 2 count as 2 fleets.
            if (!data.fleetOrders.Contains(info.battle_order))
            {
                data.fleetOrders.Add(info.battle_order);
            }

            // Honor is summed over all of this uid's ships.
            data.honor += info.battle_add_face;
        }

        _listViewHonor.Clear();

        int order = 0;
        var list = honorDict.Values.ToList();
        // Sorts by honor, highest first, with ties broken by lower uid. For example, (uid 7, 500),
        // (uid 3, 800) and (uid 2, 500) become uid 3, then 2, then 7.
        list.Sort((P_FleetsHonor a, P_FleetsHonor b) =>
        {
            if (a.honor == b.honor)
            {
                return a.uid.CompareTo(b.uid);
            }
            else
            {
                return b.honor.CompareTo(a.honor);
            }
        });

        foreach(var value in list)
        {
            var data = value;
            // The row's position is passed for its alternating background, and the row is marked
            // as self when its uid equals User.Uid.
            _listViewHonor.AddItem<_MailHonorListItem>().Refresh(data.league_id, data.name, data.fleetOrders.Count, data.honor, order, User.Uid == value.uid);
            ++order;
        }
    }

    /// <summary>
    /// Shows only the chosen content root and swaps each button's sprite and text color. It then
    /// builds that tab's list if it is not yet built. An index outside 0..1 hides every tab.
    /// </summary>
    void RefreshTab(int tabIndex)
    {
        _lastTabIndex = tabIndex;
        for (int i = 0, j = _contentTabs.Length; i < j; ++i)
        {
            _contentTabs[i].SetActive(i == tabIndex);
            _tabBtnBacks[i].sprite = i == tabIndex ? _spriteSelectTabBtn : _spriteUnselectTabBtn;
            _tabBtnTexts[i].color = i == tabIndex ? _colorSelectTabText : _colorUnselectTabText;
        }

        if (tabIndex == TabIndex.TabDamageConstrast)
        {
            if (!_hasShownDamageList)
            {
                // Copies the mail's per-round and ship fields into a P_Battle so the damage panel
                // can compute its comparison from battle data; the names of both sides are passed
                // alongside.
                _listDamage.CalculateDamageDetail(new P_Battle()
                {
                     round_lost_hp_detail = _data.round_lost_hp_detail,
                     round_kill_hp_detail = _data.round_kill_hp_detail,
                     ship_info = _data.ship_info,
                     relate_uinfo = _data.relate_uinfo,
                     team_names = _data.team_names,
                     round_use_time_detail = _data.round_use_time_detail,
                }, _data.uname_atk, _data.uname_def);

                _hasShownDamageList = true;

                // The slider animation plays only on the first build after a Refresh, not each
                // time the user switches back to this tab.
                _listDamage.PlaySlidersAnime();
            }
        }
        else if (tabIndex == TabIndex.TabHonor)
        {
            if (!_hasShownHonorList)
            {
                RefreshHonorList(_data);
                _hasShownHonorList = true;
            }
        }
    }
}

#region _MailHonorListItem
/// <summary>
/// Per-player honor total used by RefreshHonorList; fleetOrders starts as an empty list, so
/// Contains and Add work on a new entry.
/// </summary>
internal class P_FleetsHonor
{
    public int league_id;
    public string name;
    public long honor;
    public int uid;

    public List<int> fleetOrders = new List<int>();
}

/// <summary>
/// Honor ranking row: the commander name with an optional league prefix, the fleet count and the
/// honor total, colored differently for the local player.
/// </summary>
public class _MailHonorListItem : ListItem
{
    JDText _textCommanderName;
    JDText _textFleetCount;
    JDText _textHonor;
    GameObject _bg1;
    GameObject _bg2;

    readonly Color _selfColor = new Color(0.0f, 1.0f, 0.6f);
    /// <summary>
    /// The other-players color is written as 8-bit channel values divided by 255.
    /// </summary>
    readonly Color _othersColor = new Color(91.0f / 255.0f, 165.0f / 255.0f, 189.0f / 255.0f); 

    public override void OnCreate()
    {
        _textCommanderName = transform.Find<JDText>("TextName");
        _textFleetCount = transform.Find<JDText>("TextFleetName");
        _textHonor = transform.Find<JDText>("TextHonor");
        _bg1 = transform.Find("Background_1").gameObject;
        _bg2 = transform.Find("Background_2").gameObject;
    }

    /// <summary>
    /// A league tag is prefixed as "[league]name" only when ServerLeagueList reports that the
    /// league exists. Even orders show Background_1 and odd orders show Background_2, so row 0 uses
    /// the first background. All three colors are set in both branches, so a reused row never keeps
    /// an old color.
    /// </summary>
    public void Refresh(int leagueId, string name, int fleetCount, long honor, int order, bool isSelf = false)
    {
        if(Singleton<ServerLeagueList>.Instance.CheckLeagueExist(leagueId, false))
        {
            _textCommanderName.text = Lang.Get("[{0}]{1}", Singleton<ServerLeagueList>.Instance.GetLeagueName(leagueId), name);
        }
        else
        {
            _textCommanderName.text = name;
        }

        _textFleetCount.text = fleetCount.ToString();
        _textHonor.text = GLobal.NumFormat(honor);

        if (order % 2 == 0)
        {
            _bg1.SetActive(true);
            _bg2.SetActive(false);
        }
        else
        {
            _bg1.SetActive(false);
            _bg2.SetActive(true);
        }

        if(isSelf)
        {
            _textCommanderName.color = _selfColor;
            _textFleetCount.color = _selfColor;
            _textHonor.color = _selfColor;
        } else
        {
            _textCommanderName.color = _othersColor;
            _textFleetCount.color = _othersColor;
            _textHonor.color = _othersColor;
        }
    }
}

#endregion

#region 邮件列表项
/// <summary>
/// Mail list row that shows the title, description and time, the read and lock state, the
/// protection countdown, a battle rank icon and a preview of up to six prize items.
/// </summary>
public class _MailListItem : ListItem
{

    public P_Mail Info { get; private set; }

    Text _outTitle;
    Text _outDesc;
    Text _time;
    GameObject[] _objRewardTip; //未领取的有奖提示
    Button _btn2;
    Image _mailRead;
    Button _btnLock;

    /// <summary>
    /// _icons holds the unread sprite [0] and the read sprite [1]; _lockSpirtes holds unlock [0],
    /// lock [1], exclamation mark [2] and search [3].
    /// </summary>
    Sprite[] _icons;
    Sprite[] _lockSpirtes;

    /// <summary>
    /// Title colors: [0] is used for unread mail and [1] (white) for read mail.
    /// </summary>
    Color[] _colors;

    /// <summary>
    /// Reusable buffer for the prize preview, cleared on each build.
    /// </summary>
    readonly List<P_Item2> _prizeList = new List<P_Item2>(3);
    ListView _prizeItemList;

    GameObject _offical;
    Image _iconBattleRank;

    GameObject _objProtectTip;
    JDText _textProtectTip;

    public override void OnCreate()
    {
        _icons = new Sprite[2];
        _lockSpirtes = new Sprite[4];

        _colors = new Color[2];
        _colors[0] = new Color(1, 0.8f, 0);
        _colors[1] = new Color(1, 1, 1);

        // The prize list has no scroll rect; rows are built under "Prize" from the "Prize/01"
        // template.
        _prizeItemList = ListView.Create<_MailPrizeItem3>((ScrollRect)null, transform.Find<RectTransform>("Prize"), transform.Find("Prize/01").gameObject);


        _outTitle = transform.Find<Text>("Text_title");
        _outDesc = transform.Find<Text>("Text_desc");
        _time = transform.Find<Text>("Text_time");
        _btn2 = transform.Find<Button>("Btn_open");

        _mailRead = transform.Find<Image>("Img_read");
        _btnLock = transform.Find<Button>("Btn_lock");


        // This is captured before any Refresh, because SetReadState later overwrites
        // _mailRead.sprite with one of these two sprites.
        _icons[0] = transform.Find<Image>("Img_unread").sprite;
        _icons[1] = _mailRead.sprite;

        _lockSpirtes[0] = transform.Find<Image>("Btn_unlock").sprite;
        _lockSpirtes[1] = transform.Find<Image>("Btn_lock").sprite;
        _lockSpirtes[2] = transform.FindImage("ExclamatoryMark").sprite;
        _lockSpirtes[3] = transform.FindImage("SearchImg").sprite;

        _offical = transform.Find("Obj_Offical").gameObject;

        _iconBattleRank = transform.Find<Image>("BattleRank");

        _btn2.onClick.AddListener(OpenMail);

        _objProtectTip = transform.Find("ProtectTip").gameObject;
        _textProtectTip = transform.Find<JDText>("ProtectTip/Tips/Text");

        _objRewardTip = new GameObject[2] { transform.Find("UnreadReward").gameObject, transform.Find("ReadReward").gameObject };

        // For a pirate-reward mail whose prize is not yet taken, the button opens the mail.
        // Otherwise it locks an unlocked mail, unless MailInfo already counts 20 locked mails, in
        // which case it shows the limit alert. If the mail is already locked, it unlocks it
        // through Uinfo's Mail.
        _btnLock.onClick.AddListener(() =>
        {
            if (Info.IsRelevantToRewardPirate() && !Info.HasGottenPrize())
            {
                OpenMail();
            }
            else
            {
                if (Info.is_lock == 0)
                {
                    if (Singleton<MailInfo>.Instance.GetLockMailCount() < 20)
                    {
                        Singleton<MailInfo>.Instance.Lock(Info.mid, Info.sid);
                    }
                    else
                    {
                        Alert.Ok(Lang.Get("设置强制保护邮件已达上限数量（{0}封）", 20), null);
                    }
                }
                else
                {
                    Uinfo.Instance.Mail.UnLock(Info.mid, Info.sid, null);
                }
            }
        });
    }

    /// <summary>
    /// Reacts only when the collected prize belongs to this row's mail. It then rebuilds the
    /// preview and protection text and hides both reward tips.
    /// </summary>
    public void OnMailPrizeGainEvent(int mid)
    {
        if(mid == Info.mid)
        {
            SetPrizePreView();
            RefreshProtectTime(Info);
            _objRewardTip[0].SetActive(false);
            _objRewardTip[1].SetActive(false);
        }
    }

    /// <summary>
    /// Must run before the other Set methods, which all read Info. The timestamp is turned into
    /// server time and formatted with the localized "MM-dd HH:mm" pattern.
    /// </summary>
    public void Refresh(P_Mail info)
    {
        Info = info;

        _outTitle.text = info.OutTitle;
        _outDesc.text = info.OutDesc;
        _time.text = TimeManager.ToServerDateTime(info.ts).ToString(Lang.Get("MM-dd HH:mm"), CultureInfo.CurrentCulture);

        SetReadState();
        SetPermanentProtectState();
        SetPrizePreView();

        _offical.SetActive(info.send_type == (int)MailSendType.official);
    }

    /// <summary>
    /// Re-reads the mail from MailInfo by mid so the latest lock state is shown. A mail with
    /// MailClass 1 hides the lock button and stops there.
    /// </summary>
    public void SetLockState()
    {
        Info = Singleton<MailInfo>.Instance.FindMailByMid(Info.mid);

        if (Info.MailClass == 1)
        {
            _btnLock.gameObject.SetActive(false);
            return;
        }
        else
        {
            _btnLock.gameObject.SetActive(true);
        }

        // A pirate-reward mail with an unclaimed prize shows the search sprite; other mails show
        // the unlock or lock sprite according to is_lock.
        if (Info.IsRelevantToRewardPirate() && !Info.HasGottenPrize())
        {
            _btnLock.image.sprite = _lockSpirtes[3];
        }
        else
        {
            if (Info.is_lock == (int)TOggle.OFF)
            {
                _btnLock.image.sprite = _lockSpirtes[0];
            }
            else
            {
                _btnLock.image.sprite = _lockSpirtes[1];
            }
        }
    }

    /// <summary>
    /// 设置永久保护状态
    /// </summary>
    public void SetPermanentProtectState()
    {
        // Unlike SetLockState, this uses Info as stored, without a fresh lookup or a MailClass
        // check, and always shows the button.
        RefreshProtectTime(Info);

        _btnLock.gameObject.SetActive(true);

        if (Info.IsRelevantToRewardPirate() && !Info.HasGottenPrize())
        {
            _btnLock.image.sprite = _lockSpirtes[3];
        }
        else
        {
            if (Info.is_lock == (int)TOggle.OFF)
            {
                _btnLock.image.sprite = _lockSpirtes[0];
            }
            else
            {
                _btnLock.image.sprite = _lockSpirtes[1];
            }
        }
    }

    /// <summary>
    /// An unread mail shows the unread icon and gold title and can show only the unread reward tip;
    /// a read mail can show only the read reward tip. At most one tip is ever active.
    /// </summary>
    public void SetReadState()
    {
        if (Info.isread != (int)TOggle.ON)
        {
            _mailRead.sprite = _icons[0];
            _outTitle.color = _colors[0];

            if (Info.CanGetPrize())
            {
                _objRewardTip[0].SetActive(true);
            }
            else
            {
                _objRewardTip[0].SetActive(false);
            }
            _objRewardTip[1].SetActive(false);
        }
        else
        {
            _mailRead.sprite = _icons[1];
            _outTitle.color = _colors[1];

            if (Info.CanGetPrize())
            {
                _objRewardTip[1].SetActive(true);
            }
            else
            {
                _objRewardTip[1].SetActive(false);
            }
            _objRewardTip[0].SetActive(false);
        }

        // SetBattleRank re-fetches Info from MailInfo, so Info may be replaced after this call.
        RefreshProtectTime(Info);
        SetBattleRank();
    }

    /// <summary>
    /// A locked mail shows "∞". Otherwise the remaining time keep_ts minus server now is shown in
    /// whole days, else whole hours, else "&lt;1H", and the tip hides when no time is left. For
    /// example, 200000 s gives "2D", 7200 s gives "2H" and 1800 s gives "&lt;1H".
    /// </summary>
    public void RefreshProtectTime(P_Mail info)
    {
        if (info.is_lock != (int)TOggle.OFF)
        {
            _objProtectTip.SetActive(true);
            _textProtectTip.text = Lang.Get("保护 {0}", "∞");
        }
        else
        {
            long protectTime = info.keep_ts - TimeManager.ServerTimestamp;
            if (protectTime > 0)
            {
                _objProtectTip.SetActive(true);
                string time;
                if (protectTime >= 86400L)
                {
                    time = (protectTime / 86400L).ToString() + "D";
                }
                else if (protectTime >= 3600L)
                {
                    time = (protectTime / 3600L).ToString() + "H";
                }
                else
                {
                    time = "<1H";
                }
                _textProtectTip.text = Lang.Get("保护 {0}", time);
            }
            else
            {
                _objProtectTip.SetActive(false);
            }
        }
    }

    public void SetPrizePreView()
    {
        P_Item2[] items;
        // Uses the claimable reward unless the mail is pirate-related; otherwise it uses
        // battle_get when present, and falls back to an empty array.
        if (Info.CanGetPrize() && !Info.IsRelevantToRewardPirate())
        {
            items = GlobalUtils.ParseItem4(Info.reward);
        }
        else if (!string.IsNullOrEmpty(Info.battle_get))
        {
            items = GlobalUtils.ParseItem4(Info.battle_get); ;
        }
        else
        {
            items = new P_Item2[0];
        }

        SetPrizePreViewList(items);
    }

    void SetPrizePreViewList(P_Item2[] items)
    {
        // A mail whose reward string is set and already collected shows no preview at all,
        // whatever items were passed in.
        if (!string.IsNullOrEmpty(Info.reward) && Info.isget == (int)TOggle.ON)
        {
            _prizeItemList.Clear();
            return;
        }

        _prizeItemList.Clear();
        _prizeList.Clear();

        // Mail types 781 and 782 never show a prize preview.
        if (Info.mtype == 781 || Info.mtype == 782)
        {
            return;
        }

        for (int i = 0; i < items.Length; ++i)
        {
            P_Item2 item = items[i];
            if (item.id == 1 || item.id == 2 || item.id == 3 || item.id == 11 || item.id == 12)
                continue;

            // The limit of 6 applies in input order, before sorting, so items beyond the sixth
            // valid one are dropped even if their quality is higher. Ids missing from Cfg.Item are
            // skipped and do not count toward the limit.
            if (_prizeList.Count < 6)
            {
                if (Cfg.Item.ContainsKey(items[i].id))
                    _prizeList.Add(items[i]);
            }
        }

        // Sorts by quality, highest first, then by higher id. For example, (id 5, qua 3), (id 9,
        // qua 3) and (id 4, qua 5) become 4, 9, 5.
        _prizeList.Sort((P_Item2 a, P_Item2 b) =>
        {
            int aQua = Cfg.Item.GetItemData(a.id).qua;
            int bQua = Cfg.Item.GetItemData(b.id).qua;
            if (aQua == bQua)
            {
                return b.id - a.id;
            }

            return bQua - aQua;
        });

        for (int i = 0; i < _prizeList.Count; i++)
        {
            _prizeItemList.AddItem<_MailPrizeItem3>().Refresh(_prizeList[i]);
        }
    }

    /// <summary>
    /// Shows the email dialog and passes it this row's current Info.
    /// </summary>
    void OpenMail()
    {
        var dialog = DialogManager.Show<_D_Top_Email>();

        dialog.OnShow(Info);
    }

    /// <summary>
    /// Re-reads the mail by mid. When battle_rating is set, it is split on '|' and every part is
    /// parsed as an int, so each part must be an integer or int.Parse throws. The first value
    /// chooses the icon; for example, "85|3" uses 85.
    /// </summary>
    void SetBattleRank()
    {
        Info = Singleton<MailInfo>.Instance.FindMailByMid(Info.mid);

        if (string.IsNullOrEmpty(Info.battle_rating))
        {
            _iconBattleRank.gameObject.SetActive(false);
        }
        else
        {
            _iconBattleRank.gameObject.SetActive(true);

            bool isRead = Info.isread == 1;
            int realTimeRateScore = Info.battle_rating.Split('|').Select(int.Parse).ToArray()[0];
            _iconBattleRank.sprite = Cfg.Mail.GetBattleRankIcon(realTimeRateScore, false, isRead);
        }
    }
}

#endregion

#region _MailPrizeItem1
/// <summary>
/// Prize row for a P_Item, showing its quality-colored name, count, icon and quality frame; tapping
/// the icon shows the item tip.
/// </summary>
public class _MailPrizeItem1 : ListItem
{
    Text _textName;
    Text _textNum;
    Image _imgItem;
    Image _imgQua;
    Button _btn;

    public override void OnCreate()
    {
        _textName = transform.Find<Text>("Text_name");
        _textNum = transform.Find<Text>("Text_num");
        _imgItem = transform.Find<Image>("Img_icon");
        _imgQua = transform.Find<Image>("Img_qua");
        // The button sits on the same "Img_icon" object as the icon image.
        _btn = transform.Find<Button>("Img_icon");
    }

    public void Refresh(P_Item item)
    {
        var itemShow = ItemForShow.Create(item.id, item.count);
        _textName.text = itemShow.GetName();
        _textName.color = _ColorConfig.GetQuaColor(itemShow.GetQua());
        // The listener is set on each Refresh, and its lambda captures the item passed to this
        // call, so the tip shows that item's id and count.
        UguiExtension.SetListener(_btn.onClick, () =>
        {
            ItemHelper.ShowTip(item.id, item.count, _btn.transform, -1, true);
        });

        _textNum.text = "x" + GLobal.NumFormat(itemShow.GetCount());
        _imgItem.sprite = itemShow.GetIcon();
        _imgQua.color = _ColorConfig.GetQuaColorHSV(itemShow.GetQua());
    }
}
#endregion
