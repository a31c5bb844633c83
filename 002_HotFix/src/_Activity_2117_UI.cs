/*
 * Shows activity 2117 either as a pre-activity description with a countdown to the next start or,
 * once ActInfo_2117 exists, as a battle panel that lists attacked bases and a status text. A
 * per-second tick refreshes the countdown and rebuilds the status text from the state info. When
 * every state is finished, the tick enlarges the text and swaps the planet model once from the
 * rotten type to the other. Any RemindActivity broadcast re-runs OnShow, which rebuilds the list.
 * Each row shows one attack entry's name, coordinates and base icon, and its button enters the
 * world at that planet.
 */
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _Activity_2117_UI : ActivityUI
{
    private JDText _textCountDown;
    private GameObject _objNormalPanel;
    private GameObject _objBattlePanel;
    private ListView _listBaseItem;
    private JDText _textPreDesc;
    private JDText _textDesc0;
    private JDText _textDesc;
    private Transform _modelRoot;
    private GameObject _playerModel;
    private Button _btnHelp;
    private GameObject _objBaseTitle;

    public override void OnCreate()
    {
        _textCountDown = transform.Find<JDText>("Main_01/TimeText", true);
        _objNormalPanel = transform.Find<GameObject>("Main_01/TextDesc1", true);
        _objBattlePanel = transform.Find<GameObject>("Main_01/Mid", true);
        _modelRoot = transform.Find("Main_01/DeadStar");
        _listBaseItem = ListView.Create<_Act2117BaseItem>(transform.Find("Main_01/Mid/Scroll View"));
        _btnHelp = transform.Find<Button>("Main_01/Helpbtn", true);
        _textPreDesc = transform.Find<JDText>("Main_01/TextDesc1", true);
        _objBaseTitle = transform.Find<GameObject>("Main_01/Mid/BaseTitle", true);
        _textDesc0 = transform.Find<JDText>("Main_01/Mid/TextDesc0", true);
        _textDesc = transform.Find<JDText>("Main_01/Mid/TextDesc0/TextDesc2", true);
        _textDesc.AddHyperlinkCallback(_HyperLinkCallback.CoordCallback);

        EventRemover.AddTimePassSecondEvent(TimeCountDown);
        _btnHelp.onClick.AddListener(() => DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.Act2117, _btnHelp.transform.position));
        // OnShow ignores the activity id and the flag, so a reminder for any activity rebuilds the
        // whole list.
        EventRemover.AddEvent<int, bool>(EventCenter.Instance.RemindActivity, (aid, remind) => OnShow());

        // Starts with the rotten planet model; TimeCountDown replaces it at most once, when all
        // states finish.
        ShowStarModel(true);
    }

    public override void OnShow()
    {
        var actInfo = ActInfo_2117.Instance;
        // Without activity data only the pre-activity description is shown, and TimeCountDown
        // counts down to the next start instead.
        if (actInfo == null)
        {
            _textPreDesc.text = Cfg.Act.GetData(2117).pre_act;
            _objNormalPanel.SetActive(true);
            _objBattlePanel.SetActive(false);
            return;
        }

        _objNormalPanel.SetActive(false);
        _objBattlePanel.SetActive(true);

        var list = actInfo.ActInfo.GetAllAtkList();
        // Entries whose state is the player's ustate sort first; otherwise land_lv decides in
        // ascending order. For example, entries from states 5 and 7 with levels 3 and 1, neither
        // of them the player's, put the level-1 entry first.
        list.Sort((a, b) =>
        {
            if (a.state != b.state)
            {
                int myUnion = Singleton<PlayerInfo>.Instance.Info.ustate;
                if (a.state == myUnion)
                    return -1;
                if (b.state == myUnion)
                    return 1;
            }

            return a.land_lv.CompareTo(b.land_lv);
        });

        _listBaseItem.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            var info = list[i];
            _listBaseItem.AddItem<_Act2117BaseItem>()
                .Refresh(info);
        }
        // The header is hidden when there are no entries.
        _objBaseTitle.SetActive(list.Count > 0);

        TimeCountDown(0);
    }

    private void TimeCountDown(long t)
    {
        var actInfo = ActInfo_2117.Instance;
        long iLeftTime;
        if (actInfo == null)
        {
            // 取下届的活动开始时间
            var futureActInfo = Singleton<ActivityManager>.Instance.GetFutureActivityInfo(2117);
            if (futureActInfo != null)
                _textCountDown.text = Lang.Get("活动开启倒计时 {0}", GLobal.TimeFormat((float)(futureActInfo._data.startts - TimeManager.ServerTimestamp), false, true));
            return;
        }
        // A negative LeftTime is clamped to 0, so the label never shows a negative time.
        iLeftTime = actInfo.LeftTime > 0 ? actInfo.LeftTime : 0;
        _textCountDown.text = TimeDateShow.ActivityLeftTime(iLeftTime, true);

        // The status text is rebuilt only while the battle panel is visible, which OnShow sets
        // when activity data exists.
        if (_objBattlePanel.activeSelf)
        {
            // The shared builder is cleared on each tick so lines do not pile up from one second
            // to the next.
            _sb.Clear();

            var myStateInfo = actInfo.ActInfo.GetMyStateInfo();
            int planetId = myStateInfo.castle_id;
            if (!actInfo.ActInfo.IsAllStateFinished())
            {
                if (!actInfo.ActInfo.IsMyStateFinished())
                {
                    _sb.AppendLine(Lang.Get("本势力目标星球为<Color=#ffcc00>{0}</Color>，坐标:{1}", Cfg.CastleName.GetPlanetNameSimple(planetId), Vector2Extension.VectorForPlanetID(planetId).CoordFormat()));
                }
                else
                    _sb.AppendLine(Lang.Get("本势力已成功夺回目标星球"));

                long nextAttackLeftTime = actInfo.ActInfo.GetNextAttackTime();
                _sb.Append(Lang.Get("腐蚀舰队将在<Color=#00ff00>{0}</Color>后随机进攻指挥官基地",
                    GLobal.TimeFormat(nextAttackLeftTime, false, true)));

                // The two-line status uses the smaller size 22 with spacing 1.0, while the single
                // finished line uses 24 with spacing 1.2.
                _textDesc.fontSize = 22;
                _textDesc.lineSpacing = 1.0f;
                _textDesc0.fontSize = 22;
                _textDesc0.lineSpacing = 1.0f;
            }
            else
            {
                _sb.AppendLine(Lang.Get("腐蚀源已被成功净化。指挥官可以使用净化积分在商店兑换奖励"));
                _textDesc.fontSize = 24;
                _textDesc.lineSpacing = 1.2f;
                _textDesc0.fontSize = 24;
                _textDesc0.lineSpacing = 1.2f;

                // _loadedFinishModel stops the model from being destroyed and reloaded every
                // second once the finished state is reached.
                if (!_loadedFinishModel)
                {
                    _loadedFinishModel = true;
                    ShowStarModel(false);
                }
            }

            _textDesc.text = _sb.ToString();
        }
        else
        {
            _textPreDesc.text = Cfg.Act.GetData(2117).pre_act;
        }
    }

    private StringBuilder _sb = new StringBuilder();
    private bool _loadedFinishModel;
    private void ShowStarModel(bool isRotten)
    {
        // Destroys the previous instance so that only one model sits under _modelRoot.
        if (_playerModel != null)
        {
            GameObject.Destroy(_playerModel);
            _playerModel = null;
        }

        // The prefab name comes from the world pool's planet type for a level-1 unit, whose land
        // type is chosen by isRotten.
        var temp = JDResources.Load<GameObject>("Planets/" + WorldObjPool.Inst.GetPlanetType_name(new P_WorldUnitInfo { land_type = (isRotten ? 1702 : 1101), land_lv = 1 }));
        _playerModel = GameObject.Instantiate(temp, _modelRoot);
        _playerModel.AddComponent<EffectOrderUtil>();
        _playerModel.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.Sender;
        // Scale 10, a -45° tilt on X and the offset (0, 10, 10) place the model in the panel, and
        // layer 12 is applied to every child.
        _playerModel.transform.localScale = Vector3.one * 10;
        _playerModel.transform.localRotation = Quaternion.Euler(-45, 0, 0);
        _playerModel.transform.localPosition = new Vector3(0, 10, 10);
        EffectExtension.SetLayerToChildren(_playerModel, 12);
        _playerModel.SetActive(true);
    }
}

class _Act2117BaseItem : ListItem
{
    private JDText _textName;
    private Image _iconBase;
    private JDText _textCoord;
    private Button _btnGo;
    private int _planetId;

    public override void OnCreate()
    {
        _textName = transform.Find<JDText>("Name/Text", true);
        _iconBase = transform.FindImage("Base", true);
        _textCoord = transform.Find<JDText>("Text", true);
        _btnGo = transform.Find<Button>("Button", true);
        _btnGo.onClick.AddListener(() =>
        {
            WorldConfig.WorldController.EnterWorld(true, _planetId);
        });
    }

    public void Refresh(P_Act2117Attack atkInfo)
    {
        // A null entry hides the row instead of leaving old data visible.
        if(atkInfo == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        // Stored for the Go button, which enters the world at this planet.
        _planetId = atkInfo.castle_id;
        _textName.text = atkInfo.uname;
        _textCoord.text = atkInfo.castle_id.PlanetId_to_WorldPos_String();

        bool isWormhole = atkInfo.land_type == 10004;
        // The second argument is 2 when the entry's state matches the player's league id and 3
        // otherwise.
        _iconBase.sprite = WorldUtils.Inst.GetBaseIcon2(isWormhole ? BaseType.Wormhole : BaseType.Normal,
            atkInfo.state == Singleton<LeagueInfo>.Instance.Info.id ? 2 : 3,
            atkInfo.land_lv, atkInfo.coating_id);
        // Native size is applied first and then scaled: wormholes to 0.25, level-1 bases to 0.5
        // and others to 1. The explicit 1 resets any earlier scale on this row.
        _iconBase.SetNativeSize();
        if(isWormhole)
            _iconBase.transform.localScale = Vector3.one * .25f;

        else if (atkInfo.land_lv == 1)
            _iconBase.transform.localScale = Vector3.one * .5f;

        else
            _iconBase.transform.localScale = Vector3.one;
    }
}
