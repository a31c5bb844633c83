/*
 * Builds a panel from a prefab under a given parent and drives it. The panel shows attacker and
 * defender soldier totals as two sliders, plus the losses and names from the latest battle result.
 * Refresh reads the current report from ActInfo_2108 and hides the panel when either the activity
 * instance or its report is null. A global update event re-runs Refresh with the last planet info
 * and replays a scale pulse on the VS marker. The detail button fetches a report and opens a
 * dialog with it and the stored planet info.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _2108CircleRuinsWarSituation
{
    private GameObject _objLastReport;

    private Transform _vsTag;
    private Sequence _tween;
    private Button _btnDetail;

    public Transform transform;
    public GameObject gameObject
    {
        get { return transform.gameObject; }
    }
    JDText[] _textSoldier = new JDText[2];
    JDText[] _textPlayerName = new JDText[2];
    Slider[] _sliderSoldier = new Slider[2];
    private P_WorldUnitInfo _planetInfo;
    /// <summary>
    /// Duration in seconds of each half of the VS pulse, so a full grow-and-shrink takes 1.2
    /// seconds.
    /// </summary>
    readonly float _animeTime = 0.6f;
    public _2108CircleRuinsWarSituation(Transform parent)
    {

        var prefab = JDResources.Load<Transform>("pfb_2108CircleRuinsWarSituation");
        transform = GameObject.Instantiate<Transform>(prefab, parent);
        transform.gameObject.SetLayerToChildren(23);
        transform.localScale = Vector3.one;

        _textSoldier[0] = transform.Find<JDText>("Main/Slider1/Text");
        _textSoldier[1] = transform.Find<JDText>("Main/Slider2/Text");

        _textPlayerName[0] = transform.Find<JDText>("Main/Inf/Atk");
        _textPlayerName[1] = transform.Find<JDText>("Main/Inf/Def");

        _sliderSoldier[0] = transform.Find<Slider>("Main/Slider1");
        _sliderSoldier[1] = transform.Find<Slider>("Main/Slider2");

        _objLastReport = transform.Find<GameObject>("Main/Inf");
        _btnDetail = transform.Find<Button>("Main/BtnDetail");
        _vsTag = transform.Find("Main/Inf/VSImage");



        // Returns early once the instantiated panel has been destroyed; otherwise Refresh reuses
        // whatever planet info was last passed in.
        EventCenter.Instance.Update2108CircleRuins.AddListener(() => { if (transform == null) return; Refresh(_planetInfo); DoVsAnime(); });

        _btnDetail.onClick.AddListener(() =>
        {
            ActInfo_2108.Instance.Get2108CenterBattleReport(data =>
            {
                if (ActInfo_2108.Instance != null && gameObject != null)
                    DialogManager.Show<_D_Top_2108BattleReport>().OnShow(_planetInfo, data);
            });
        });
    }

    public void Refresh(P_WorldUnitInfo planetInfo)
    {
        _planetInfo = planetInfo;

        if (ActInfo_2108.Instance == null)
        {
            Hide();
            return;
        }
        var report = ActInfo_2108.Instance.CircleRuinsBattleReport;
        if (report == null)
        {
            Hide();
            return;
        }

        Show();
        transform.localPosition = new Vector3(6f, 90f, 0);

        _textSoldier[0].text = Lang.Get("{0}[攻]", GLobal.NumFormat(report.atk_soldier));
        _textSoldier[1].text = Lang.Get("[守]{0}", GLobal.NumFormat(report.def_soldier));
        //兵力显示比例
        long sumtotal = report.atk_soldier + report.def_soldier;
        // Both ratios share one total, so the sliders sum to 1: 300 attackers and 100 defenders
        // give 0.75 and 0.25. A zero or negative total gives 0 for both instead of dividing by
        // zero.
        float atkProgress = sumtotal <= 0 ? 0 : (float)report.atk_soldier / sumtotal;
        float defProgress = sumtotal <= 0 ? 0 : 1 - atkProgress;

        _sliderSoldier[0].value = atkProgress;
        _sliderSoldier[1].value = defProgress;


        if (report.result.Count == 0)
        {
            _objLastReport.SetActive(false);
        }
        else
        {
            // Only the last entry of result is shown.
            var result = report.result[report.result.Count - 1];
            _objLastReport.SetActive(true);
            

            _textPlayerName[0].text = string.Format("{0} {1}[{2}]", GLobal.NumFormat(result.atk_loss), result.atk_team_name, Lang.Get(result.atk_name));
            _textPlayerName[1].text = string.Format("[{2}]{1} {0}", GLobal.NumFormat(result.def_loss), result.def_team_name, Lang.Get(result.def_name));
        }


    }



    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void DoVsAnime()
    {
        // Killing a running sequence first keeps a second update mid-pulse from leaving two tweens
        // scaling the same marker.
        if (_tween != null)
        {
            _tween.Kill();
            _tween = null;
        }

        _tween = DOTween.Sequence();
        var animeIn = _vsTag.DOScale(1.5f, _animeTime);
        var animeOut = _vsTag.DOScale(1.0f, _animeTime);

        _tween.Append(animeIn)
              .Append(animeOut)
              .OnComplete(() =>
              {
                  _tween = null;
              });


    }
}
