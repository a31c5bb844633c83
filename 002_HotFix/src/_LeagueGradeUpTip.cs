/*
 * A tip bubble that fades in to show the league's upgrade task for the current league level. It
 * sorts just above a given dialog and grows to fit the text. Tapping the bubble closes it and
 * opens the country build dialog. While it is active, any left mouse press starts a fade-out. Init
 * must run before Show, because it caches the components and the original sizes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _LeagueGradeUpTip : JDBehaviour
{
	private JDText _textMission;
	private Button _btnBuild;
	private RectTransform _rectBtnBuild;

	private CanvasGroup _canvasGroup;
	private Canvas _canvas;
	private float _fadeTime = 1.5f;
	private Tween _tween;

	private Vector2 _originTipTextSize;
	private Vector2 _originChatBoxSize;

	/// <summary>
	/// Gates Update, so that mouse presses are watched only between Show and Close or FadeOut.
	/// </summary>
	private bool _activeState;

	public void Init()
	{
		_textMission = transform.Find<JDText>("ChatGroup/Text");
		_canvasGroup = transform.Find<CanvasGroup>("ChatGroup");
		_btnBuild = transform.Find<Button>("ChatGroup/ChatBox");
		_canvas = transform.GetComponent<Canvas>(); 

		_btnBuild.onClick.AddListener(() => 
			{
				Close();
				DialogManager.Show<_D_Top_CountryBuild>().OnShow();
			});
		
		_originTipTextSize = _textMission.rectTransform.sizeDelta;
		_rectBtnBuild = _btnBuild.GetComponent<RectTransform>();
		_originChatBoxSize = _rectBtnBuild.sizeDelta;
	}

	public void Show(int dialogSortingOrder)
	{
		_activeState = true;
		// A running fade is killed first, so that an earlier fade-out's OnComplete cannot
		// deactivate the tip after it has been reshown.
		if (_tween != null && _tween.IsPlaying()) { _tween.Kill(); }

		transform.gameObject.SetActive(true);

		// Placed one sorting order above the given dialog, so the tip draws on top of it.
		_canvas.sortingOrder = dialogSortingOrder + 1;

		_canvasGroup.alpha = 0;
		_tween = _canvasGroup.DOFade(1, _fadeTime).OnComplete(() => 
			{
				_canvasGroup.alpha = 1;
			});

		_textMission.text = Cfg.State.GetLeagueGradeUpDesc(Singleton<LeagueInfo>.Instance.Info.lv);
		// The layout is rebuilt right away so that the text's sizeDelta reflects the new text
		// before it is read below.
		LayoutRebuilder.ForceRebuildLayoutImmediate(_textMission.rectTransform);

		// The box grows by however much the text grew: if the text was 40 high and the box 100,
		// text now 70 high makes the box 130.
		_rectBtnBuild.sizeDelta = new Vector2(_originChatBoxSize.x, _originChatBoxSize.y + (_textMission.rectTransform.sizeDelta.y - _originTipTextSize.y));
	}

	public void Close()
	{
		_activeState = false;
		if (_tween != null && _tween.IsPlaying()) { _tween.Kill(); }

		transform.gameObject.SetActive(false);
	}

	public void FadeOut()
	{
		_activeState = false;
		if (_tween != null && _tween.IsPlaying()) { _tween.Kill(); }

		// The object is deactivated only when the fade completes, and the alpha is reset to 0 for
		// the next Show.
		_tween = _canvasGroup.DOFade(0, _fadeTime).OnComplete(() => 
			{
				transform.gameObject.SetActive(false);
				_canvasGroup.alpha = 0;
			});
	}

	public void Update()
	{
		if(!_activeState)
			return;

		// A press anywhere, including on the bubble itself, starts the fade-out.
		if (Input.GetMouseButtonDown(0))
		{
			FadeOut();
		}
	}

}
