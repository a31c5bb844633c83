/*
 * Scene wrapper for the world view. It creates the _World controller, passes start, hide and
 * per-frame updates on to it, and switches its camera and world roots when visibility changes.
 * OnCreate must run first, since every other method uses the controller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 当前世界场景
/// </summary>
public class GameSceneWorld : GameScene
{
    public static readonly bool ENABLE_BLACKHOLE = true;

    [Tooltip("切换场景时隐藏的对象")]
    private readonly List<GameObject> _hidenGameObjects = new List<GameObject>();

    private _World _worldController;

    public override void OnHide()
    {
        _worldController.OnHide();
    }

    public override string Name
    {
        get { return "World"; }
    }
    public override void OnStart()
    {
        this._worldController.Awake();
        this._worldController.Start();
        TO_Report.Inst.InitEvent();
    }

    public override void OnCreate()
    {
        this._worldController = new _World();
        this._worldController.CreateHelpers();
        // Helpers are created before the object groups are handed over, and the controller is then
        // registered with WorldConfig.
        this._worldController.InitObjectGourp(
            Find<Transform>("_WorldController"),
            Find<ObjectGroup>("WorldWithoutCamera"),
            Find<ObjectGroup>("CameraRoot"),
            Find<Transform>("ObjPool"),
            Find<Transform>("ObjPool_active")
            );
        WorldConfig.SetWorldScript(this._worldController);
        InitHiddenObjs();
    }
    public override void OnShow()
    {

    }

    private void InitHiddenObjs()
    {
        GameObject item = Find("CameraRoot").gameObject;
        _hidenGameObjects.Add(item);
        item = Find("WorldWithoutCamera").gameObject;
        _hidenGameObjects.Add(item);
    }

    /// <summary>
    /// Only the two roots collected in InitHiddenObjs are switched; other scene objects keep their
    /// state.
    /// </summary>
    public override void SetVisible(bool isVisible)
    {
        foreach (GameObject item in _hidenGameObjects)
        {
            item.SetActive(isVisible);
        }
    }
    public override void Update()
    {
        base.Update();
        this._worldController.Update();
    }

}
