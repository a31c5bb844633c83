/*
 * A tag for a planet on the galaxy map. It shows the planet's name, the inAction2040 marker and,
 * for some planets, a production or league-wait countdown. Init caches the widgets and hides the
 * tag. SetInfo fills the tag and uses HideTs to choose whether the countdown shows. Update
 * refreshes the countdown when the timer's PerSecond check passes.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 星球点击标签
/// </summary>
public class _Galaxy_PlanetTag
    {
        ObjectGroup UI;
        public RectTransform RectTransform { get; private set; }
        public GameObject gameObject { get; private set; }


        Image _imgAct2040;

        Text _txtName;

        Slider _sliderTime;
        Text _txtTime;

        RectTransform[] _sliderFills;

        P_getAreaMap _info;

        JDTimer _time = new JDTimer(0);

        public Vector2 Pos;
        public int Pid;

        public void Init(ObjectGroup ui)
        {
            UI = ui;
            gameObject = ui.gameObject;
            RectTransform = gameObject.GetComponent<RectTransform>();

            _imgAct2040 = UI.Get<Image>("_imgAct2040");
            _txtName = UI.Get<Text>("name");
            _sliderTime = UI.Get<Slider>("Slider");
            _txtTime = UI.Get<Text>("time");
            _sliderFills = new RectTransform[2];
            _sliderFills[0] = UI.Get<RectTransform>("Fill0");
            _sliderFills[1] = UI.Get<RectTransform>("Fill1");
            gameObject.SetActive(false);
        }

        public void SetInfo(P_getAreaMap info, bool inAction2040)
        {
            _info = info;
            Pid = info.planet_id;
            _txtName.text = info.planet_name;
            _imgAct2040.gameObject.SetActive(inAction2040);
            // HideTs decides whether the countdown appears at all; RefreshCountDown only updates
            // its values.
            if (HideTs(info))
            {
                _sliderTime.gameObject.SetActive(false);
                _txtTime.gameObject.SetActive(false);
            }
            else
            {
                _sliderTime.gameObject.SetActive(true);
                _txtTime.gameObject.SetActive(true);
                // The countdown is refreshed before the fill is chosen. For a finished planet, the
                // full bar, "完成" text and green color below overwrite what it set.
                RefreshCountDown(TimeManager.ServerTimestamp);
                if (info.crystal_status == 1)
                {
                    _sliderTime.fillRect = _sliderFills[1];
                    _sliderFills[0].gameObject.SetActive(false);
                    _sliderFills[1].gameObject.SetActive(true);
                    _sliderTime.value = 1;
                    _txtTime.text = Lang.Get("完成");
                    _txtTime.color = new Color(0.4f, 1, 0.6f);
                }
                else
                {
                    _sliderTime.fillRect = _sliderFills[0];
                    _sliderFills[0].gameObject.SetActive(true);
                    _sliderFills[1].gameObject.SetActive(false);
                    _txtTime.color = new Color(1f, 0.8901961f, 0.14509805f);
                }

            }
            gameObject.SetActive(true);
        }

        private void RefreshCountDown(long serverTimestamp)
        {
            // With no info, or with cqr_uid 0, this also hides the slider and text, so a
            // per-second refresh can hide them later.
            if (_info == null || _info.cqr_uid == 0)
            {
                _sliderTime.gameObject.SetActive(false);
                _txtTime.gameObject.SetActive(false);
                return;
            }

            
            if(_info.crystal_status == 1)
            {
                return;
            }

            // When the planet belongs to the player's league, a four-hour wait (14400 s) counted
            // from the league join time is shown instead while it lasts. Example: joining 1000 s
            // ago gives 13400 s left and a slider of 1000 / 14400 ≈ 0.07.
            if(Singleton<LeagueInfo>.Instance.IsInLeague() && _info.league_id == Singleton<LeagueInfo>.Instance.Info.id)
            {
                int MaxWaitTime = 4 * 60 * 60;
                int leftTime = Singleton<LeagueInfo>.Instance.LeagueJoinInTimeStamp + MaxWaitTime - (int)TimeManager.ServerTimestamp;
                if(leftTime > 0)
                {
                    _sliderTime.value = (float)(MaxWaitTime - leftTime) / MaxWaitTime;
                    _txtTime.text = TimeParse.Seconds2Countdown(leftTime);
                    return;
                }
            }

            // Otherwise, progress runs from start_ts to ready_ts, with the remaining time clamped
            // at zero. Example: start 0, ready 100 and now 25 give a slider of 0.25 and 75 s left.
            int leftProduceTime = (int)(_info.ready_ts - serverTimestamp);
            leftProduceTime = leftProduceTime > 0 ? leftProduceTime : 0;
            float _sliderValue = ((float)(serverTimestamp - _info.start_ts)) / ((float)(_info.ready_ts - _info.start_ts));
            _sliderTime.value = _sliderValue;
            _txtTime.text = TimeParse.Seconds2Countdown(leftProduceTime);
        }

        /// <summary>
        /// Returns false, which means show the countdown, only in one case: a nonzero cqr_uid, type
        /// NPC, and a detailed NPC type that is not FocusPlanet, RottenPlanet or NPC_Guard. Every
        /// other case returns true.
        /// </summary>
        public bool HideTs(P_getAreaMap info)
        {
            if (info.cqr_uid == 0)
            {
                return true;
            }
            PlanetType type = PlanetTypeID.GetPlanetType(info.land_type);
            if (type == PlanetType.NPC)
            {
                type = PlanetTypeID.GetNpcPlanetType_Detail(info.land_type, info.land_lv);
                return type == PlanetType.FocusPlanet || type == PlanetType.RottenPlanet || type == PlanetType.NPC_Guard;
            }
            return true;
        }

        public void Update()
        {
            if (_time.PerSecond())
            {
                RefreshCountDown(TimeManager.ServerTimestamp);
            }
        }
    }
