/*
 * Lazily created ship preview stage that survives scene loads: Instance instantiates the
 * PFB_ship_show prefab and attaches this behaviour. ShowShip replaces any model under the Ship
 * child with a new one on layer 18, and sets either a fixed -145 degree yaw or auto-rotation.
 * CloseShipShow clears the stage and hides it. Touch input and the euler-angle methods rotate the
 * Ship root, and ModelToNdc maps a model-space point into the camera's viewport. Logging out
 * destroys the object and clears the singleton, so the next Instance access builds a fresh one.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _ShipDisplayControl : JDBehaviour
{
    public enum DisplayMode
    {
        Static,
        AutoRotateOnly,
    }

    private static _ShipDisplayControl _instance;
    public static _ShipDisplayControl Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = UnityEngine.Object.Instantiate<GameObject>(JDResources.Load<GameObject>("PFB_ship_show"));
                UnityEngine.Object.DontDestroyOnLoad(go);
                _instance = go.AddBehaviour<_ShipDisplayControl>();
            }
            return _instance;
        }
    }

    private Transform _shipRoot;
    private GameObject _ship;
    private _ShipRotateOnly _rotateOnly;
    private Transform _shipModel;

    private Camera _camera;

    public override void Awake()
    {
        _shipRoot = transform.Find("Ship");
        _camera = transform.Find<Camera>("Camera");
        // Assignment, not subscription: this instance replaces any earlier TouchRotate handler.
        TouchRotate.OnTouchRotate = DoRotate;
        _rotateOnly = new _ShipRotateOnly(transform);
        InitEvent();
    }

    private void InitEvent()
    {
        EventCenter.Instance.Logout.AddListener(OnLogout);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.Instance.Logout.RemoveListener(OnLogout);
    }

    public void ShowShip(int shipid, DisplayMode mode = DisplayMode.Static)
    {
        // Destroy takes effect at the end of the frame, so the old models linger briefly beside
        // the new one.
        ClearShips();
        var ship = Cfg.Ship.GetShipObject4ShowWithParent(shipid, false, _shipRoot);
        _shipModel = ship.transform;
        ship.transform.localPosition = Vector3.zero;
        ship.SetLayerToChildren(18);
        _ship = ship;
        gameObject.SetActive(true);
        switch (mode)
        {
            // Static stops auto-rotation and restores the fixed -145 degree yaw on the root.
            case DisplayMode.Static:
                _rotateOnly.Clear();
            _shipRoot.localEulerAngles = new Vector3(0, -145, 0);
                break;
            case DisplayMode.AutoRotateOnly:
                _rotateOnly.StartAnimation(_ship);
                break;
        }
        // Rebel and world-monster bosses are rescaled; other ships stay at their own scale at the
        // origin.
        if (Cfg.Rebel.IsBossShip(shipid) || Cfg.WorldMonst.IsBoss(shipid))
        {
            AdjustBossScale(ship.transform, shipid);
        }
        else
        {
            ship.transform.localPosition = Vector3.zero;
        }
    }

    public Transform ShowShip(GameObject prefab)
    {
        ClearShips();
        var ship = UnityEngine.Object.Instantiate(prefab, _shipRoot, false);
        _shipModel = ship.transform;
        ship.transform.localPosition = Vector3.zero;
        ship.SetLayerToChildren(18);
        _ship = ship;
        gameObject.SetActive(true);
        _rotateOnly.Clear();
        _shipRoot.localEulerAngles = new Vector3(0, -145, 0);
        return _shipModel;
    }

    /// <summary>
    /// Bosses are shown at half scale. Ship 300151 is set to 0.8 instead, and ships 300366 to
    /// 300369 are lowered by 1.5 units.
    /// </summary>
    private void AdjustBossScale(Transform t, int shipid)
    {
        t.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        t.localPosition = Vector3.zero;
        if (shipid == 300151)
        {
            t.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        if (shipid == 300366
            || shipid == 300367
            || shipid == 300368
            || shipid == 300369)
        {
            t.localPosition = new Vector3(0, -1.5f, 0);
        }
    }

    public void CloseShipShow()
    {
        Clear();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Model space goes to world space through the current model, then to viewport coordinates,
    /// where (0,0) is bottom-left, (1,1) is top-right and z is the distance from the camera. A ship
    /// must have been shown first.
    /// </summary>
    public Vector3 ModelToNdc(Vector3 modelPos)
    {
        var p = _shipModel.TransformPoint(modelPos); //modelToWorld
        return _camera.WorldToViewportPoint(p);
    }


    /// <summary>
    /// Rotates by angle degrees about the world up axis, no matter how the root is tilted.
    /// </summary>
    public void DoRotate(float angle)
    {
        _shipRoot.transform.Rotate(Vector3.up, angle, Space.World);
    }

    public Vector3 GetEulerAngles()
    {
        return _shipRoot.eulerAngles;
    }

    public void SetEulerAngles(Vector3 v)
    {
        _shipRoot.eulerAngles = v;
    }

    /// <summary>
    /// Tweens to the target angles over 0.5 seconds, unlike SetEulerAngles, which applies them at
    /// once.
    /// </summary>
    public void DoSetEulerAngles(Vector3 v)
    {
        _shipRoot.DORotate(v, 0.5f);
    }

    private void Clear()
    {
        _rotateOnly.Clear();
        ClearShips();
    }

    private void ClearShips()
    {
        // Walks from the last child down, reading each index before it is destroyed.
        for (int i = _shipRoot.childCount; i > 0; i--)
        {
            Destroy(_shipRoot.GetChild(i - 1).gameObject);
        }
    }

    private void OnLogout()
    {
        // Clearing _instance lets Instance rebuild the stage; OnDestroy removes the logout
        // listener.
        Destroy(gameObject);
        _instance = null;
    }
}
