/*
 * Builds a small war-situation panel from a prefab under the given parent and keeps it in step
 * with one contested planet's battle state. The constructor looks up the slider, text and button
 * children once, then subscribes to two EventCenter events. Each handler refreshes only when its
 * planet id matches the planet last passed to Refresh, so Refresh must run before those events can
 * do anything useful. Refresh reads the current situation and last report from the
 * PlanetContendBattle singleton and hides the whole panel when there is no situation. The detail
 * button fetches a report and opens a dialog with it.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;

public class _PlanetContendWarSituation
{
	GameObject _objLastReport;
	Transform _vsTag;
	Sequence _tween = null;
	Button _btnDetail;

	public Transform transform;
	public GameObject gameObject { get { return transform.gameObject; } }
	P_WorldUnitInfo _planetInfo;

	/// <summary>
	/// Index 0 of each of these arrays is the attacker side and index 1 is the defender side.
	/// </summary>
	readonly JDText[] _textSoldier = new JDText[2];
	readonly JDText[] _textPlayerName = new JDText[2];
	readonly Slider[] _sliderSoldier = new Slider[2];
	/// <summary>
	/// Seconds for each half of the VS pulse, so a full grow-and-shrink takes 1.2 seconds.
	/// </summary>
	readonly float _animeTime = 0.6f;

	public _PlanetContendWarSituation(Transform parent)
	{
		Transform prefab = JDResources.Load<Transform>("pfb_planetContendWarSituation");
		transform = Object.Instantiate<Transform>(prefab, parent);
		EffectExtension.SetLayerToChildren(gameObject, 23);
		transform.localScale = Vector3.one;

		_textSoldier[0] = transform.Find<JDText>("Main/Slider1/Text", true);
		_textSoldier[1] = transform.Find<JDText>("Main/Slider2/Text", true);
		_textPlayerName[0] = transform.Find<JDText>("Main/Inf/Atk", true);
		_textPlayerName[1] = transform.Find<JDText>("Main/Inf/Def", true);
		_sliderSoldier[0] = transform.Find<Slider>("Main/Slider1", true);
		_sliderSoldier[1] = transform.Find<Slider>("Main/Slider2", true);
		_objLastReport = transform.Find<GameObject>("Main/Inf", true);
		_btnDetail = transform.Find<Button>("Main/BtnDetail", true);
		_vsTag = transform.Find("Main/Inf/VSImage");

		EventCenter.Instance.PlanetContendWarSituationUpdate.AddListener((int planetId) => {
			// Unity reports a destroyed object as null here, so the handlers stop acting once the
			// panel is gone, even though they stay subscribed.
			if (transform == null) return;
			if(_planetInfo.planet_id == planetId) {
				Refresh(_planetInfo);
				DoVsAnime();
			}
		});
		EventCenter.Instance.PlanetContendBattleReport.AddListener((P_Contend_BattleReport data) =>
		{
			if (transform == null) return;
			if(_planetInfo.planet_id == data.castle_id)
			{
				Refresh(_planetInfo);
			}
		});
		_btnDetail.onClick.AddListener(() => {
			Singleton<PlanetContendBattle>.Instance.GetContendBattleReport(_planetInfo.planet_id, (P_ContendBattleReportDetail data) => {
				var dialog = DialogManager.Show<_D_Top_ContendReport>();
				dialog.OnShow(_planetInfo, data);
			});
		});
	}

	public void Refresh(P_WorldUnitInfo planetInfo)
	{
		_planetInfo = planetInfo;
		P_ContendWarSituation warSituation = Singleton<PlanetContendBattle>.Instance.GetWarSituation(_planetInfo.planet_id);
		if(warSituation == null)
		{
			Hide();
			return;
		}
		Show();

		if(Singleton<PlanetContendBattle>.Instance.GetFocusPlanetId() == planetInfo.planet_id)
		{
			transform.localPosition = new Vector3(6, 90, 0);
		}
		else
		{
			transform.localPosition = new Vector3(4, 90, 0);
		}

		_textSoldier[0].text = Lang.Get("{0}[攻]", GLobal.NumFormat(warSituation.atk_soldier));
		_textSoldier[1].text = Lang.Get("[守]{0}", GLobal.NumFormat(warSituation.def_soldier));
		long total = warSituation.atk_soldier + warSituation.def_soldier;
		// Attacker share of all soldiers, with the defender slider getting the rest. For example,
		// 300 attackers and 100 defenders give a total of 400, so 0.75 and 0.25. A total of zero
		// sets both sliders to 0 instead of dividing by zero.
		float atk = total <= 0 ? 0 : (float)warSituation.atk_soldier / total; 
		float def = total <= 0 ? 0 : 1 - atk; 
		_sliderSoldier[0].value = atk;
		_sliderSoldier[1].value = def;

		P_Contend_BattleReport lastReport = Singleton<PlanetContendBattle>.Instance.GetLastReport(_planetInfo.planet_id);
		// With no report, the names row, which also holds the VS image, is hidden, and the name
		// texts keep whatever they showed before.
		if(lastReport == null)
		{
			_objLastReport.SetActive(false);
			return;
		}
		_objLastReport.SetActive(true);

		_textPlayerName[0].text = string.Format("{0} {1}[{2}]", GLobal.NumFormat(lastReport.atk_loss), lastReport.atk_team_name, Lang.Get(lastReport.atk_name));
		_textPlayerName[1].text = string.Format("[{2}]{1} {0}", GLobal.NumFormat(lastReport.def_loss), lastReport.def_team_name, Lang.Get(lastReport.def_name));
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void DoVsAnime()
	{
		// Kill(false) stops a running pulse without jumping it to its end, so the new sequence
		// scales on from the tag's current size.
		if (_tween != null)
		{
			_tween.Kill(false);
			_tween = null;
		}
		_tween = DOTween.Sequence();
		var tweenPlus = _vsTag.DOScale(1.5f, _animeTime);
		var tweenMinus = _vsTag.DOScale(1f, _animeTime);
		// Clearing the field when the sequence finishes means the next call only kills a sequence
		// that is still running.
		_tween.Append(tweenPlus).Append(tweenMinus).OnComplete(delegate()
		{
			_tween = null;
		});
	}
}
