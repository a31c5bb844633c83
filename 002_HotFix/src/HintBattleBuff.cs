/*
 * A floating buff label that follows a ship on the UI canvas. ShowBuff sets the ship, text and
 * gradient and starts its timer. UpdatePos re-places the label over the ship, and PositionFlow
 * moves it up one row. IsDone becomes true when the timer ends or the ship transform is gone.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HintBattleBuff
{
    public GameObject gameObject { get; private set; }

    public int uuid { get; set; }

    public Transform transform
    {
        get
        {
            if (gameObject == null)
            {
                return null;
            }
            return gameObject.transform;
        }
    }

    public HintBattleBuff(GameObject go)
    {
        gameObject = go;

        InitRef();
    }

    public Transform Root { get; set; }

    ObjectGroup _objGroup;
    Text _textBuff;
    EffectTextGradient _gradient;

    public bool IsDone = false;

    void InitRef()
    {
        Root = this.transform;
        _objGroup = transform.GetComponent<ObjectGroup>();
        _textBuff = transform.Find<Text>("Text_buff", true);
        _gradient = _textBuff.GetComponent<EffectTextGradient>();
    }

    Transform _shipTrans;

    public void UpdatePos()
    {
        if (_shipTrans)
        {
            var cam = _Battle.Instance.camera;
            var effCam = BattleEffectSystem.Instance.CameraUI;

            var canvas = BattleEffectSystem.Instance.UICanvas;

            // Projects the ship into screen space with the battle camera, then uses the canvas
            // plane distance as depth so the UI camera maps the point back onto the canvas plane.
            Vector3 _sp = cam.WorldToScreenPoint(_shipTrans.position);
            _sp.z = canvas.planeDistance;

            Root.position = effCam.ScreenToWorldPoint(_sp);

            // Rows are 22 units apart: _index -1 sits 22 below the ship point, 0 sits on it, and 2
            // sits 44 above it.
            Root.localPosition += new Vector3(0, 22 * _index, 0);
        }
        else
        {
            IsDone = true;
        }
    }
    int _index = 0;
    Tween _timer;
    public void ShowBuff(Transform shipTrans, string str, int colorType)
    {
        // Starts at -1 so the first PositionFlow puts the label on the ship point.
        _index = -1;
        _shipTrans = shipTrans;

        UpdatePos();

        _gradient.colorTop = GetColorTop(colorType);
        _gradient.colorBottom = GetColorBottom(colorType);

        _textBuff.text = str;
        _textBuff.fontSize = 22;

        float ts = 0;
        // Dummy tween used as a 1.5 second timer; its kill callback sets IsDone. A reused buff's
        // old timer is killed first, so it cannot end the new one.
        if (_timer != null)
        {
            _timer.Kill();
        }
        IsDone = false;
        _timer = DOTween.To(() => { return ts; }, (x) => { ts = x; }, 2, 1.5f)
            .OnKill(() =>
            {
                IsDone = true;
            });
    }

    /// <summary>
    /// Types 1 and 2 each have their own pair of top and bottom colors; any other value gets the
    /// third pair.
    /// </summary>
    Color GetColorBottom(int colorType)
    {
        if (colorType == 1)
        {
            return new Color(215 / 255f, 255 / 255f, 215 / 255f);
        }
        else if (colorType == 2)
        {
            return new Color(255 / 255f, 234 / 255f, 215 / 255f);
        }
        return new Color(215 / 255f, 246 / 255f, 255 / 255f);
    }

    Color GetColorTop(int colorType)
    {
        if (colorType == 1)
        {
            return new Color(23/255f, 255 / 255f, 0f);
        }
        else if (colorType == 2)
        {
            return new Color(255 / 255f, 99/255f, 0f);
        }
        return new Color(0f, 184 / 255f, 255 / 255f);
    }

    public void PositionFlow()
    {
        _index++;
    }
}
