/*
 * Shows the attack and defence summary of a star fortress mail: both sides' names, coordinates,
 * head icons and state flags, the loss totals and a list of per-ship fight rows. The constructor
 * binds all fields and attaches the two jump buttons once. Refresh stores each side's coordinates
 * in _atk and _def, which those buttons read when clicked, so a jump always targets the sides from
 * the latest Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

/*  星际要塞攻防列表 */

public class _MailStarDestroyerList : BindTransform
{
    private Button _btnAttackToWorld;
    private Button _btnDefenceToWorld;
    /// <summary>
    /// Index 0 of each side array is the attacker and index 1 is the defender.
    /// </summary>
    private Text[] _sideNames = new Text[2];
    private Text[] _totalSoldier = new Text[2];
    private Text[] _lossSoldier;
    private Text[] _sideCoords = new Text[2];
    private Image[] _sideHeadIcons = new Image[2];
    private _StateFlag[] _sideCountryIcons = new _StateFlag[2];
    private Sprite[] _sideResultIconSprites = new Sprite[2];
    private Text _totalSoldier2;
    private Text _totalLost2;
    private Transform _root;
    private ListView _list;
    
    private Vector2 _atk;
    private Vector2 _def;

    public _MailStarDestroyerList(Transform trans) : base(trans)
    {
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
        _sideCountryIcons[0] = new _StateFlag(transform.Find<RectTransform>("VictoryDefeat/Img_AtkState"));
        _sideCountryIcons[1] = new _StateFlag(transform.Find<RectTransform>("VictoryDefeat/Img_DefState"));
        _totalSoldier2 = transform.Find<Text>("Soldier/User_02/Text_soldier");
        _totalLost2 = transform.Find<Text>("Soldier/User_02/Text_die");
        _root = transform.Find<Transform>("ScrollView");
        _list = ListView.Create<ListFightItem>(_root);
        InitListerner();
    }

    private void InitListerner()
    {
        // Jumping closes every dialog and turns the stored coordinate into a planet id for the
        // world trigger. It switches scene only when the current scene is not already World.
        _btnAttackToWorld.onClick.AddListener(() =>
        {
            DialogManager.CloseAllDialog();
            var cid = WorldPositionCul.WorldPosToPlanetId(_atk);
            WorldTrigger.Inst.SetNextTargetPos(cid);
            if (_GameSceneManager.Instance.CurrentScene.Name != "World")
            {
                _GameSceneManager.Instance.SwitchScene("World");
            }
            
        });
        _btnDefenceToWorld.onClick.AddListener(() =>
        {
            DialogManager.CloseAllDialog();
            var cid = WorldPositionCul.WorldPosToPlanetId(_def);
            WorldTrigger.Inst.SetNextTargetPos(cid);
            if (_GameSceneManager.Instance.CurrentScene.Name != "World")
            {
                _GameSceneManager.Instance.SwitchScene("World");
            }
        });
    }

    public void Refresh(P_StarDestroyerMail data)
    {
        // Resets the scroll view to the top so a reused panel does not keep the previous mail's
        // scroll position.
        _list.ScrollRect.verticalNormalizedPosition = 1f;
        
        // A negative state is shown as state 0.
        _sideCountryIcons[0].SetState(data.atk.state >= 0 ? data.atk.state : 0, false, default(Color), (int)VerticalLayout.Bottom);
        _sideNames[0].text = data.atk.name;
        // The castle id is turned into map coordinates once and reused for both the label, such as
        // "[120,45]", and the jump button.
        var position1 = GLobal.GetCoordByCastleId(data.atk.castle_id);
        _atk = position1;
        _sideCoords[0].text = string.Format("[{0},{1}]",position1.x,position1.y);
        _sideHeadIcons[0].sprite =
            Cfg.Role.GetHeadIcon(data.atk.photo);
        _sideCountryIcons[1].SetState(data.def.state >= 0 ? data.def.state : 0, false, default(Color), (int)VerticalLayout.Bottom);
        _sideNames[1].text = data.def.name;
        var position2 = GLobal.GetCoordByCastleId(data.def.castle_id);
        _def = position2;
        _sideCoords[1].text = string.Format("[{0},{1}]", position2.x, position2.y);
        _sideHeadIcons[1].sprite =
            Cfg.Role.GetHeadIcon(data.def.photo);
        _totalSoldier[0].text = string.Format(Lang.Get("损兵：{0}"), 0);
        _totalSoldier[1].text = string.Format(Lang.Get("损兵：{0}"), GLobal.NumFormat(data.all_lost_soldier));
        _totalSoldier2.text = string.Format(Lang.Get("总兵力：{0}"), GLobal.NumFormat(data.all_lost_soldier));
        _totalLost2.text = string.Format(Lang.Get("损失兵力：{0}"), GLobal.NumFormat(data.all_lost_soldier));
        // Rows from the previous mail are cleared first. Then one ListFightItem is added for each
        // entry of data.ship_info, and each row is also given the whole mail.
        _list.Clear();
        var list = data.ship_info;
        foreach (var item in list)
        {
            _list.AddItem<ListFightItem>().Refresh(item, data);
        }
    }
}
