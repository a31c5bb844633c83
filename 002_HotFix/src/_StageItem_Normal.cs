/*
 * Drives one normal stage slot on the stage map, with the same flow as the boss slot. OnCreate
 * caches widgets; SetInfo runs Init only while no config is held, then Clean and RefreshUI. Unlike
 * the boss slot, a won stage becomes Defeat, tints its name and stays unclickable. The percent
 * shows only for the current rebel with hp above zero, the name text is hidden while locked, and
 * the focus uses the Ordinary prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Stages关卡 item
/// </summary>
public class _StageItem_Normal {

	/// <summary>
	/// Both non-locked branches of RefreshUI put the name at the first entry.
	/// </summary>
	private Vector3[] _rebelNamePos = new Vector3[]{ new Vector3(0, -69, 0), new Vector3(0, -100, 0) };

	private Button _btnAttack;
	private Text _textRebelName;
	private _RebelPercent _percent;
	private Image _imgRebel;
	private Image _imgRebelBack;
	private GameObject _objRebelFree;

	/// <summary>
	/// Index 0 holds the left child and 1 the right, chosen by the stage's reward direction.
	/// </summary>
	private GameObject[] _objReward;
	private GameObject[] _objFreeReward;
	private Button[] _btnReward;
	private Image[] _iconRewardShip;
	private Image[] _iconFreeRewardShip;
	private Image[] _iconFreeRewardQua;

	// 反围时高亮
	private GameObject _objRebelFocus;


	/// <summary>
	/// Set by OnCreate, which must run before SetInfo.
	/// </summary>
	public Transform transform;
	// grid_gameobject关联
	public GameObject gameObject;

	private string StageInfo;

	/// <summary>
	/// While this is null, SetInfo runs Init; Clean(true) nulls it so Init runs again.
	/// </summary>
	public cfg_rebel_dungeon _info{ get; private set; }
	/// <summary>
	/// 该stage type对应的某assets的 rebel_state
	/// 每次读取该stage数据 就是读取这个
	/// </summary>
	public P_Rebel_state _rebel_state{ get; private set; }
	/// <summary>
	/// Locked by default on each refresh; becomes Defeat when won or Active when this is the next
	/// rebel.
	/// </summary>
	public ModType _modtype{ get; private set; }


	private bool _enableClick;
	/// <summary>
	/// Assigned in Init and applied to the names of won stages; Clean resets the name to white.
	/// </summary>
	private Color32 unlockNormal;

	/// <summary>
	/// Chosen in Init, so these are null until the first SetInfo.
	/// </summary>
	Button targetRewardButton ;
	GameObject targetRewardRoot ;
	GameObject targetFreeRewardRoot ;
	/// <summary>
	/// Copied from next_rebel at each RefreshUI and passed to the button effect.
	/// </summary>
	private int incoming_mid;
	public void Click(){
		// Only the next-to-fight state sets _enableClick, so won and locked slots ignore clicks.
		if( _enableClick ){
			( DialogManager.Show<_D_StageDetail>() as _D_StageDetail ).
			OnShow( _info, _rebel_state );
		}
	}

	/// <summary>
	/// 清除本Stage数据 
	/// 对战胜的要做特殊处理
	/// </summary>
	/// <param name="allClean">If set to <c>true</c> all clean.</param>
	private void Clean(bool allClean = false ){
		_imgRebel.gameObject.SetActive( false );
		_imgRebelBack.gameObject.SetActive( false );
		_objRebelFree.SetActive( true );
		// Name colour and visibility are reset here, so a reused slot never shows a stale tint.
		_textRebelName.color = Color.white;
		_textRebelName.gameObject.SetActive( false );
		_percent.gameObject.SetActive( false );
		if( _objRebelFocus != null ){
			_objRebelFocus.SetActive( false );
		}
		
		// Both sides are hidden, and RefreshUI shows only the chosen one again.
		_objReward[0].SetActive(false);
		_objReward[1].SetActive(false);

		_objFreeReward[0].SetActive(false);
		_objFreeReward[1].SetActive(false);

		_enableClick = false;

		// Only a full clean drops the data, forcing Init on the next SetInfo.
		if( allClean ){
			_info = null;
			_rebel_state = null;
		}
	}

	/// <summary>
	/// 初始化
	/// 一次运行 只会运行一次
	/// </summary>
	private void Init(){
		// Everything below is set once from the first state given and kept until a Clean(true).
		_btnAttack.SetListener( Click );

		unlockNormal = new Color32 (0x48, 0xa7, 0xbf, 0xff);

		// Used as an index into the two-element arrays, so it must be 0 or 1.
		int dir = Cfg.Rebel.GetRewardDirection(_info.mid);
		targetRewardButton = _btnReward[dir];
		targetRewardRoot = _objReward[dir];
		targetFreeRewardRoot = _objFreeReward[dir];

		// Zero means no ship or item reward, which falls back to a possible building unlock.
		int reward_id = Cfg.Rebel.GetRewardId (_rebel_state);

		if (reward_id != 0) {
			var icon = Cfg.Rebel.GetSearchingRewardIcon (reward_id);
			_iconRewardShip [dir].sprite = _iconFreeRewardShip [dir].sprite = icon;

			int _qua = Cfg.Rebel.GetRewardQua (reward_id);
			// The quality image is tinted only for a non-zero quality.
			if (_qua != 0) {
				_iconFreeRewardQua [dir].enabled = true;
				_iconFreeRewardQua [dir].color = _ColorConfig.GetQuaColorHSV (_qua);
			}

			// The handler reads the current fields at click time and returns once Clean(true) has
			// nulled them.
			targetRewardButton.SetListener (() => {
				if(_info == null || _rebel_state == null ){
					return;
				}

				Game.Instance.AudioManager.PlaySound( AudioType.UI,82);

				// 单独预览
				int _r_id = Cfg.Rebel.GetRewardId (_rebel_state);
				if (_r_id <= 0)
					return;
				// 预览
				if (_rebel_state.win_count == 0) {

					// Not won yet: preview by mid, in the ship dialog for player ships and the
					// item dialog otherwise.
					if (Cfg.Ship.IsPlayerShip (_r_id)) {
						( DialogManager.Show<_D_RebelShipSelect >() as _D_RebelShipSelect).OnShowPreview ( _rebel_state.mid );
					} else {
						(DialogManager.Show<_D_Top_SearchItem>() as _D_Top_SearchItem).OnShowPreview( _rebel_state.mid );
					}

				} else {

					// Won: the dialog gets the whole state rather than a preview.
					if ( Cfg.Ship.IsPlayerShip (_r_id) ) {
						( DialogManager.Show<_D_RebelShipSelect >() as _D_RebelShipSelect).OnShow (_rebel_state, null);
					} else {
						(DialogManager.Show<_D_Top_SearchItem>() as _D_Top_SearchItem).OnShow(_rebel_state, null);
					}
				}


			});

			// The free button looks up the reward by config mid and always opens a preview.
			Button freeRewardButton = targetFreeRewardRoot.transform.Find<Button> ("Btn", true);
			freeRewardButton.SetListener (() => {
				if(_info == null ){
					return;
				}

				Game.Instance.AudioManager.PlaySound( AudioType.UI,82);
				// 常驻预览

				int _r_id = Cfg.Rebel.GetRewardId ( _info.mid);

				if(_r_id <= 0 )
					return;

				if (Cfg.Ship.IsPlayerShip (_r_id)) {
					( DialogManager.Show<_D_RebelShipSelect >() as _D_RebelShipSelect).OnShowPreview ( _info.mid );
				} else {
					(DialogManager.Show<_D_Top_SearchItem>() as _D_Top_SearchItem).OnShowPreview( _info.mid );
				}

			});

		} else {
			// A building unlock supplies the icon, hides the quality and strips the reward
			// button's listeners.
			int building_pos = Cfg.Rebel.GetUnlockBuildingPos (_rebel_state.mid);
			if (building_pos != 0) {
				var building_icon = Cfg.Building.GetBuildingIcon (Cfg.Building.GetBuildingTypeByPos (building_pos));
				_iconRewardShip [dir].sprite = _iconFreeRewardShip [dir].sprite = building_icon;
				_iconFreeRewardQua[dir].enabled = false;

				targetRewardButton.onClick.RemoveAllListeners();
			}
		}
		// The sorting order waits one frame.
		_Scheduler.Instance.PerformInNextFrame (SetSortingOrderAfterAFrame);
	}

	private Canvas _canvas;

	/// <summary>
	/// Caches the stages dialog canvas and sorts the children one above it; if the dialog is
	/// missing, nothing runs again.
	/// </summary>
	private void SetSortingOrderAfterAFrame(){
		if (_canvas == null && _D_Stages.Instance != null ) {
			_canvas = _D_Stages.Instance.Canvas;
		}

		if (_canvas != null ) {			
			gameObject.SetSortingOrderToChildren (_canvas.sortingOrder + 1);
		}
	}

	/// <summary>
	/// 刷新本Item的显示UI
	/// </summary>
	public void RefreshUI(){

		if( _rebel_state == null || _info == null ){
			Clean( false );
			return ;
		}

		// Read fresh before the effect call, so the effect gets this refresh's next rebel.
		incoming_mid = Uinfo.Instance.Stage.RebelInfo.next_rebel;
		_modtype = ModType.Locked;

		// Only used to decide whether the percent is shown.
		int cur_mid = Uinfo.Instance.Stage.RebelInfo.cur_rebel;


		// Called with the default 0, so each refresh goes through ExposedUI.
		AddEffectToRebel ();

		var reward = Cfg.Rebel.GetRewardShipsFromNormal ( _rebel_state.mid );

		int building_pos = Cfg.Rebel.GetUnlockBuildingPos (_rebel_state.mid);
		// Won: name tint and Defeat, but clicks stay disabled from Clean.
		if( _rebel_state.win_count > 0 ){
			_textRebelName.color = unlockNormal;
			_modtype = ModType.Defeat;

			// The reward group shows while unclaimed (get_first 0), and the hint appears only for
			// a price of 0.
			if( reward != null ){
				// 奖励没领 显示
				if( _rebel_state.get_first == 0 ){
					targetRewardRoot.SetActive(true);
					// 船只
					if(  reward.price == 0   ){
						if (_rebel_state.get_first == 0) {
							AddGetShipEffect ();
						} else {
							RemoveGetShipEffect ();
						}
					} else {
						RemoveGetShipEffect ();
					}

				} else {
					targetRewardRoot.SetActive(false);
				}

			} else {
				RemoveGetShipEffect();
				targetRewardRoot.SetActive(false);

			}


		} else if( incoming_mid == _rebel_state.mid ){

			// Next rebel: the reward group shows for a ship reward or a building unlock.
			if (reward != null || building_pos != 0) {
				targetRewardRoot.SetActive (true);
			} else {
				targetRewardRoot.SetActive (false);
			}

			_enableClick = true;
			_modtype = ModType.Active;

			if( _objRebelFocus != null ){
				_objRebelFocus.SetActive(true);
			} else {
				// Created once under this transform on layer 12 and reused after that.
				_objRebelFocus = GameObject.Instantiate( JDResources.Load<GameObject>("Can attack_Ordinary"),  transform );
				_objRebelFocus.SetLayerToChildren(12);
			}
		} else { // 常驻
			// Locked: the free reward preview shows instead of the reward group.
			if( reward != null || building_pos != 0 ){
				targetFreeRewardRoot.SetActive(true);
			} else {
				targetFreeRewardRoot.SetActive(false);
			}

		}
			

		// Defeat and Active show the images and the name, taken from the config mid.
		if( _modtype != ModType.Locked ){
			_imgRebel.gameObject.SetActive( true );
			_imgRebelBack.gameObject.SetActive( true );
			_objRebelFree.SetActive( false );
			_textRebelName.gameObject.SetActive( true );
			_textRebelName.text = Cfg.Rebel.GetRebelDugeonName( _info.mid );

			// The percent shows only for the current rebel with hp above zero; the name position
			// is the same either way.
			if (cur_mid == _rebel_state.mid && _rebel_state.hp_percentage > 0 ) {
				ShowPercent (false);
				_textRebelName.transform.localPosition = _rebelNamePos [0];	
			} else {
				_percent.gameObject.SetActive( false );
				_textRebelName.transform.localPosition = _rebelNamePos [0];	
			}
		}

	}

	/// <summary>
	/// 取按钮
	/// </summary>
	/// <returns>The active button.</returns>
	public Button GetActiveButton(){
		// Also used as the target of the rebel effect.
		return _btnAttack;
	}

	/// <summary>
	/// 设置本Item信息 
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="detail_info">Detail info.</param>
	public void SetInfo( cfg_rebel_dungeon info, P_Rebel_state detail_info ){
		// Order matters: Init needs _info, and Clean must precede RefreshUI so old widgets are
		// hidden.
		gameObject.SetActive( true );

		_rebel_state = detail_info;


		if( _info == null ){
			_info = info;
			Init();
		} else {
			_info = info;
		}

		Clean( false );

		RefreshUI();

	}

	/// <summary>
	/// 清除自己信息 
	/// </summary>
	/// <param name="allClean">If set to <c>true</c> all clean.</param>
	public void SetEmpty( bool allClean = false ){
		// A slot that was never filled is left as it is.
		if (_info != null) {
			Clean (allClean);
		}
	}

	public void AddEffectToRebel(float disappearTime = 0f ){
		// Under 0.05 seconds the effect goes to ExposedUI; otherwise it is shown now and removed
		// after the delay.
		if (disappearTime < 0.05f) {	// 没有消失开始走
			ExposedUI.Expose<S_RebelItemBtn> (new S_RebelItemBtn (GetActiveButton (), _info.mid, incoming_mid));
			return;
		}

		var btn = GetActiveButton ();

		var effect = new S_RebelItemBtn (btn, _info.mid, incoming_mid);
		effect.AddEffect ();

		_Scheduler.Instance.PerformWithDelay (disappearTime, delegate {
			// Unity's null check also skips a button destroyed during the delay.
			if (btn != null) {
				effect.RemoveEffect ();
			}
		});


	}

	/// <summary>
	/// 创建
	/// </summary>
	/// <param name="trans">Trans.</param>
	public void OnCreate( Transform trans){

		transform = trans;
		gameObject = trans.gameObject;

		_btnAttack = transform.FindButton( "Button", true );
		_textRebelName = transform.FindText("Text", true);

		_imgRebel = transform.Find<Image>( "Icon", true );
		_imgRebelBack = transform.Find<Image>( "BossImg_01", true );
		_objRebelFree = transform.Find( "Free" ).gameObject;

		_objReward = new GameObject[]{transform.Find("RewardShipLeft").gameObject, transform.Find("RewardShipRight").gameObject};
		_btnReward = new Button[]{ _objReward[0].transform.FindButton("Btn", true), _objReward[1].transform.FindButton("Btn", true) };
		_iconRewardShip = new Image[]{ _btnReward[0].transform.Find<Image>("Image", true), _btnReward[1].transform.Find<Image>("Image", true) };

		_objFreeReward = new GameObject[]{ transform.Find("Free/RewardShipLeft").gameObject, transform.Find("Free/RewardShipRight").gameObject };
		_iconFreeRewardShip = new Image[]{ _objFreeReward[0].transform.Find<Image>("Btn/Image", true), _objFreeReward[1].transform.Find<Image>("Btn/Image", true) };
		_iconFreeRewardQua = new Image[]{ _objFreeReward[0].transform.Find<Image>("Btn/Qua", true), _objFreeReward[1].transform.Find<Image>("Btn/Qua", true) };

		// Here the percent widget is a direct child of the slot.
		_percent = new _RebelPercent(transform.Find("Percent"));
	}

	/// <summary>
	/// 增加赠送船可点击的提示
	/// </summary>
	private void AddGetShipEffect(){
		// Shares its id and transform with RemoveGetShipEffect, so at most one hint is created per
		// button.
		if (EffectManager.FindEffect<EffectDialogClickable> (targetRewardButton.transform, 1032) == null) {
			new EffectDialogClickable (targetRewardButton.transform, 1032);
		}
	}

	private void RemoveGetShipEffect(){
		var effect = EffectManager.FindEffect<EffectDialogClickable> (targetRewardButton.transform, 1032);
		if (effect != null) {
			effect.DestroyEffect ();
		}
	}

	public Vector3 GetRewardIconPos(){
		// World position of the chosen reward button; needs Init first.
		return targetRewardButton.transform.position;
	}

	public void ShowPercent( bool needCountDown = false){
		// Sets the value at once by default or counts down when asked, passing whether the stage
		// is won.
		if (!needCountDown) {
			_percent.SetValue (_rebel_state.hp_percentage, _rebel_state.win_count > 0);
		} else {
			_percent.DoCountDown (_rebel_state.hp_percentage, _rebel_state.win_count > 0);
		}
	}

}
