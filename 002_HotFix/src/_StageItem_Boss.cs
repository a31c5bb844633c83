/*
 * Drives one boss stage slot on the stage map. OnCreate caches the prefab's child widgets. SetInfo
 * stores the config row and rebel state, runs Init only while no config is held, then calls Clean
 * and RefreshUI. RefreshUI picks one of three looks: won at least once (Sweep), the next rebel to
 * fight (Active), or locked with the free reward preview. Init chooses the left or right reward
 * widgets by reward direction and wires their buttons to open ship-select or item dialogs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _StageItem_Boss{

	/// <summary>
	/// RefreshUI puts the name text at the first entry in both the won and next-to-fight states.
	/// </summary>
	private Vector3[] _rebelNamePos = new Vector3[]{ new Vector3(0, -70, 0), new Vector3(0, -118, 0) };

	private Button _btnAttack;
	private Image _imgRebel;
	private Image _imgRebelBack;
	private GameObject _objRebelFree;

	/// <summary>
	/// Each pair holds the left child at index 0 and the right child at index 1, indexed by the
	/// stage's reward direction.
	/// </summary>
	private GameObject[] _objReward;
	/// <summary>
	/// These pairs sit under the Free child, which is shown while the slot looks locked.
	/// </summary>
	private GameObject[] _objFreeReward;
	private Button[] _btnReward;
	private Image[] _iconRewardShip;
	private Image[] _iconFreeRewardShip;
	private Image[] _iconFreeRewardQua;

	private GameObject _objRebelFocus;
	private Text _textRebelState;
	private _RebelPercent _percent;

	/// <summary>
	/// Set by OnCreate, which must run before SetInfo because every widget lookup starts here.
	/// </summary>
	public Transform transform;
	// grid_gameobject关联
	public GameObject gameObject;

	private string StageInfo;

	/// <summary>
	/// While this is null, the next SetInfo runs Init; Clean(true) nulls it again, so Init reruns
	/// after a full clean.
	/// </summary>
	public cfg_rebel_dungeon _info{ get; private set; }
	/// <summary>
	/// 该stage type对应的某assets的 rebel_state
	/// 每次读取该stage数据 就是读取这个
	/// </summary>
	public P_Rebel_state _rebel_state{ get; private set; }
	/// <summary>
	/// Reset to Locked at the start of each RefreshUI past its null check, then raised to Sweep or
	/// Active.
	/// </summary>
	public ModType _modtype{ get; private set; }

	private bool _enableClick;
	/// <summary>
	/// _enableClick is cleared by Clean and set only in the won and next-to-fight states, so locked
	/// slots ignore clicks.
	/// </summary>
	public void Click(){
		if( _enableClick ){
			( DialogManager.Show<_D_StageDetail>() as _D_StageDetail ).
			OnShow( _info, _rebel_state );
		}
	}

	/// <summary>
	/// Picked from the pair arrays in Init, so these stay null until the first SetInfo has run.
	/// </summary>
	Button targetRewardButton ;
	GameObject targetRewardRoot ;
	GameObject targetFreeRewardRoot ;

	/// <summary>
	/// 增加赠送船可点击的提示
	/// </summary>
	private void AddGetShipEffect(){
		// Both helpers use the same id under the same transform, so a repeat refresh finds the
		// existing hint instead of stacking another one.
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

	/// <summary>
	/// 清除本Stage数据 
	/// 对战胜的要做特殊处理
	/// </summary>
	/// <param name="allClean">If set to <c>true</c> all clean.</param>
	private void Clean(bool allClean = false ){
		// Returns the slot to its locked look; RefreshUI then turns on only what the current state
		// needs.
		_imgRebel.gameObject.SetActive( false );
		_imgRebelBack.gameObject.SetActive( false );
		_objRebelFree.SetActive( true );
		_textRebelState.text = "";
		if( _objRebelFocus != null ){
			_objRebelFocus.SetActive( false );
		}

		_enableClick = false;

		// Both sides are hidden whatever the direction, and RefreshUI re-shows only the target
		// side.
		_objReward[0].SetActive( false );
		_objReward[1].SetActive( false );

		_objFreeReward[0].SetActive(false);
		_objFreeReward[1].SetActive(false);

		_percent.Hide();

		// Only a full clean drops the config and state, which makes the next SetInfo run Init
		// again.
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
		// Runs with the first config and state given, so the direction, icons and listeners stay
		// as set here until a Clean(true) forces another Init.
		_btnAttack.SetListener( Click );

		// Used as an index into the two-element arrays, so it must be 0 or 1.
		int dir = Cfg.Rebel.GetRewardDirection(_info.mid);
		targetRewardButton = _btnReward[dir];
		targetRewardRoot = _objReward[dir];
		targetFreeRewardRoot = _objFreeReward[dir];

		// A non-zero id takes the ship or item branch; zero falls back to a building unlock, if
		// any.
		int reward_id = Cfg.Rebel.GetRewardId (_rebel_state);

		if (reward_id != 0) {
			var icon = Cfg.Rebel.GetSearchingRewardIcon (reward_id);
			// The normal and free reward icons show the same sprite.
			_iconRewardShip [dir].sprite = _iconFreeRewardShip [dir].sprite = icon;

			int _qua = Cfg.Rebel.GetRewardQua (reward_id);
			// The quality tint is touched only for a non-zero quality.
			if (_qua != 0) {
				_iconFreeRewardQua [dir].enabled = true;
				_iconFreeRewardQua [dir].color = _ColorConfig.GetQuaColorHSV (_qua);
			}

			// The handler reads _info and _rebel_state when clicked, so it follows later SetInfo
			// calls and does nothing after Clean(true).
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

					// Not yet won: open a preview by mid, in the ship-select dialog for player
					// ships and the item dialog otherwise.
					if (Cfg.Ship.IsPlayerShip (_r_id)) {
						( DialogManager.Show<_D_RebelShipSelect >() as _D_RebelShipSelect).OnShowPreview ( _rebel_state.mid );
					} else {
						(DialogManager.Show<_D_Top_SearchItem>() as _D_Top_SearchItem).OnShowPreview( _rebel_state.mid );
					}

				} else {

					// Won at least once: pass the whole state to the same dialog instead of a
					// preview.
					if ( Cfg.Ship.IsPlayerShip (_r_id) ) {
						( DialogManager.Show<_D_RebelShipSelect >() as _D_RebelShipSelect).OnShow (_rebel_state, null);
					} else {
						(DialogManager.Show<_D_Top_SearchItem>() as _D_Top_SearchItem).OnShow(_rebel_state, null);
					}
				}


			});

			// The free button takes its reward id from the config mid, not the state, and always
			// opens a preview.
			Button freeRewardButton = targetFreeRewardRoot.transform.Find<Button> ("Btn", true);
			freeRewardButton.SetListener (() => {
				if(_info == null ){
					return;
				}

				Game.Instance.AudioManager.PlaySound( AudioType.UI,82);

				int _r_id = Cfg.Rebel.GetRewardId ( _info.mid);

				if(_r_id <= 0 )
					return;

				// 常驻预览
				if (Cfg.Ship.IsPlayerShip (_r_id)) {
					( DialogManager.Show<_D_RebelShipSelect >() as _D_RebelShipSelect).OnShowPreview ( _info.mid );
				} else {
					(DialogManager.Show<_D_Top_SearchItem>() as _D_Top_SearchItem).OnShowPreview( _info.mid );
				}

			});

		} else {
			// Only a building unlock gives an icon here, taken from the building type at the
			// unlock position; the reward button loses all its listeners, so clicking it does
			// nothing.
			int building_pos = Cfg.Rebel.GetUnlockBuildingPos (_rebel_state.mid);
			if (building_pos != 0) {
				var building_icon = Cfg.Building.GetBuildingIcon (Cfg.Building.GetBuildingTypeByPos (building_pos));
				_iconRewardShip [dir].sprite = _iconFreeRewardShip [dir].sprite = building_icon;
				_iconFreeRewardQua[dir].enabled = false;

				targetRewardButton.onClick.RemoveAllListeners();
			}
		}

		// The sorting order is set one frame later rather than here in Init.
		_Scheduler.Instance.PerformInNextFrame (SetSortingOrderAfterAFrame);

	}

	private Canvas _canvas;

	/// <summary>
	/// Caches the stages dialog canvas on first success and sets every child's sorting order to one
	/// above it. If that dialog is absent, nothing happens and the call is not rescheduled.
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
	/// Copied from next_rebel at each RefreshUI and passed to the button effect.
	/// </summary>
	private int incoming_mid;

	// 在新战斗之前 特效慢一个节拍
	public void AddEffectToRebel(float disappearTime = 0f ){

		// Under 0.05 seconds, including the default 0, the effect goes to ExposedUI and the method
		// returns. Otherwise it is added now and removed after the delay; for example, 1.2 removes
		// it 1.2 seconds later.
		if (disappearTime < 0.05f) {	// 没有消失开始走
			ExposedUI.Expose<S_RebelItemBtn> (new S_RebelItemBtn (GetActiveButton (), _info.mid, incoming_mid));
			return;
		}

		var btn = GetActiveButton ();

		var effect = new S_RebelItemBtn (btn, _info.mid, incoming_mid);
		effect.AddEffect ();

		_Scheduler.Instance.PerformWithDelay (disappearTime, delegate {
			// Unity's overloaded null check also skips removal if the button was destroyed during
			// the delay.
			if (btn != null) {
				effect.RemoveEffect ();
			}
		});


	}

	/// <summary>
	/// 刷新本Item的显示UI
	/// </summary>
	public void RefreshUI(){

		// A missing config or state leaves the slot in the locked look, with its fields kept.
		if( _rebel_state == null || _info == null ){
			Clean( false );
			return ;
		}

		incoming_mid = Uinfo.Instance.Stage.RebelInfo.next_rebel;
		_modtype = ModType.Locked;


		AddEffectToRebel ();

		var reward = Cfg.Rebel.GetRewardShipFromBoss ( _rebel_state.mid );

		int building_pos = Cfg.Rebel.GetUnlockBuildingPos (_rebel_state.mid);

		if( _rebel_state.win_count > 0 ){
			_textRebelState.text = Cfg.Rebel.GetRebelDugeonName( _rebel_state.mid );
			_textRebelState.transform.localPosition = _rebelNamePos[0];

			_modtype = ModType.Sweep;

			_enableClick = true;

			ShowPercent ();

			// The reward group shows only while a reward exists and get_first is 0. The clickable
			// hint is added only when the reward's price is 0.
			if( reward != null ){
				// 奖励没领 显示
				if( _rebel_state.get_first == 0 ){
					targetRewardRoot.SetActive(true);
					// 船只
					if(  reward.price == 0  ){
						if( _rebel_state.get_first == 0 ){
							AddGetShipEffect();
						} else {
							RemoveGetShipEffect();
						}
					} else {
						RemoveGetShipEffect();
					}

				} else {
					targetRewardRoot.SetActive(false);
				}
			} else {
				RemoveGetShipEffect();
				targetRewardRoot.SetActive(false);
				
			}

		} else if( incoming_mid == _rebel_state.mid ){
			// Percent shows only above zero hp. The reward group shows for a ship reward or a
			// building unlock.
			if (_rebel_state.hp_percentage > 0) {
				ShowPercent (false);
			} 

			if (reward != null || building_pos != 0) {
				targetRewardRoot.SetActive(true);
			} else {
				targetRewardRoot.SetActive(false);
			}

			_textRebelState.text = Cfg.Rebel.GetRebelDugeonName( _rebel_state.mid );
			_textRebelState.transform.localPosition = _rebelNamePos[0];

			_enableClick = true;
			_modtype = ModType.Active;

			if( _objRebelFocus != null ){
				_objRebelFocus.SetActive(true);
			} else {
				// The focus object is created once under this transform, moved to layer 12, and
				// reused on later refreshes.
				_objRebelFocus = GameObject.Instantiate( JDResources.Load<GameObject>("Can attack_Boss"),  transform );
				_objRebelFocus.SetLayerToChildren(12);
			}

		} else { // 常驻
			// Locked: no percent or name, and the free reward preview shows instead of the reward
			// group.
			_percent.Hide ();

			_textRebelState.text = "";
			_modtype = ModType.Locked;

			if (reward != null || building_pos != 0) {
				targetFreeRewardRoot.SetActive (true);
			} else {
				targetFreeRewardRoot.SetActive(false);
			}
		}

		// Sweep and Active swap the Free placeholder for the boss images.
		if (_modtype != ModType.Locked) {
			_imgRebel.gameObject.SetActive( true );
			_imgRebelBack.gameObject.SetActive( true );
			_objRebelFree.SetActive( false );
		}

	}

	/// <summary>
	/// By default sets the value at once; true runs a countdown instead. Both pass whether the
	/// stage has been won.
	/// </summary>
	public void ShowPercent( bool needCountDown = false){
		if (!needCountDown) {
			_percent.SetValue (_rebel_state.hp_percentage, _rebel_state.win_count > 0);
		} else {
			_percent.DoCountDown (_rebel_state.hp_percentage, _rebel_state.win_count > 0);
		}
	}

	/// <summary>
	/// 取按钮
	/// </summary>
	/// <returns>The active button.</returns>
	public Button GetActiveButton(){
		return _btnAttack;
	}

	/// <summary>
	/// 设置本Item信息 
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="detail_info">Detail info.</param>
	public void SetInfo( cfg_rebel_dungeon info, P_Rebel_state detail_info ){
		// Clean runs after Init and before RefreshUI, so anything the old state had shown is
		// hidden first.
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
		// A slot that was never filled is left untouched.
		if (_info != null) {
			Clean (allClean);
		}
	}

	/// <summary>
	/// 创建
	/// </summary>
	/// <param name="trans">Trans.</param>
	public void OnCreate( Transform trans){

		transform = trans;
		gameObject = trans.gameObject;

		_btnAttack = transform.FindButton( "Button", true );
		_textRebelState = transform.FindText("Text", true);

		_imgRebel = transform.Find<Image>( "BossIcon", true );
		_imgRebelBack = transform.Find<Image>( "BossImg_01", true );
		_objRebelFree = transform.Find( "Free" ).gameObject;

		// The boss prefab keeps its percent widget under Nub_Star.
		_percent = new _RebelPercent(transform.Find("Nub_Star/Percent"));

		_objReward = new GameObject[]{transform.Find("RewardShipLeft").gameObject, transform.Find("RewardShipRight").gameObject};
		_btnReward = new Button[]{ _objReward[0].transform.FindButton("Btn", true), _objReward[1].transform.FindButton("Btn", true) };
		_iconRewardShip = new Image[]{ _btnReward[0].transform.Find<Image>("Image", true), _btnReward[1].transform.Find<Image>("Image", true) };

		_objFreeReward = new GameObject[]{ transform.Find("Free/RewardShipLeft").gameObject, transform.Find("Free/RewardShipRight").gameObject };
		_iconFreeRewardShip = new Image[]{ _objFreeReward[0].transform.Find<Image>("Btn/Image", true), _objFreeReward[1].transform.Find<Image>("Btn/Image", true) };
		_iconFreeRewardQua = new Image[]{ _objFreeReward[0].transform.Find<Image>("Btn/Qua", true), _objFreeReward[1].transform.Find<Image>("Btn/Qua", true) };

	}

	/// <summary>
	/// World position of the chosen reward button; it needs Init to have run.
	/// </summary>
	public Vector3 GetRewardIconPos(){
		return targetRewardButton.transform.position;
	}

}
