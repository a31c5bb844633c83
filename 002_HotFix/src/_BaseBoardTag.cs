/*
 * Briefly shows the current base name and its area name over a background, fading all three in and
 * out together. Show resets the tag, fills the texts from the current base type and starts 1.2 s
 * fade-ins; each one chains a 0.8 s fade-out, and the background's fade-out ends in Reset, which
 * hides the tag again. Reset also stops running fades and zeros every alpha, so Show can restart
 * cleanly mid-animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class _BaseBoardTag : JDBehaviour
{
    private Text _textBaseName;
    private Text _textAreaName;
    private Image _imgBack;

    private Tween _fadeMoonText;
    private Tween _fadeAreaText;
    private Tween _fadeImgBack;

    public override void Awake()
    {
        _textBaseName = transform.FindText("MoonText", true);
        _textAreaName = transform.FindText("AreaText", true);

        _imgBack = transform.GetComponent<Image>();
    }

    public void Show()
    {
        Reset();
        _textBaseName.gameObject.SetActive(true);
        _textAreaName.gameObject.SetActive(true);
        _imgBack.gameObject.SetActive(true);

        BaseType baseType = _GameSceneManager.Instance.GetCurrentBaseType();
        _textBaseName.text = GameText.GetBaseName(baseType);
        // The area name comes from the area index of the planet holding the current base type.
        _textAreaName.text = Cfg.CastleName.GetAreaName(WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.GetMoonPlanetID(baseType)));

        _fadeMoonText = _textBaseName.DOFade(1, 1.2f).OnComplete(() => { _textBaseName.DOFade(0, 0.8f); });
        _fadeAreaText = _textAreaName.DOFade(1, 1.2f).OnComplete(() => { _textAreaName.DOFade(0, 0.8f); });
        // Only the background's fade-out calls Reset, so all three elements are hidden together
        // once it ends.
        _fadeImgBack = _imgBack.DOFade(1, 1.2f).OnComplete(() => { _imgBack.DOFade(0, 0.8f).OnComplete(Reset); });


    }

    public void Reset()
    {
        if (_fadeMoonText != null && _fadeMoonText.IsPlaying())
        {
            // Kill(false) stops the tween without jumping to its end, so its OnComplete chain does
            // not run.
            _fadeMoonText.Kill(false);
        }
        if (_fadeAreaText != null && _fadeAreaText.IsPlaying())
        {
            _fadeAreaText.Kill(false);
        }
        if (_fadeImgBack != null && _fadeImgBack.IsPlaying())
        {
            _fadeImgBack.Kill(false);
        }


        Color color = _textBaseName.color;
        // Alpha is set to zero so the next Show's fade-in starts from fully transparent.
        _textBaseName.color = new Color(color.r, color.g, color.b, 0);
        color = _textAreaName.color;
        _textAreaName.color = new Color(color.r, color.g, color.b, 0);
        color = _imgBack.color;
        _imgBack.color = new Color(color.r, color.g, color.b, 0);


        _textBaseName.gameObject.SetActive(false);
        _textAreaName.gameObject.SetActive(false);
        _imgBack.gameObject.SetActive(false);
    }
}
