/*
 * Keeps a captain portrait pinned above a ship on the UI canvas for a fixed time. ShowHeroHead
 * sets the ship, uuid and sprite, restarts a 2.1s DOTween interval and places the head at once.
 * UpdatePos must then be called each frame to follow the ship. IsDone becomes true when the
 * interval is killed or when the ship transform is gone, and the owner polls it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintHeroHead {
    public bool IsDone = false;
    private Transform _shipTrans;
    private Image _captIcon;
    public GameObject gameObject{ get; private set; }

    public int uuid { get; set; }

    public Transform transform {
        get { return gameObject == null ? null : gameObject.transform; }
    }

    public HintHeroHead(GameObject go) {
        gameObject = go;
        InitRef();
    }

    public Transform Root { get; set; }

    private void InitRef() {
        Root = transform;
        _captIcon = transform.Find<Image>("Icon/Icon");
    }

    /// <summary>
    /// Projects the ship into screen space with the battle camera, then back into UI world space at
    /// the canvas plane distance, and lifts the result 25 units. A destroyed or null ship ends the
    /// hint.
    /// </summary>
    public void UpdatePos() {
        if (_shipTrans) {
            var cam = _Battle.Instance.camera;
            var camUi = BattleEffectSystem.Instance.CameraUI;
            var canvas = BattleEffectSystem.Instance.UICanvas;
            var screenPos = cam.WorldToScreenPoint(_shipTrans.position);
            screenPos.z = canvas.planeDistance;
            Root.position = camUi.ScreenToWorldPoint(screenPos);
            Root.localPosition += new Vector3(0f, 25f, 0f);
        } else {
            IsDone = true;
        }
    }

    public void ShowHeroHead(Transform shipTrans, int cid, int uuid) {
        _shipTrans = shipTrans;
        this.uuid = uuid;
        _captIcon.sprite = Cfg.Captain.GetCaptainPhoto(cid, 0);
        // Toggling the object off and on restarts it, even when it is already active.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        UpdatePos();
        // Any earlier timer is killed first. Its kill callback sets IsDone to true, so IsDone is
        // cleared after the kill, not before.
        if (_seq != null) {
            _seq.Kill();
        }
        IsDone = false;
        // An empty 2.1s interval serves only as a lifetime timer.
        _seq = DOTween.Sequence().AppendInterval(2.1f);
        _seq.OnKill(() => { IsDone = true; });
    }

    //延长播放时间
    public void ReShowHead(Transform shipTrans, int cid, int uuid) {
        if (_seq != null) {
            _seq.Kill();
        }
        IsDone = false;
        // ShowHeroHead itself kills the old sequence and resets IsDone, so the restart also gets a
        // fresh 2.1s.
        ShowHeroHead(shipTrans, cid, uuid);
    }

    Sequence _seq;
}
