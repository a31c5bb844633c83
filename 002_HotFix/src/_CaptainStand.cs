/*
 * Hosts a captain's spine art under a given transform. The constructor ensures a Canvas with
 * overrideSorting on that transform. When a dialog is passed, its show event places the art two
 * orders above the dialog, and its close event unloads the art. Without a dialog, ordering comes
 * only from SetCaptainStandSortingOrder.
 */
using UnityEngine;
using UnityEngine.UI;

public class _CaptainStand
{
    //军师立绘父节点
    private readonly GameObject gameObject;
    private Transform transform { get { return gameObject.transform; } }
    private readonly CaptainSpineRes _captainRes = new CaptainSpineRes(CaptainSpineCacheType.RefCount);
    private readonly Dialog _dialog;

    private Canvas _canvasCaptainRoot;
    private Transform _imageCaptainRoot;

    public _CaptainStand(Transform trans, Dialog dialog = null)
    {
        gameObject = trans.gameObject;
        _dialog = dialog;

        InitBasicObj();
        InitEvents();
    }

    private void InitBasicObj()
    {
        Canvas captainCanvas = gameObject.GetComponent<Canvas>();
        // An existing Canvas is reused, so a prefab's own canvas settings are kept.
        if (captainCanvas == null)
        {
            captainCanvas = gameObject.AddComponent<Canvas>();
        }
        // In Unity a nested canvas's sortingOrder has no effect unless overrideSorting is set.
        captainCanvas.overrideSorting = true;

        _canvasCaptainRoot = captainCanvas;
        _imageCaptainRoot = gameObject.transform;
    }

    private void InitEvents()
    {
        EventCenter.Instance.DialogShow.AddListener((dialog) =>
        {
            if (_dialog != null && dialog.Name == _dialog.Name)
            {
                if (_canvasCaptainRoot != null)
                {
                    // Example: a dialog at order 100 puts the art at 102.
                    _canvasCaptainRoot.sortingOrder = _dialog.Canvas.sortingOrder + LayerAddOrder.Spine;
                }
            }
        });

        EventCenter.Instance.DialogClose.AddListener((dialog) =>
        {
            // Dialogs are matched by Name, so any dialog sharing that name also triggers the
            // unload.
            if (_dialog != null && dialog.Name == _dialog.Name)
            {
                _captainRes.DoUnload();
            }
        });
    }

    /// <summary>
    /// SetCaptainStand
    /// </summary>
    public void SetCaptainStand(int cid, Material material = null)
    {
        _captainRes.SetCaptainStand(cid, _imageCaptainRoot, material);
    }

    public void SetCaptainStandSortingOrder(int order)
    {
        if (_canvasCaptainRoot != null)
        {
            _canvasCaptainRoot.sortingOrder = order;
        }            
    }
}

/// <summary>
/// Offsets added to a dialog's sortingOrder; Spine and CaptainRoot share the value 2.
/// </summary>
public class LayerAddOrder
{
    public const int EffectBack = 1;

    public const int Spine = 2;
    public const int CaptainRoot = 2;

    public const int EffectFront = 3;
    public const int CoverUI = 4;
}
