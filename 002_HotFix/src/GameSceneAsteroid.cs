/*
 * Runs the "Asteroid" scene. OnCreate looks up the City scene, collects the objects that
 * SetVisible toggles, and creates buildings only if City has already loaded. It then leaves itself
 * hidden and switched out. Showing the scene does not pass its own camera to the move helper: it
 * asks the Moon scene to switch cameras instead. Each frame it drives the shared move-helper and
 * block-unlock singletons. Hiding stops any pending building-name coroutine and retracts a name
 * that is on screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSceneAsteroid : GameScene
{
    [Tooltip("切换场景时隐藏的对象")]
    private readonly List<GameObject> _hidenGameObjects = new List<GameObject>(8);

    private GameObject _scene;

    private Camera _uiCamera;

	private GameSceneCity _city;

	Coroutine _showBuildingNameCrotutine;
	bool detailNameShowed;
	/// <summary>
	/// Looks up the "Scene" child on first use, and again whenever the cached reference compares
	/// equal to null.
	/// </summary>
	GameObject scene
	{
		get
		{
			if(_scene == null)
			{
				_scene = Find("Scene");
			}
			return _scene;
		}
	}

	public override Camera UICamera
	{
		get { return _uiCamera; }
	}

	/// <summary>
	/// Stops any pending delayed show. It broadcasts false only when a name was actually shown, so
	/// listeners get one hide for each show.
	/// </summary>
	void ClearBuildingName()
	{
		if ( _showBuildingNameCrotutine != null )
		{
			_Scheduler.Instance.StopCoroutine(_showBuildingNameCrotutine);
			_showBuildingNameCrotutine = null;
		}
		if ( detailNameShowed )
		{
			detailNameShowed = false;
			EventCenter.Instance.UpdateBuildingDetailName.Broadcast(false);
		}
	}

	public override void OnHide()
	{
		ClearBuildingName();
	}

    /// <summary>
    /// There are no null checks here, so both singleton instances must exist before this scene is
    /// updated.
    /// </summary>
    public override void Update()
    {
        _CityMoveHelper.Instance.Update();
        _BlockUnlock.Instance.Update();
    }

    public override void SetVisible(bool isVisible)
    {
        foreach (var item in _hidenGameObjects)
        {
            item.SetActive(isVisible);
        }

        _CityGuideShip.SetVisible(isVisible);
    }

    public override string Name
    {
        get { return "Asteroid"; }
    }

    public override void OnStart()
    {
    }

    /// <summary>
    /// _city must be resolved before InitBuildings reads it, and the hidden list must be filled
    /// before SetVisible(false) walks it.
    /// </summary>
    public override void OnCreate()
    {
        _city = _GameSceneManager.Instance.FindScene("City") as GameSceneCity;

        InitHiddenObjs();
        InitBuildings();

        SetVisible(false);
        OnSwitchOut();
    }

    /// <summary>
    /// If City has not loaded yet, nothing is created. The City transform is passed first and this
    /// scene's transform second.
    /// </summary>
    void InitBuildings()
    {
        if (_city.HasLoaded())
            _BuildingManager.CreateInstance(_city.transform, transform);
    }

    void InitHiddenObjs()
    {
        GameObject obj = Find("Scripts").gameObject;
        _hidenGameObjects.Add(obj);

        obj = Find("CameraRoot/MainCamera").gameObject;
        _hidenGameObjects.Add(obj);
		// The UI camera is the "UICamera" child of the main camera. UICamera stays null until this
		// runs.
		_uiCamera = obj.transform.Find<Camera>("UICamera");

        obj = Find("ShipAction").gameObject;
        _hidenGameObjects.Add(obj);
    }

    /// <summary>
    /// Relies on the scene registered as "Moon" being a GameSceneMoon. Otherwise the as-cast yields
    /// null and the call throws.
    /// </summary>
    public override void OnShow()
    {
        (_GameSceneManager.Instance.FindScene("Moon") as GameSceneMoon).SwitchMainCamera();
    }

    /// <summary>
    /// Switching in and out only toggles the cached "Scene" root. SetVisible handles the other
    /// objects.
    /// </summary>
    public override void OnSwitchIn()
    {
        scene.SetActive(true);
    }

    public override void OnSwitchOut()
    {
        scene.SetActive(false);
    }

    public override void OnFirstShow()
    {
    }

    public override void OnDestroy()
    {
    }
}
