/*
 * Shows the black hole treasure panel. It has a per-second countdown to the end of the
 * cross-server prep phase, a bar of the player's count against its cap, and claim and
 * reward-preview controls. OnShow asks LeagueInfo to refresh, with RefreshUI as the callback, then
 * runs the countdown once right away. UpdateCountDown tracks a three-value _status and calls
 * RefreshUI again only on the first tick after the prep phase ends. That lets the tags and buttons
 * switch without reopening the dialog.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class _D_SW_BlackHoleGold : Dialog
{
    private Slider _slider;

    private Text _textCount;

    private Button _helpBtn;

    private JDText _textCountDown;

    private GameObject _winTag;

    private GameObject _normalTag;

    private GameObject _gotTag;

    private Button _btnGet;
    
    private GameObject _textGot;

    private GameObject _textTip;
    
    private Image _iconReward;

    private Button _btnReward;

    /// <summary>
    /// 0 while the phase is far off, 1 while counting down, 2 once it has ended; only the move into
    /// 2 triggers RefreshUI. A negative season_countdown leaves it unchanged.
    /// </summary>
    private int _status;

    protected override void InitRef()
    {
        cuh.Get<Button>("Btn").onClick.AddListener(Close);
        _helpBtn = cuh.Get<Button>("_btnHelpDesc");
        _helpBtn.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9); 
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.ServerWar2, _helpBtn.transform.position,
                Direction.RightDown, 400f);
        });
        _slider = cuh.Get<Slider>("Slider");
        _textCount = cuh.Get<Text>("TextExp");
        _winTag = cuh.Get<GameObject>("WinTag");
        _normalTag = cuh.Get<GameObject>("NormalTag");
        _gotTag = cuh.Get<GameObject>("GotTag");
        _btnGet = cuh.Get<Button>("BtnGet");
        _textGot = cuh.Get<GameObject>("TextGot");
        _textTip = cuh.Get<GameObject>("TextTip");
        // The same IconReward object supplies both this image and the button below that previews
        // rewards.
        _iconReward = cuh.Get<Image>("IconReward");
        _btnReward = cuh.Get<Button>("IconReward");
        _textCountDown = cuh.Get<JDText>("Text_time");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // Subscribed per second until the dialog is destroyed; UpdateCountDown returns at once
        // while the dialog is hidden.
        AddTimePassSecondEvent(UpdateCountDown);

        _btnGet.onClick.AddListener(() =>
        {
            // OnShow is handed over as the callback, so the panel reloads league data and redraws
            // through it after the claim.
            Singleton<LeagueInfo>.Instance.GetBlackHoleTreasure(OnShow);
        });

        _btnReward.onClick.AddListener(() =>
        {
            int dmb = Singleton<LeagueInfo>.Instance.Info.hdmb_count;
            int maxDmb = Mathf.Max(1, Singleton<LeagueInfo>.Instance.Info.max_hdmb);
            // Previews the winner reward list when the prep phase has not ended or the count has
            // reached its cap, and the plain reward list otherwise. max_hdmb is clamped to at
            // least 1, as in RefreshUI, so both places judge the cap alike.
            if (!Singleton<LeagueInfo>.Instance.IsCrossServerPrepareEnd() || dmb >= maxDmb)
            {
                var rewards = GlobalUtils.ParseItem(Cfg.FuncAttr.GetAttrByName("hdmb_win_reward")).ToList();
                DialogManager.Show<_D_ShowRewards>().PreviewBox(rewards, Lang.Get("黑洞秘宝优胜奖励"));
            }
            else if (Singleton<LeagueInfo>.Instance.IsCrossServerPrepareEnd())
            {
                var rewards = GlobalUtils.ParseItem(Cfg.FuncAttr.GetAttrByName("hdmb_reward")).ToList();
                DialogManager.Show<_D_ShowRewards>().PreviewBox(rewards, Lang.Get("黑洞秘宝奖励"));
            }
        });
    }

    /// <summary>
    /// The ts argument is not read; the time left is season_countdown minus the server clock.
    /// </summary>
    private void UpdateCountDown(long ts)
    {
        if (!IsShowing)
        {
            return;
        }
        int date = Singleton<LeagueInfo>.Instance.season_countdown;
        // A negative countdown value means the prep phase has not started.
        if (date < 0)
        {
            _textCountDown.text = Lang.Get("准备期还未开始");
            return;
        }
        long d = date - TimeManager.ServerTimestamp;
        // Beyond this many seconds left the phase counts as not started. Example: countdown 1000
        // and server time 900 give d = 100, which reaches the timer branch below and sets _status
        // to 1.
        if (d > 4838400)
        {
            _textCountDown.text = Lang.Get("准备期还未开始");
            _status = 0;
            return;
        }
        if (d > 0)
        {
            _textCountDown.text = Lang.Get("倒计时 {0}", GLobal.TimeFormat(d, true, true));
            _status = 1;
            return;
        }
        _textCountDown.text = Lang.Get("准备期结束");
        // RefreshUI runs only when _status first becomes 2, not on every tick after the end.
        if (_status != 2)
        {
            RefreshUI();
        }
        _status = 2;
    }

    private void RefreshUI()
    {
        int count = Singleton<LeagueInfo>.Instance.Info.hdmb_count;
        // Clamping the cap to 1 keeps the slider division from dividing by zero. Example: count 3
        // and max 5 give "3/5" and 0.6; count 5 gives MAX and 1.
        int max = Mathf.Max(1, Singleton<LeagueInfo>.Instance.Info.max_hdmb);
        if (count < max)
        {
            _textCount.text = $"{count}/{max}";
        }
        else
        {
            _textCount.text = Lang.Get("MAX");
        }

        _slider.value = (float)count / max;
        bool got = Singleton<LeagueInfo>.Instance.get_hdmb_reward > 0;
        _winTag.SetActive(!got && (!Singleton<LeagueInfo>.Instance.IsCrossServerPrepareEnd() || count >= max));
        // Reads the activeSelf just set above, so the normal tag shows only when unclaimed, the
        // phase has ended and the count is below the cap.
        _normalTag.SetActive(!got && ! _winTag.activeSelf);
        // Before the prep phase ends, claiming is offered once the count reaches the cap, as the
        // winner tag's count >= max.
        _btnGet.gameObject.SetActive(!got && (Singleton<LeagueInfo>.Instance.IsCrossServerPrepareEnd() || count >= max));
        // The tip text shows only when there is nothing to claim and nothing claimed yet.
        _textTip.SetActive(!(_btnGet.gameObject.activeSelf || got));
        _textGot.SetActive(got);
        _gotTag.SetActive(got);
        // Picks the reward icon: 20230 once the prep phase ends with the count below the
        // cap, 20231 in every other case.
        var sprite = JDResources.Load<Sprite>("Item/" + (Singleton<LeagueInfo>.Instance.IsCrossServerPrepareEnd() && count < max ? "20230" : "20231"));
        _iconReward.sprite = sprite;
    }

    public void OnShow()
    {
        // Refresh calls RefreshUI when league data arrives; UpdateCountDown(0) fills the timer
        // text without waiting for the next second tick.
        Singleton<LeagueInfo>.Instance.Refresh(RefreshUI);
        UpdateCountDown(0);
    }
}
