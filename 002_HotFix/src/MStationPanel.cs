/*
 * Shows a station's progress bar, status text and status icon above a world planet, using
 * P_MStation data requested from SeasonBattle. Load builds the UI once from the pooled
 * "MStationPlanetPrdc" object. RefreshInfo hides it and requests fresh data, then RefreshStatus
 * stores the reply, reveals the object and sets bar, colour and icon for the status. The status
 * line is rewritten on every TimeManager tick by TimaePassRefresh, which RefreshStatus also calls
 * once directly, and a push listener requests new data when a push names this planet.
 */
using UnityEngine;
using UnityEngine.UI;

public class MStationPanel : UnitPanel
{
    private Slider _progress;

    private Text _progressText;

    private Text _statusText;

    private Image _statusImg;

    private ObjectGroup _pfbOG;

    /// <summary>
    /// Reads through transform, so it can only be used after InitInf has set transform.
    /// </summary>
    private GameObject gameObject
    {
        get
        {
            return transform.gameObject;
        }
    }

    private Transform transform;

    /// <summary>
    /// Latest station data; it stays null until the first RefreshStatus reply, and TimaePassRefresh
    /// does nothing until then.
    /// </summary>
    private P_MStation _info;

    private Button _detail;

    /// <summary>
    /// The handlers wired here read _planetInfo when they run, so they always act on whichever
    /// planet the panel was last refreshed with, not the one current at wiring time.
    /// </summary>
    private void InitInf(GameObject go)
    {
        transform = go.transform;
        _pfbOG = transform.GetComponent<ObjectGroup>();
        _detail = transform.GetComponent<Button>();
        _statusText = UguiExtension.Find<Text>(transform, "Img_bg/Text_state", true);
        _statusImg = UguiExtension.Find<Image>(transform, "Img_state", true);
        _progress = UguiExtension.Find<Slider>(transform, "Img/Slider", true);
        _progressText = UguiExtension.Find<Text>(transform, "Img/Text_progress", true);
        _detail.onClick.AddListener(delegate
        {
            Vector2 worldPos = WorldPosition.PlanetId_to_WorldPos_V2(_planetInfo.planet_id);
            WorldConfig.WorldController.ClickArea(worldPos);
        });
        TimeManager.Instance.TimePass += TimaePassRefresh;
        // The push message carries a planet id as text; only a showing panel whose planet matches
        // re-requests data, and every other panel ignores it.
        EventCenter.Instance.AddPushListener(2018, delegate(int opcode, string msg)
        {
            if (IsShowing && int.Parse(msg) == _planetInfo.planet_id)
            {
                Singleton<SeasonBattle>.Instance.GetMStationInfo(_planetInfo.planet_id, RefreshStatus);
            }
        });
    }

    public override void Load()
    {
        base.Load();
        // _pfbOG doubles as the "already initialised" flag, so repeated Load calls do not take a
        // second pooled object or add handlers again.
        if (_pfbOG == null)
        {
            GameObject planetUIObj = GetPlanetUIObj("MStationPlanetPrdc");
            InitInf(planetUIObj);
        }
    }

    public override void RefreshInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        base.RefreshInfo(info, planetType, npcPlanetType);
        // Kept hidden until RefreshStatus accepts a matching reply, so values left over from the
        // previous planet are not visible meanwhile.
        gameObject.SetActive(false);
        Singleton<SeasonBattle>.Instance.GetMStationInfo(info.planet_id, RefreshStatus);
    }

    /// <summary>
    /// Countdowns are a target timestamp minus nowTs, in seconds. Example: next_atk_cd 1000 at
    /// nowTs 940 gives 60 and the cooldown text; at nowTs 1001 it gives -1 and the in-battle text.
    /// Status 0 has no case here, so its text set by RefreshStatus stays.
    /// </summary>
    private void TimaePassRefresh(long nowTs)
    {
        if (!IsShowing)
        {
            return;
        }
        if (_info == null)
        {
            return;
        }
        switch (_info.status)
        {
            case 1:
                _statusText.text = Lang.Get("{0}后开放...", WorldUtils.getLastTime_DHMS(_planetInfo.longProtectTime));
                break;
            case 2:
            case 3:
                {
                    int secondsLeft = _info.next_atk_cd - (int)nowTs;
                    if (secondsLeft < 0)
                    {
                        _statusText.text = Lang.Get("战斗中...");
                    }
                    else
                    {
                        _statusText.text = Lang.Get("战斗冷却中 {0}", GLobal.TimeFormat(secondsLeft));
                    }
                    break;
                }
            case 4:
                _statusText.text = Lang.Get("等待黑洞开启");
                break;
            case 5:
                {
                    // Clamped so the text shows zero instead of a negative time once the sleep end
                    // has passed.
                    int secondsLeft = Mathf.Max(0, _info.SleepEndTs() - (int)nowTs);
                    _statusText.text = Lang.Get("距离休眠结束 {0}", GLobal.TimeFormat(secondsLeft));
                    break;
                }
            case 6:
                {
                    // Once next_atk_ts has passed, the round countdown is replaced by the ended
                    // text.
                    int secondsLeft = _info.next_atk_ts - (int)nowTs;
                    if (secondsLeft >= 0)
                    {
                        _statusText.text = Lang.Get("距离第{0}轮攻击 {1}", _info.atk_times, GLobal.TimeFormat(secondsLeft));
                    }
                    else
                    {
                        _statusText.text = Lang.Get("海盗入侵已结束");
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Replies arrive asynchronously, so one whose castle_id differs from the current planet is
    /// dropped. A matching reply is stored even while hidden, but the UI is only touched while
    /// IsShowing.
    /// </summary>
    private void RefreshStatus(P_MStation info)
    {
        if (_planetInfo == null || _planetInfo.planet_id != info.castle_id)
        {
            return;
        }
        _info = info;
        if (!IsShowing)
        {
            return;
        }
        gameObject.SetActive(true);
        switch (info.status)
        {
            case 0:
                _progressText.text = string.Empty;
                _progress.value = 0f;
                _statusText.text = Lang.Get("未开放");
                _statusText.color = Color.white;
                _statusImg.sprite = _pfbOG.Sprite("Lock");
                break;
            case 1:
                {
                    // Scaling by 100L makes the product 64-bit before dividing by hp_max. Example:
                    // hp 450, hp_max 1000 gives 45, shown as "45%" and a bar value of 45.
                    int hpPercent = Mathf.CeilToInt(_info.hp * 100L / _info.hp_max);
                    _progressText.text = Lang.Get("{0}%", hpPercent);
                    _progress.value = hpPercent;
                    _statusText.text = Lang.Get("{0}后开放...", WorldUtils.getLastTime_DHMS(_planetInfo.longProtectTime));
                    _statusText.color = Color.white;
                    _statusImg.sprite = _pfbOG.Sprite("Lock");
                    break;
                }
            case 2:
            case 3:
                {
                    // For statuses 2 and 3 the status text is left to TimaePassRefresh, which
                    // picks between the battle and cooldown wording.
                    _statusText.color = new Color(1f, 1f, 0.6f, 1f);
                    _statusImg.sprite = _pfbOG.Sprite("Battle");
                    int hpPercent = Mathf.CeilToInt(_info.hp * 100L / _info.hp_max);
                    _progressText.text = Lang.Get("{0}%", hpPercent);
                    _progress.value = hpPercent;
                    break;
                }
            case 4:
                _statusText.color = new Color(0.6f, 1f, 1f, 1f);
                _statusImg.sprite = _pfbOG.Sprite("Sleep");
                // Statuses 4 to 6 show the stability value on the bar instead of hull percentage.
                _progressText.text = Lang.Get("稳定度{0}%", _info.stable);
                _progress.value = _info.stable;
                break;
            case 5:
                _statusText.color = new Color(0.6f, 1f, 1f, 1f);
                _statusImg.sprite = _pfbOG.Sprite("Sleep");
                _progressText.text = Lang.Get("稳定度{0}%", _info.stable);
                _progress.value = _info.stable;
                break;
            case 6:
                _statusText.color = Color.white;
                _statusImg.sprite = _pfbOG.Sprite("Lock");
                _progressText.text = Lang.Get("稳定度{0}%", _info.stable);
                _progress.value = _info.stable;
                break;
        }
        // Runs the tick once now so the status text is filled immediately instead of after the
        // next TimePass.
        TimaePassRefresh(TimeManager.ServerTimestamp);
    }
}
