/*
 * Shows one reward row, with icon, quality colours, name and count, that enters from the right,
 * overshoots left, settles at the centre, pauses, then rises 300 units while every graphic in it
 * fades. Show fills the row, parks it off to the side and arms a delay. Update counts that delay
 * down in unscaled time and calls DoShow once it runs out, then keeps adding to _runningTime. The
 * movement sequence uses SetUpdate(true), so it runs independently of time scale. When the rise
 * ends, the row hands itself back through the destroy callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class _HintReward : JDBehaviour, IUpdate
{
    /// <summary>
    /// Gives public read and write access to the base class's gameObject.
    /// </summary>
    public GameObject gameObject
    {
        get { return base.gameObject; }
        set { base.gameObject = value; }
    }
    public Transform Root { get; set; }

    private Image _icon;
    private Text _text;
    private Text _textNum;
    private Image _qua;

    public static readonly float InitY = 80f;
    /// <summary>
    /// Row height; Show parks the row at this local y before any offsets are applied.
    /// </summary>
    public static readonly float Height = 85f;

    /// <summary>
    /// 动画播放结束回调
    /// </summary>
    private Action<_HintReward> _onDestroy;

    private bool _toShow;
    private Action _onShow;
    private float _delayTime;
    private float _runningTime;
    private float _deltaY;
    private const int RightX = 100;
    private const int LeftX = -20;
    private const int MiddleX = 0;
    private const int DefaultDistance = 300;
    private float _offsetY = 0;
    
    public override void Awake()
    {
        Root = transform.GetChild(0);
        _icon = transform.Find<Image>("01/Img_Icon", true);
        _qua=transform.Find<Image>("01/Img_qua",true);
        _text = transform.Find<Text>("01/Text_Name", true);
        _textNum = transform.Find<Text>("01/Text_Count", true);
    }

    public void Show(P_Item item,float delay, float deltaY)
    {
         // A reused row can still have tweens on Root from its last show; killing them stops that
         // motion interfering. The loop below undoes the previous fade to zero alpha.
         DOTween.Kill(Root);
        var comp = Root.GetComponentsInChildren<Graphic>();
        for (int i = 0; i < comp.Length; i++)
        {
            var color = comp[i].color;
            comp[i].color = new Color(color.r, color.g, color.b, 1);
        }
       
        _offsetY = 0;
        
        var iten=ItemForShow.Create(item.id,item.count,item.extra);
        _icon.sprite = iten.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(iten.GetQua());
        _text.color = _ColorConfig.GetQuaColor(iten.GetQua());
        // For items in GameRules.BuffStatuItems the count shows as x1, and the name line combines
        // the name of the item GetBuffStatuUseItem maps to with the count passed through
        // WorldUtils.CountTime.
        if (GameRules.BuffStatuItems.Contains(item.id))
        {
            _textNum.text = $"x{1}";
             _text.text=string.Format(Lang.Get("{0} +{1}"),Cfg.Item.GetItemName(GameRules.GetBuffStatuUseItem(item.id)),WorldUtils.CountTime(item.count));
        }
        else
        {
            _text.text = iten.GetName();
            _textNum.text = $"x{GLobal.NumFormat(iten.GetCount())}";
        }
        
       
        // x = -2000 keeps the row out of sight until DoShow places it.
        Root.localPosition = new Vector3(-2000, Height, 0f);
        _delayTime = delay;
        _runningTime = 0;
        _toShow = true;
        _deltaY = deltaY;
    }

    private void DoShow()
    {
        if (_onShow != null)
        {
            _onShow();
        }

        if (_offsetY>0)
        {
            Root.DOLocalMoveY(_offsetY,0.2f).SetRelative() ;
        }

        // Reads the current y, so shifts from SetOffsetY made during the delay carry over.
        // Example: Height 85, no shifts, deltaY 30 gives a start at (100, 115).
        Root.localPosition = new Vector3(RightX, Root.localPosition.y + _deltaY, 0);
        // Timeline: 0.3 s to x = -20, 0.1 s back to 0, a 0.5 s hold, then a 0.7 s relative rise,
        // 1.6 s in all.
        var me0 = Root.DOLocalMoveX(LeftX, 0.30f).SetEase(Ease.InOutQuad);
        var me1 = Root.DOLocalMoveX(MiddleX, 0.10f).SetEase(Ease.InOutQuad);
        var me2 = Root.DOLocalMoveY(DefaultDistance, 0.70f).SetRelative();
        var seq = DOTween.Sequence().Append(me0).Append(me1).AppendInterval(0.5f).Append(me2).SetUpdate(true);
        me2.OnComplete(() =>
        {
            _onDestroy(this);
        });

      
        // The 0.7 s fades match the rise length, so the row is invisible just as it finishes.
        me2.OnStart(() => {
            var comp = Root.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < comp.Length; i++)
            {
                var g = comp[i];
                g.DOFade(0, 0.7f);
            }
        });
    }

    public void Update()
    {
        // Uses unscaled time to match the sequence's SetUpdate(true).
        if (_delayTime > 0)
        {
            _delayTime -= Time.unscaledDeltaTime;
        }
        else
        {
            if (_toShow)
            {
                DoShow();

                // The countdown can overshoot below zero; clamping it keeps GetStartTime from
                // being skewed by that leftover.
                _delayTime = 0;
                _toShow = false;
            }
            else
            {
                _runningTime += Time.unscaledDeltaTime;
            }
        }
    }

    public void SetOffsetY(float deltaY)
    {
        // Moves the row relative to wherever it is now, so repeated calls add up.
        Root.localPosition += new Vector3(0, deltaY, 0);
    }

    #region 回调设定

    public void SetDestroyCallback(Action<_HintReward> callback)
    {
        _onDestroy = callback;
    }

    public void SetOnShowCallback(Action callback)
    {
        _onShow = callback;
    }

    #endregion

    public float GetStartTime()
    {
        // While waiting, _runningTime is 0, so this is minus the remaining delay (0.3 s left gives
        // -0.3). After showing, it is the time since the show began.
        return _runningTime - _delayTime;
    }
}
