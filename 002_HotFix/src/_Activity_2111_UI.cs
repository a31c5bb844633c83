/*
 * Drives the screen for activity 2111 in two phases, chosen by BattleLeftTime. While it is
 * positive, the preparation description and tips show and the info and refresh buttons are hidden.
 * Once it reaches zero, the main description, those buttons and the player slots are filled in.
 * OnCreate fills the references, wires the buttons and subscribes to the battle-info event (which
 * re-runs OnShow) and to a per-second countdown. OnShow redraws description, slots, buttons and
 * countdown, in that order.
 */
using UnityEngine.UI;
using UnityEngine;

public class _Activity_2111_UI : ActivityUI
{
    /// <summary>
    /// Activity id looked up in OnShow, which returns without drawing when the manager has no info
    /// for it.
    /// </summary>
    int _aid = 2111;

    JDText _textCountDown;
    Button _btnHelp;

    ScrollRect _textPrepareDesc;
    JDText _textPrepareTips;

    ScrollRect _textMainDesc;
    GameObject _objBtnPanel;
    Button _btnInfo;
    Button _btnRefresh;
    JDText _textRefresh;

    GameObject _objInfoRemind;
    GameObject _objRefreshRemind;

    _Act2111SelectPlayerItem _selectOurPlayer;
    _Act2111SelectPlayerItem[] _selectEnemies;

    ActInfo_2111 _actInfo;

    /// <summary>
    /// InitRef must run first, because InitButons and InitEvents use the fields it fills.
    /// </summary>
    public override void OnCreate()
    {
        InitRef();
        InitButons();
        InitEvents();
    }

    private void InitRef()
    {
        _textCountDown = transform.Find<JDText>("Main_01/TimeText");
        _btnHelp = transform.Find<Button>("Main_01/Helpbtn");

        _textPrepareDesc = transform.Find<ScrollRect>("Main_01/Scroll View1");
        _textPrepareTips = transform.Find<JDText>("Main_01/TextPrepareTips");
        _textMainDesc = transform.Find<ScrollRect>("Main_01/Scroll View2");
        _objBtnPanel = transform.Find<GameObject>("Main_01/OperateBtns");

        _btnInfo = transform.Find<Button>("Main_01/OperateBtns/ButtonInfo");
        _btnRefresh = transform.Find<Button>("Main_01/OperateBtns/ButtonRefresh");
        _textRefresh = transform.Find<JDText>("Main_01/OperateBtns/ButtonRefresh/Text");

        _objInfoRemind = transform.Find<GameObject>("Main_01/OperateBtns/ButtonInfo/corner");
        _objRefreshRemind = transform.Find<GameObject>("Main_01/OperateBtns/ButtonRefresh/corner");

        _selectOurPlayer = transform.Find("Main_01/Mid/A/01").gameObject.AddBehaviour<_Act2111SelectPlayerItem>();
        // Two enemy slots; UpdatePlayerInfo fills them in list order and ignores any further
        // entries from other states.
        _selectEnemies = new _Act2111SelectPlayerItem[] {
            transform.Find("Main_01/Mid/B/02").gameObject.AddBehaviour<_Act2111SelectPlayerItem>(),
            transform.Find("Main_01/Mid/B/03").gameObject.AddBehaviour<_Act2111SelectPlayerItem>(),
        };
    }

    private void InitEvents()
    {
        EventCenter.Instance.Update2111BattleInfo.AddListener(() => { OnShow(); });
        EventRemover.AddTimePassSecondEvent(TimeCountDown);
    }

    /// <summary>
    /// Before the battle, only the start countdown is written and the method returns, so the
    /// refresh label changes only in the battle phase. While LastCheckTs + RefreshLimitTs is ahead
    /// of server time, the label shows the remaining cooldown: a last check at 1000 with a limit of
    /// 300 shows 100 left at 1200.
    /// </summary>
    private void TimeCountDown(long ts)
    {
        var actInfo = ActInfo_2111.Instance;
        if (actInfo == null) { return; }

        if (actInfo.BattleLeftTime > 0)
        {
            _textCountDown.text = Lang.Get("开战倒计时 {0}", GLobal.TimeFormat(actInfo.BattleLeftTime, true, true));
            return;
        }
        else
        {
            _textCountDown.text = Lang.Get("活动倒计时 {0}", GLobal.TimeFormat(actInfo.LeftTime, true, true));
        }

        if (actInfo.LastCheckTs + actInfo.RefreshLimitTs > TimeManager.ServerTimestamp)
        {
            _textRefresh.text = Lang.Get("冷却中 {0}", GLobal.TimeFormat(actInfo.LastCheckTs + actInfo.RefreshLimitTs - TimeManager.ServerTimestamp, false, true));
        }
        else
        {
            _textRefresh.text = Lang.Get("战况刷新");
        }
    }

    private void InitButons()
    {
        _btnInfo.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StateWar>().OnShow(0);
        });

        // A successful refresh redraws only the player slots.
        _btnRefresh.onClick.AddListener(() =>
        {
            ActInfo_2111.Instance.RefreshBattleInfo(() =>
            {
                MessageManager.Show(Lang.Get("刷新成功"));
                UpdatePlayerInfo();
            });
        });
    }

    public override void OnShow()
    {
        var activityInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid);
        if (activityInfo == null) { return; }
        _actInfo = (ActInfo_2111)activityInfo;

        UpdateDesc();
        UpdatePlayerInfo();
        UpdateBtns();
        TimeCountDown(0);
    }

    private void UpdateDesc()
    {
        var actInfo = ActInfo_2111.Instance;
        if (actInfo == null) { return; }

        if (actInfo.BattleLeftTime > 0)
        {
            _textPrepareDesc.gameObject.SetActive(true);
            _textMainDesc.gameObject.SetActive(false);

            _textPrepareDesc.verticalNormalizedPosition = 1;
        }
        else
        {
            _textPrepareDesc.gameObject.SetActive(false);
            _textMainDesc.gameObject.SetActive(true);

            _textMainDesc.verticalNormalizedPosition = 1;
            // Integer math with the multiplication first: KeyRewardSum 100 and KeyRate 2 give 200
            // / 3 = 66.
            int recKeySum = Cfg.Activity2111.KeyRewardSum * Cfg.Activity2111.KeyRate / 3;
            _textMainDesc.transform.Find<JDText>("Viewport/TextDesc2").text = Lang.Get(
                "电磁风暴活动已结束！攻防战进行中！\n"
                + "以信号流所在的指挥官基地为主战场，开展大规模攻防战，可争夺这些信号流并转化为密钥。参与战争并做出贡献的舰队数量越多，越容易将信号流转化。\n"
                + "各国战场信息已揭晓！同国指挥官可以选择帮助防守，也可以选择进攻他国主战场，成功失败均可获得奖励。请各位指挥官在攻防战中大展身手吧！\n"
                + "被选为主战场的基地防守失败后，若持有的活动密钥数量大于{0}则不会获得保护罩。", recKeySum);
        }
    }

    /// <summary>
    /// All slots are first cleared with null, so in the preparation phase they stay empty. In the
    /// battle phase, an entry whose state matches the player's ustate fills the own slot, where a
    /// later match overwrites an earlier one, and the other entries fill the enemy slots in order.
    /// </summary>
    private void UpdatePlayerInfo()
    {
        var actInfo = ActInfo_2111.Instance;
        if (actInfo == null) { return; }

        var pList = actInfo.BattleInfoList;

        _selectOurPlayer.Refresh(null);
        for (int i = 0; i < _selectEnemies.Length; i++)
        {
            _selectEnemies[i].Refresh(null);
        }

        if (actInfo.BattleLeftTime <= 0)
        {
            int enemyIdx = 0;
            for (int i = 0; i < pList.Count; i++)
            {
                P_2111BattleInfo playerInfo = pList[i];
                if (playerInfo.state == Singleton<PlayerInfo>.Instance.Info.ustate)
                {
                    _selectOurPlayer.Refresh(playerInfo);
                }
                else if (enemyIdx < _selectEnemies.Length)
                {
                    _selectEnemies[enemyIdx].Refresh(playerInfo);
                    enemyIdx++;
                }
            }
        }
    }

    private void UpdateBtns()
    {
        var actInfo = ActInfo_2111.Instance;
        if (actInfo == null) { return; }

        if (actInfo.BattleLeftTime > 0)
        {
            _textPrepareTips.gameObject.SetActive(true);
            _btnInfo.gameObject.SetActive(false);
            _btnRefresh.gameObject.SetActive(false);
        }
        else
        {
            _textPrepareTips.gameObject.SetActive(false);
            _btnInfo.gameObject.SetActive(true);
            _btnRefresh.gameObject.SetActive(true);
        }
    }
}
