/*
 * Shows production progress for an NPC planet with a nonzero cqr_uid, and opens the harvest dialog
 * from a top button and two bottom buttons. SetInfo requests the planet's castle details. When
 * they arrive, it shows the panel, refreshes the slider and countdown, shows the top button only
 * during the collect period and invokes the owner's callback. _requestSeq tags each request, so
 * replies for a planet no longer shown are dropped. Update refreshes the countdown when the
 * timer's PerSecond check passes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _NpcPlanetPrdc : IUpdate {

    Action _refreshCallback;

    ObjectGroup UI;

    Button _btnNpcHarvestNormal;

    Button[] _btnNpcHarvest_buttom;

    Text _textProduceLeftTime;

    Slider _slider;

    Transform _tagBuff;
    Text _textBuff;

    GameObject _objWaiting;
    GameObject _objWaitFinish;

    public GameObject gameObject { get; private set; }

    JDTimer _timer = new JDTimer(0);

    public Button TopButtonNormal { get { return _btnNpcHarvestNormal; } }


    P_WorldUnitInfo _planet;

    P_NpcPlanetParams _planetDetail;

    int _requestSeq;

    /// <summary>
    /// The top button comes from the caller, so its visibility is set here even though it lives
    /// outside this panel's UI.
    /// </summary>
    public void InitUI(ObjectGroup ui, Button _btnHarvestTopNormal, Action callBack)
    {
        _refreshCallback = callBack;

        UI = ui;
        gameObject = UI.gameObject;

        _btnNpcHarvest_buttom = new Button[2];

        _btnNpcHarvestNormal = _btnHarvestTopNormal;

        _btnNpcHarvest_buttom[0] = UI.Get<Button>("_btnNpcHarvest_buttom0");
        _btnNpcHarvest_buttom[1] = UI.Get<Button>("_btnNpcHarvest_buttom");

        _slider = UI.Get<Slider>("Slider");

        _tagBuff = UI.Get<Transform>("_TagBuff");
        _textBuff = UI.Get<Text>("_TextBuff");

        _textProduceLeftTime = UI.Get<Text>("Text_CrystalValue");

        _textProduceLeftTime.gameObject.SetActive(true);

        _objWaiting = UguiExtension.Find<GameObject>(_btnNpcHarvest_buttom[1].transform, "Produce");
        _objWaitFinish = UguiExtension.Find<GameObject>(_btnNpcHarvest_buttom[1].transform, "FinishProduce");

        Awake();
    }


    void Awake()
    {
        _textBuff.text = Lang.Get("翻倍活动");
        // All three buttons do nothing until details have loaded, because _planetDetail is null
        // before the reply and after each SetInfo.
        _btnNpcHarvestNormal.onClick.AddListener(() =>
        {
            if (_planetDetail != null)
                DialogManager.Show<_D_Top_Planet_Harvest>().OnShow(_planet, _planetDetail);
        });

        foreach(var v in _btnNpcHarvest_buttom)
        {
            v.onClick.AddListener(() =>
            {
                if (_planetDetail != null)
                    DialogManager.Show<_D_Top_Planet_Harvest>().OnShow(_planet, _planetDetail);
            });
        }
    }
 
    public void Update()
    {
        if (_timer.PerSecond())
        {
            RefreshCountDown(TimeManager.ServerTimestamp);
        }
    }



    public void HideAll()
    {
        // Bumping the sequence also cancels any pending detail reply, so that reply cannot reopen
        // the hidden panel.
        _requestSeq++;
        _btnNpcHarvestNormal.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    void RefreshUI()
    {
        RefreshSlider();
        RefreshTopBtn();
        _refreshCallback?.Invoke();
    }


    void RefreshTopBtn()
    {
        _btnNpcHarvestNormal.gameObject.SetActive(_planetDetail.IsInCollectPeriod());
    }

    void RefreshSlider()
    {
        RefreshCountDown(TimeManager.ServerTimestamp);
    }

    void RefreshCountDown(long ts)
    {
        if (_planetDetail == null || _planetDetail.cqr_uid == 0)
        {
            return;
        }

        if (_planetDetail.crystal_status == 1)
        {
            _slider.value = 1;
            _textProduceLeftTime.text = Lang.Get("完成");
            _objWaiting.SetActive(false);
            _objWaitFinish.SetActive(true);
            return;
        }
        
        // Example: start 1000, ready 4600 and now 2800 give a slider of 0.5 and 1800 s left, with
        // the waiting object shown. Once now reaches ready_ts, the finish object shows instead.
        int currentTimeLength = (int)(_planetDetail.ready_ts - ts);
        float _sliderValue = ((float)(ts - _planetDetail.start_ts)) / ((float)(_planetDetail.ready_ts - _planetDetail.start_ts));
        _slider.value = _sliderValue;

        _textProduceLeftTime.text = TimeParse.Seconds2Countdown(currentTimeLength);

        _objWaiting.SetActive(currentTimeLength > 0);
        _objWaitFinish.SetActive(currentTimeLength <= 0);
    }


    public void SetInfo(P_WorldUnitInfo _planetInfo)
    {
        _planet = _planetInfo;
        int requestSeq = ++_requestSeq;
        // Clearing the old details stops the buttons and countdown from acting on the previous
        // planet while the new request is pending.
        _planetDetail = null;

        if (_planet.cqr_uid == 0 || PlanetTypeID.GetPlanetType(_planet.land_type) != PlanetType.NPC)
        {
            HideAll();
            return;
        }

        // The panel shows only when the callback arrives, and a late reply for an earlier planet
        // is ignored.
        WorldInfo.Inst.GetCastleInfo(_planet, (data) =>
        {
            if (requestSeq != _requestSeq)
                return;
            gameObject.SetActive(true);
            _planetDetail = data;
            RefreshUI();
        });

        //倍率功能
        if (Singleton<ActivityManager>.Instance.IsActDuration(Act.PlanetGen))
        {
            // The doubling tag follows the PlanetGen activity. It is only updated on the request
            // path, since planets that get hidden return earlier.
            _tagBuff.gameObject.SetActive(true);
        }
        else
        {
            _tagBuff.gameObject.SetActive(false);
        }
    }
}
