/*
 * Shows a building's name label (text over a backing image) and animates it in and out with
 * DOTween. Each show or hide fades the text and backing together while sliding both transforms up
 * by a fixed distance. One running tween is kept in _tweener, and each new animation
 * force-completes it first. The first animation records the label's resting position and derives
 * the start and end points from it. SetCanShow, called from the constructor with the building UI's
 * CanShow flag, gates both animations and hides the label when false.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _BuildingDetail
{
    private Image _imgNameBack;
    private Text _textName;

    public void UpdateUI(int buildingPos)
    {
        _textName.text = Cfg.Building.GetBuildingName(buildingPos);
        // The backing is sized to the text's preferred width plus 20, with a fixed height of 42,
        // so a name 80 units wide gets a 100 x 42 backing.
        _imgNameBack.rectTransform.sizeDelta = new Vector2(_textName.preferredWidth + 20, 42);
    }

    public Transform _nameTransform
    {
        get;
        private set;
    }

    public Transform _bgTransform
    {
        get;
        private set;
    }

    private readonly float _fadeTime = 0.3f;
    private readonly float _moveDistance = 5f;
    /// <summary>
    /// Transparent white, so fades starting or ending here change only alpha.
    /// </summary>
    private readonly Color _colorClear = new Color(1, 1, 1, 0);

    public _BuildingDetail(Transform name, Transform bg, int buildingPos)
    {
        _buildingPos = buildingPos;
        _nameTransform = name;
        _bgTransform = bg;

        _imgNameBack = bg.FindImage("Image");
        _textName = name.FindText("Text");
       
        // Applies the current visibility rule at once, so a label whose building can't be shown
        // starts hidden.
        SetCanShow(_BuildingManager.Instance.FindBuildingUi(buildingPos).CanShow);
    }

    private Tween _tweener;
    private Vector3 _originPos;
    private Vector3 _startPos;
    private Vector3 _endPos;
    private bool Inited;
    private bool _isInShowScene;
    private int _buildingPos;

    public void DoNameTweenStart()
    {
        if (!_isInShowScene) return;
        
        if (_tweener != null)
        {
            // Kill(true) completes the previous sequence first, so its OnComplete runs before the
            // new state is set; a pending fade-out's hide callback cannot land after this fade-in
            // has reactivated the label.
            _tweener.Kill(true);
        }

        if (!Inited)
        {
            Inited = true;
            // Captured once and reused by later tweens: with a resting y of 100 the fade-in rises
            // from 95 to 100 and the fade-out from 100 to 105.
            _originPos = _nameTransform.localPosition;
            _startPos = _nameTransform.localPosition - Vector3.up * _moveDistance;
            _endPos = _nameTransform.localPosition + Vector3.up * _moveDistance;
        }

        _nameTransform.gameObject.SetActive(true);
        _bgTransform.gameObject.SetActive(true);

        _nameTransform.localPosition = _startPos;
        // The backing is placed at the name's positions, not its own, so both move together from
        // the same point.
        _bgTransform.localPosition = _startPos;

        _textName.color = _colorClear;
        _imgNameBack.color = _colorClear;
        // Join puts all four tweens at time zero, so the fades and moves run in parallel over
        // _fadeTime.
        var sq = DOTween.Sequence();
        sq.Join(_textName.DOFade(1, _fadeTime));
        sq.Join(_imgNameBack.DOFade(1, _fadeTime));
        sq.Join(_nameTransform.DOLocalMoveY(_originPos.y, _fadeTime));
        sq.Join(_bgTransform.DOLocalMoveY(_originPos.y, _fadeTime));
        
        sq.OnComplete(() =>
        {
            // Snaps to fully opaque and clears the handle so later calls skip the Kill.
            _textName.color = Color.white;
            _imgNameBack.color = Color.white;
            _tweener = null;
        });
        _tweener = sq;
    }

    public void DoNameTweenEnd()
    {
        if (!_isInShowScene) return;
        
        if (_tweener != null)
        {
            _tweener.Kill(true);
        }

        // Unity's bool check on Transform returns early if either object was destroyed.
        if (!_nameTransform || !_bgTransform) return;

        _nameTransform.gameObject.SetActive(true);
        _bgTransform.gameObject.SetActive(true);

        // Captures the resting pose here too when no fade-in has run yet.
        if (!Inited)
        {
            Inited = true;
            _originPos = _nameTransform.localPosition;
            _startPos = _nameTransform.localPosition - Vector3.up * _moveDistance;
            _endPos = _nameTransform.localPosition + Vector3.up * _moveDistance;
        }
        _nameTransform.localPosition = _originPos;
        _bgTransform.localPosition = _originPos;

        _textName.color = Color.white;
        _imgNameBack.color = Color.white;
        var sq = DOTween.Sequence();
        sq.Join(_textName.DOFade(0, _fadeTime));
        sq.Join(_imgNameBack.DOFade(0, _fadeTime));
        sq.Join(_nameTransform.DOLocalMoveY(_endPos.y, _fadeTime));
        sq.Join(_bgTransform.DOLocalMoveY(_endPos.y, _fadeTime));

        sq.OnComplete(() =>
        {
            _textName.color = _colorClear;
            _imgNameBack.color = _colorClear;
            // Hiding waits for completion; a Kill(true) from the next call runs this first, and
            // that call then reactivates the label.
            _nameTransform.gameObject.SetActive(false);
            _bgTransform.gameObject.SetActive(false);
            _tweener = null;
        });
        _tweener = sq;
    }

    public void StopTween()
    {
        if (_tweener != null)
        {
            // The sequence's own OnComplete clears _tweener as it completes.
            _tweener.Kill(true);
        }
    }

    public void SetCanShow(bool canShow)
    {
        // A true value shows nothing by itself; it only lets the next tween call run.
        _isInShowScene = canShow;

        if (!canShow)
        {
            StopTween();
            
            _bgTransform.gameObject.SetActive(false);
            _nameTransform.gameObject.SetActive(false);
        }
    }

    public void AdaptPosition()
    {
        var pos = Vector3.zero;
        var scale = 1f;
        switch (_buildingPos)
        {
            case 20:
                pos += new Vector3(30, 0, 0);
                scale = 1.2f;
                break;
            case 45:
                pos += new Vector3(0, 5, 0);
                break;
            case 10:
                pos += new Vector3(0, 6, 0);
                break;
            case 1010:
            case 2010:
            case 3010:
                pos += new Vector3(0, 8, 0);
                break;
            case 13:
                pos += new Vector3(0, 3, -36);
                break;
        }

        // Offsets are added to the current values, so each call stacks again, and the tweens pick
        // them up only if this runs before their first capture of the resting pose. Position 20,
        // for example, shifts right by 30 and scales by 1.2; unlisted positions keep offset zero
        // and scale 1.
        _nameTransform.localPosition += pos;
        _bgTransform.localPosition += pos;
        _nameTransform.localScale *= scale;
        _bgTransform.localScale *= scale;
    }
}
