/*
 * Pops up a single tech-progress toast. OnShow fills the name, description, icon and step bar for
 * a cfg_tech, fades and slides the Main group in, and hides it after 2 seconds. The step bar
 * splits 520 units of width among totalstep grid cells and shows earlier steps as filled. After
 * 0.4 seconds it grows the current step's fill. Only the Main CanvasGroup fades and moves; the
 * root object is switched on during a show and off once the fade-out completes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class _TechHint : JDBehaviour
{
    private float _height = 10;

    private Image _icon;
    private Text _nameText;
    private Text _descText;
    private Transform _gridTrans;

    private CanvasGroup _group;

    private const float FadeTime = 0.5f;
    private const float MoveYTime = 1f;
    private const int MoveX = 30;
    private const int MoveY = 120;
   

    private Tween _tweenFade;
    private Tween _tweenMoveX;
    private Tween _tweenMoveY;

    private cfg_tech _info;
    private float _time;
    private int _currentStep;
    private float _width;

    public new GameObject gameObject
    {
        get { return base.gameObject; }
        set { base.gameObject = value; }
    }

    public override void Awake()
    {
        _group = transform.Find<CanvasGroup>("Main");
        _icon = transform.Find<Image>("Main/Icon");
        _nameText = transform.Find<JDText>("Main/TextName");
        _descText = transform.Find<JDText>("Main/TextDesc");
        _gridTrans = transform.Find("Main/Grid");
    }
    
    public void OnShow(cfg_tech data)
    {
        // Starts inactive; Show turns the object back on after Refresh has filled it.
        gameObject.SetActive(false);
        Refresh(data);
        // Adding zero leaves y unchanged, but any running vertical tween is completed first.
        MoveUp(0, true);
        Show();
        _Scheduler.Instance.PerformWithDelay(2, () =>
        {
            Hide();
        });
    }
    
    public void Refresh(cfg_tech info)
    {
        _group.alpha = 0;
        _info = info;
        _currentStep = Uinfo.Instance.Tech.GetCurrentStep(_info.tid);
        // The arguments are name {0}, level {1}, current step {2} and total steps {3}, giving text
        // such as "Lv.3 Shields(2/5)".
        _nameText.text = String.Format(Lang.Get("Lv.{1}{0}({2}/{3})"), Cfg.Tech.GetTechName(_info.tid), _info.tlv,
            _currentStep, _info.totalstep);
        _descText.text = Cfg.Tech.GetTechDesc(_info.tid);
        _icon.sprite = Cfg.Tech.GetTechIcon(_info.tid);
        // Example: totalstep 4 gives cells 130 wide, with fills up to 126.
        _width = (520f / _info.totalstep);
        
        for (int i = 0; i < _gridTrans.childCount; i++)
        {
            var item = _gridTrans.GetChild(i);
            // Cells beyond totalstep are hidden, so the grid needs at least totalstep children.
            if (i < _info.totalstep)
            {
                item.gameObject.SetActive(true);
            
                item.GetComponent<RectTransform>().sizeDelta = new Vector2(_width, _height);
                RectTransform img = _gridTrans.GetChild(i).Find<RectTransform>("Image");
                // Cells before currentStep - 1 are drawn full; the current and later cells start
                // empty. Example: with currentStep 3, cells 0 and 1 are filled and cell 2 starts
                // empty.
                if (i >= _currentStep - 1)
                {
                    img.sizeDelta = new Vector2(0, img.rect.height);
                }
                else
                {
                    img.sizeDelta = new Vector2(_width - 4, img.rect.height);
                }
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // The current step's cell is index currentStep - 1; its fill grows to width - 4 over 0.6
        // seconds after a 0.4 second delay.
        RectTransform img2 = _gridTrans.GetChild(_currentStep - 1).Find<RectTransform>("Image");
        if (img2 != null)
        {
            _Scheduler.Instance.PerformWithDelay(0.4f, () =>
            {
                img2.DOSizeDelta(new Vector2(_width - 4, img2.rect.height), 0.6f, false);
            });
        }
    }

    /// <summary>
    /// Completes any pending fade first, then fades Main from 0 to 1 while sliding it from x = 30
    /// to 0 over 0.5 seconds.
    /// </summary>
    public void Show()
    {
        if (_tweenFade != null)
        {
            _tweenFade.Kill(true);
            _tweenFade = null;
        }

        if (_tweenMoveX != null)
        {
            _tweenMoveX.Kill();
            _tweenMoveX = null;
        }

        transform.gameObject.SetActive(true);
        _group.alpha = 0;
        _group.transform.localPosition = _group.transform.localPosition.y * Vector3.up + Vector3.right * MoveX;
        _tweenFade = _group.DOFade(1f, FadeTime).OnComplete(() =>
        {
            _group.alpha = 1f;
        });
        _tweenMoveX = _group.transform.DOLocalMoveX(0f, FadeTime);
    }

    /// <summary>
    /// Has no showing guard, so each call restarts the fade-out. Main slides to x = -30, and when
    /// the fade completes the root is deactivated before the callback runs.
    /// </summary>
    public void Hide(Action callback = null)
    {
        if (_tweenFade != null)
        {
            _tweenFade.Kill(true);
            _tweenFade = null;
        }

        if (_tweenMoveX != null)
        {
            _tweenMoveX.Kill();
            _tweenMoveX = null;
        }

        transform.gameObject.SetActive(true);
        _tweenFade = _group.DOFade(0, FadeTime).OnComplete(() =>
        {
            _group.alpha = 0;
            transform.gameObject.SetActive(false);

            if (callback != null)
                callback();
        });
        _tweenMoveX = _group.transform.DOLocalMoveX(-MoveX, FadeTime);
    }

    /// <summary>
    /// Moves by index slots of 120 units, based on where any previous vertical tween ends. The
    /// animated move takes 1 second and snaps to the exact end position when it completes.
    /// </summary>
    public void MoveUp(int index, bool immediately = false)
    {
        if (_tweenMoveY != null)
        {
            _tweenMoveY.Kill(true);
            _tweenMoveY = null;
        }

        if (immediately)
        {
            _group.transform.localPosition += Vector3.up * index * MoveY;
        }
        else
        {
            var localPos = _group.transform.localPosition;
            _tweenMoveY = _group.transform.DOLocalMoveY(localPos.y + index * MoveY, MoveYTime).OnComplete(() =>
            {
                _group.transform.localPosition = localPos + Vector3.up * index * MoveY;
            });
        }
    }
}
