/*
 * Scene wrapper for the galaxy view. OnCreate builds the _Galaxy controller from two found object
 * groups and calls Awake on it, and OnStart starts it.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 银河系场景
/// </summary>
public class GameSceneGalaxy : GameScene
{
    public _Galaxy GalaxyControl { get; private set; }

    public override void OnHide()
    {

    }
    public override string Name
    {
        get { return "Galaxy"; }
    }
    public override void OnStart()
    {
        GalaxyControl.Start();
    }

    public override void OnCreate()
    {
        this.GalaxyControl = new _Galaxy();
        this.GalaxyControl.Init(Find<ObjectGroup>("PFB_StarMap"), Find<ObjectGroup>("Star_map"));
        this.GalaxyControl.Awake();
    }
    public override void OnShow()
    {
    }
}
