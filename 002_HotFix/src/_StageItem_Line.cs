/*
 * Draws the connector between two stage positions as two rotated rect bars: a locked back bar and
 * an unlocked front bar. Init places and sizes both. InitByAnime also hides the front bar's
 * children, resets the next stage, and grows the front bar by tween. When the tween finishes, it
 * refreshes the next stage. StopAnime jumps straight to the finished line.
 */
using UnityEngine;
using DG.Tweening;

public class _StageItem_Line {

	/// <summary>
	/// Divisor for tween length: height units per second.
	/// </summary>
	private readonly int perSecondHeight = 300;

	private RectTransform _line;
	private RectTransform _lineBack;
	public Transform transform;

	/// <summary>
	/// A sentinel start position that means Init has never stored positions; StepTween returns null
	/// while it holds.
	/// </summary>
	private readonly Vector2 _defaultPos = new Vector2( -999999, -999999 );
	private Vector2 _posStart;
	private Vector2 _posEnd;

	private Tween _stepTween;

	private _Stages_StageItem _next_Stage;

	public void Init( Vector3 posStart, Vector3 posEnd, bool isUnlock = true ){
		// A zero start counts as no source stage, so nothing is shown or stored.
		if (posStart == Vector3.zero) {
			return ;
		}
		transform.gameObject.SetActive (true);

		Show ();

		_posStart = posStart;
		_posEnd = posEnd;

		var dif = posEnd - posStart;
		var _dif = dif.normalized;
		transform.position = posStart + _dif * 3;
		// Converts the direction's angle to degrees, minus 90, so the bar's up axis points along
		// the line; for direction (1,0) this gives -90.
		transform.localEulerAngles = Vector3.forward * ( Mathf.Atan2( _dif.y, _dif.x ) * 180f/Mathf.PI - 90 );
		// A distance of 20 gives 20*11.5-35 = 195. A locked line keeps its front bar at 0.
		var height = (_posEnd - _posStart).magnitude * 11.5f - 35;
		_line.sizeDelta = new Vector2(_line.sizeDelta.x, isUnlock? height: 0);
		_lineBack.sizeDelta = new Vector2(_lineBack.sizeDelta.x, height);
	}

	public void InitByAnime( _Stages_StageItem beforeStage, _Stages_StageItem nextStage ){

		_next_Stage = nextStage;
		var start = beforeStage.transform.position;

		Init ( start , nextStage.transform.position );

		SetEmpty (); // 这个一定要在 Init后面
		_next_Stage.SetDefault ();

		_stepTween = StepTween();
	}

	public void StopAnime(){
		if (_stepTween != null) {
			// Kill(true) completes the tween first, so OnComplete still refreshes the next stage
			// before Init redraws the line at full height.
			_stepTween.Kill (true);
			_stepTween = null;

			Init (_posStart, _posEnd, true);
		}
	}

	public void SetEmpty(){
		int count = _line.childCount;
		for (int i = 0; i < count; ++i) {
			_line.GetChild (i).gameObject.SetActive (false);
		}
	}


	Tween StepTween(){

		if (_posStart != _defaultPos) {
			_line.sizeDelta = new Vector2(_line.sizeDelta.x, 0);
			var height = (_posEnd - _posStart).magnitude * 11.5f - 35;
			// Length is height/300 capped at 1.5 s; 195 gives 0.65 s, and 600 would give 2, capped
			// to 1.5.
			var second = height / perSecondHeight;
			return _line.DOSizeDelta ( new Vector2(_line.sizeDelta.x, height), second > 1.5f ? 1.5f: second   ).
			SetEase( Ease.Linear ).
			OnComplete(delegate {
				if( _next_Stage != null ){
					_next_Stage.RefreshUI();
				}
				_next_Stage = null;
				_stepTween = null;
			});
		} 

		return null;
	}

	public void Hide(){
		_line.gameObject.SetActive(false);
		_lineBack.gameObject.SetActive (false);
	}
	public void Show(){
		_line.gameObject.SetActive(true);
		_lineBack.gameObject.SetActive(true);
	}

	public _StageItem_Line(Transform t){
		transform = t;
		_line = t.Find("Line_Unlock").GetComponent<RectTransform> ();
		_lineBack = t.Find("Line_Lock").GetComponent<RectTransform>();
		// Starting at the sentinel keeps StepTween idle until Init stores real positions.
		_posStart = _defaultPos;
	}
}
