/*
 * Drives one ship's floating battle HUD: an HP bar with a trailing second bar and a shield
 * overlay, name and HP text, up to four buff icons, energy and Ms point widgets, and a touch area
 * that opens the buff tip. The constructor finds the child widgets by path, and InitUI then hides
 * everything and sets the starting HP and energy. Update must run every frame: it shows Root on
 * its second call, moves the HUD over the ship on the battle canvas, ticks the point widgets and
 * rebuilds the buff icons when NeedUpdateUI is set. BattleShipProperty pushes HP, energy and Ms
 * changes in through the On... and SetCurrent... methods.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleShipUI:ShipUnitSlice
{
	/// <summary>
	/// Supplies the two slider sprites and is handed to the energy and Ms widgets.
	/// </summary>
	private ObjectGroup objGroup;

	//--人物姓名
	public Text TextName;

	private Slider _slider;
	private Image _sliderFillImg;
	/// <summary>
	/// Second bar that lags behind the main one when HP drops.
	/// </summary>
	private Slider _sliderDiff;

	/// <summary>
	/// Sits under the main fill image and shows the shield's share of the bar.
	/// </summary>
	private Slider _sliderShield;

	//--进度条
	public RectTransform Root;

	private Transform _rootBuff;
	//--Buff
	private Image[] _buffIcons;

	private Text _textHp;

	private Button _touch;

	private Canvas _battleUICanvas;
	private EnergyUI _energyUI;
	private MsUI _msUI;

	Tween tween;

	public int DelayFrameCount {get;set;}

	/// <summary>
	/// 需同时满足ShipUI不隐藏和Buff显示状态时才需要
	/// </summary>
	public bool NeedUpdateUI {get;set;}

	/// <summary>
	/// gameObject must be assigned before InitRef, because transform reads it.
	/// </summary>
	public BattleShipUI(ShipUnit shipUnit, GameObject go):base(shipUnit)
	{
		this.gameObject = go;
		_energyUI = new EnergyUI();
		_msUI = new MsUI();
		InitRef();
		InitUI();
		DelayFrameCount = 1;
	}

	public void InitRef()
	{
		objGroup = transform.GetComponent<ObjectGroup>();
		TextName = transform.Find<Text>("Root/TextName", true);
		_slider = transform.Find<Slider>("Root/Slider_02", true);
		_sliderFillImg = transform.Find<Image>("Root/Slider_02/Fill Area_01/Fill_01", true);
		_sliderDiff = transform.Find<Slider>("Root/Slider_03", true);
		_sliderShield = transform.Find<Slider>("Root/Slider_02/Fill Area_01/Fill_01/Slider_Shield", true);
		Root = transform.Find<RectTransform>("Root", true);
		_rootBuff = transform.Find<Transform>("Root/Buff", true);
		_buffIcons = new Image[]
		{
			transform.Find<Image>("Root/Buff/Buff_01", true),
			transform.Find<Image>("Root/Buff/Buff_02", true),
			transform.Find<Image>("Root/Buff/Buff_03", true),
			transform.Find<Image>("Root/Buff/Buff_04", true),
		};
		_textHp = transform.Find<Text>("Root/TextHP", true);
		_touch = transform.Find<Button>("Root/Touch", true);
		_touch.onClick.SetListener(OnClickTouchArea);

		// The canvas is read again on each Update for its plane distance and camera.
		_battleUICanvas = _Battle.Instance.BattleUI.GetComponent<Canvas>();

		SetSliderColor();

		_energyUI.InitUI(transform.Find<Transform>("Root/Point", true), objGroup);
		_msUI.InitUI(transform.Find<Transform>("Root/Point2", true), objGroup);
	}

	/// <summary>
	/// == binds tighter than ^, so this is a bool XOR: green when exactly one of "watching the
	/// defending side" and "side == 1" holds. Watching that side with side 0 gives green; with side
	/// 1 it gives red.
	/// </summary>
	public void SetSliderColor()
	{
		int side = owner.ShipProperty.Info.Side;
		if ((_Battle.Instance.IsWatchDefSide() ^ side == 1) == true)
		{
			_sliderFillImg.sprite = objGroup.Ref<Sprite>("img_slider_green");
		}
		else
		{
			_sliderFillImg.sprite = objGroup.Ref<Sprite>("img_slider_red");
		}
	}

	public void InitUI()
	{
		P_ShipFightingInfo info = owner.ShipProperty.Info;
		TextName.text = info.ShipName;
		TextName.color = _ColorConfig.GetQuaColor(info.qua);
		TextName.gameObject.SetActive(false);
		_textHp.gameObject.SetActive(false);
		Root.gameObject.SetActive(false);

		// first = true makes the bars jump with duration 0.
		OnHpUpdated(info.hp_before, info.hp_max, 0, true);

		OnEnergyUpdated(0, info.energy_need);
		_touch.gameObject.SetActive(false);
	}

	/// <summary>
	/// Kills the previous bar tween before starting a new one. With a shield, both ratios share the
	/// denominator maxHp + shield: 60 HP, 100 max and 25 shield give 0.48 for the bar, 0.2 for the
	/// overlay and the text 60(25)/100.
	/// </summary>
	public void OnHpUpdated(int curHp, int maxHp, int shield, bool first = false)
	{
		TweenExtensions.Kill(tween, false);
		int time = first ? 0 : 1;
		_sliderShield.gameObject.SetActive(shield > 0);
		if(curHp < 0)
		{
			curHp = 0;
		}
		if(shield > 0)
		{
			float value = (float)curHp / (maxHp + shield);
			float percent = (float)shield / (maxHp + shield);
			// Rising HP animates the main bar while the trailing bar jumps. Falling HP jumps the
			// main bar and lets the trailing bar slide down over the time, so the lost part stays
			// visible briefly.
			if (value > _slider.normalizedValue)
			{
				tween = _slider.DOValue(value, time);
				_sliderDiff.normalizedValue = value;
			}
			else
			{
				_slider.normalizedValue = value;
				tween = _sliderDiff.DOValue(value, time);
			}

			_sliderShield.normalizedValue = percent;
			_textHp.text = $"{curHp}({shield})/{maxHp}";
		}
		else
		{
			float value = (float) curHp / maxHp;
			if (value > _slider.normalizedValue)
			{
				tween = _slider.DOValue(value, time);
				_sliderDiff.normalizedValue = value;
			}
			else
			{
				_slider.normalizedValue = value;
				tween = _sliderDiff.DOValue(value, time);
			}

			_textHp.text = $"{curHp}/{maxHp}";
		}
	}

	public void OnEnergyUpdated(int curPoint, int maxPoint)
	{
		_energyUI.SetEnergyNum(curPoint, maxPoint);
	}

	public void SetCurrentEnergy(int curPoint, int maxPoint)
	{
		_energyUI.SetEnergyNumWithAnim(curPoint, maxPoint);
	}

	/// <summary>
	/// These act through static members of EnergyUI and MsUI, not through this ship's own widgets.
	/// </summary>
	public static void SetEnergyNumChangeInterval(float intervalTs)
	{
		EnergyUI.SetNumChangeInterval(intervalTs);
	}

	public static void ResetEnergyNumChangeInterval()
	{
		EnergyUI.ResetNumChangeInterval();
	}

	public void OnMsUpdated(int curPoint, int maxPoint)
	{
		_msUI.SetMsNum(curPoint, maxPoint);
	}

	public void SetCurrentMs(int curPoint, int maxPoint)
	{
		_msUI.SetMsNumWithAnim(curPoint, maxPoint);
	}

	public static void SetMsNumChangeInterval(float intervalTs)
	{
		MsUI.SetNumChangeInterval(intervalTs);
	}

	public static void ResetMsNumChangeInterval()
	{
		MsUI.ResetNumChangeInterval();
	}

	public void HideShipUI()
	{
		if (Root != null)
		{
			Root.gameObject.SetActive(false);
		}
	}
	public void ShowShipUI()
	{
		if (Root != null)
		{
			Root.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Opens the tip only when the ship has at least one merged buff.
	/// </summary>
	private void OnClickTouchArea()
	{
		if(owner.ShipProperty.MergedBuffs.Count > 0)
		{
			BattleEffectSystem.Instance.BuffTipSupport.ShowBuffTip(owner.ShipProperty.Info.ship_uuid, owner.ShipProperty.MergedBuffs);
		}
	}

	/// <summary>
	/// Walks the merged buffs in DictionaryList order and skips any without config or whose
	/// show_buffTip is not 1. It fills at most the four slots and hides the rest, so six entries
	/// with two skipped fill all four and stop. The touch area follows whether any merged buff
	/// exists, shown or not.
	/// </summary>
	public void UpdateBuff()
	{
		DictionaryList<int, int> mergedBuffs = owner.ShipProperty.MergedBuffs;
		_touch.gameObject.SetActive(mergedBuffs.Count > 0);
		int index = 0;
		for (int i = 0, imax = mergedBuffs.Count; i < imax; i++)
		{
			ListPair<int, int> pair = mergedBuffs.List[i];
			int buffId = pair.Key;
			var cfg = Cfg.BuffKeyword.GetData(buffId);
			if (cfg == null || cfg.show_buffTip != 1)
			{
				continue;
			}
			
			var buffIcon = _buffIcons[index];
			buffIcon.gameObject.SetActive(true);
			int value = pair.Value;
			buffIcon.sprite = GetBuffSprite(cfg, value);
			index++;
			if (index >= _buffIcons.Length)
			{
				break;
			}
		}
		for (int i = index, imax = _buffIcons.Length; i < imax; i++)
		{
			_buffIcons[i].gameObject.SetActive(false);
		}
		NeedUpdateUI = false;
	}

	/// <summary>
	/// A value of zero counts as up, and an empty icon name in config falls back to the default
	/// path.
	/// </summary>
	private Sprite GetBuffSprite(cfg_buff_keyword cfg, int value)
	{
		string spriteStr = "Icon/icon_226";
		if (cfg != null)
		{
			if (value >= 0)
			{
				spriteStr = String.IsNullOrEmpty(cfg.icon_up) ? spriteStr : cfg.icon_up;
			}
			else
			{
				spriteStr = String.IsNullOrEmpty(cfg.icon_down) ? spriteStr : cfg.icon_down;
			}
		}
		return JDResources.Load<Sprite>(spriteStr);
	}

	public void OnShowNameText()
	{
		TextName.gameObject.SetActive(true);
		_textHp.gameObject.SetActive(true);
		DoNameTweenFadeIn();
	}

	/// <summary>
	/// There is no fade-out when the name is already inactive.
	/// </summary>
	public void OnHideShipText()
	{
		if (!TextName.gameObject.activeSelf)
		{
			return;
		}
		DoNameTweenFadeOut();
	}

	Tween _tweener = null;
	
	/// <summary>
	/// Over 0.2 seconds the name and HP fade in as the name rises from y 40 to 90, while the buff
	/// row fades out, so once the tween ends the two are not shown together.
	/// </summary>
	private void DoNameTweenFadeIn()
	{
		StopTween();
		
		TextName.transform.localPosition = new Vector3(0, 40, 0);
		Color nameColor = TextName.color;
		nameColor.a = 0;
		TextName.color = nameColor;
		
		Color hpColor = _textHp.color;
		hpColor.a = 0;
		_textHp.color = hpColor;

		var buffCanvasGroup = _rootBuff.GetComponent<CanvasGroup>();
		buffCanvasGroup.alpha = 1;

		var seq = DOTween.Sequence();
		seq.Append(TextName.DOFade(1, 0.2f));
		seq.Join(TextName.transform.DOLocalMoveY(90, 0.2f));
		seq.Join(_textHp.DOFade(1, 0.2f));
		seq.Join(buffCanvasGroup.DOFade(0, 0.2f));
		seq.OnComplete(() =>
		{
			_tweener = null;
		});
		_tweener = seq;
	}

	/// <summary>
	/// Mirror of the fade-in: the name rises from 90 to 130 and fades, the buff row fades back in,
	/// and on completion the labels are deactivated.
	/// </summary>
	private void DoNameTweenFadeOut()
	{
		StopTween();
		
		TextName.transform.localPosition = new Vector3(0, 90, 0);
		Color nameColor = TextName.color;
		nameColor.a = 1;
		TextName.color = nameColor;
		
		Color hpColor = _textHp.color;
		hpColor.a = 1;
		_textHp.color = hpColor;

		var buffCanvasGroup = _rootBuff.GetComponent<CanvasGroup>();
		buffCanvasGroup.alpha = 0;

		var seq = DOTween.Sequence();
		seq.Append(TextName.DOFade(0, 0.2f));
		seq.Join(TextName.transform.DOLocalMoveY(130, 0.2f));
		seq.Join(_textHp.DOFade(0, 0.2f));
		seq.Join(_rootBuff.GetComponent<CanvasGroup>().DOFade(1, 0.2f));
		seq.OnComplete(() =>
		{
			TextName.gameObject.SetActive(false);
			_textHp.gameObject.SetActive(false);
			_tweener = null;
		});
		_tweener = seq;
	}

	private void StopTween()
	{
		// The running sequence is killed without completing it, so a fade-out's OnComplete does not
		// hide the labels that a new fade-in has just shown; each tween sets its own start values.
		if(_tweener != null)
			_tweener.Kill();
	}

	public GameObject gameObject { get;set; }
	/// <summary>
	/// Returns null once InternalDestroy has cleared gameObject.
	/// </summary>
	public Transform transform
	{
		get
		{
			if(this.gameObject == null)
			{
				return null;
			}
			else
			{
				return this.gameObject.transform;
			}
		}
	}

	public void Update()
	{
		if(_battleUICanvas == null)
		{
			return;
		}

		// A DelayFrameCount of 1 reaches -1 on the second Update, which shows Root once; later
		// calls skip this block, so a later HideShipUI is not undone here.
		if (DelayFrameCount >= 0)
		{
			DelayFrameCount--;
			if(DelayFrameCount < 0)
			{
				ShowShipUI();
			}
		}

		// Projects the ship through the battle camera into screen space, then back to world space
		// at the canvas plane distance using the canvas camera, so the HUD sits over the ship.
		Vector3 pos = _Battle.Instance.camera.WorldToScreenPoint(owner.ShipObject.transform.position);

		pos.z = _battleUICanvas.planeDistance;
		pos = _battleUICanvas.worldCamera.ScreenToWorldPoint(pos);
		transform.position = pos;
		
		_energyUI.Update();
		_msUI.Update();

		if (NeedUpdateUI == true)
		{
			UpdateBuff();
		}
	}

	/// <summary>
	/// After this, transform returns null.
	/// </summary>
	public override void InternalDestroy()
	{
		if(this.gameObject != null)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
		this.gameObject = null;
	}
}
