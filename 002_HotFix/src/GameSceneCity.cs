/*
 * Runs the "City" scene, which owns the city UI and the touch handling that shows building detail
 * names. OnCreate builds a UI root that persists across loads, with the main menu and outline
 * under it. It also gathers the objects to hide, wires touch input, creates the move-helper
 * singleton and sets up buildings. Unlike the other scenes, it does not hide itself at creation.
 * OnStart then starts the building manager, creates the block unlocker from this scene and
 * DeadStar, and starts the menu and outline. A touch held past a short delay broadcasts that names
 * should show. Releasing the touch or hiding the scene cancels the wait or retracts the names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GameSceneCity : GameScene
{
    [Tooltip("切换场景时隐藏的对象")]
    private readonly List<GameObject> _hidenGameObjects = new List<GameObject>(8);

    private _CityTouchMove _cityTouchMove;

	_CityMenu _cityMenu;

	_CityOutline _outline;

	/// <summary>
	/// The delay is in seconds. A touch released within 0.2 s stops the coroutine before anything
	/// is broadcast.
	/// </summary>
	readonly float ShowNameWaitTime = 0.2f;

    private GameObject _scene;

    private Camera _mainCamera;

    private Camera _uiCamera;

	GameSceneDeadStar _deadStar;

    /// <summary>
    /// Set only after the delay completes. It lets ClearBuildingName broadcast false just once, and
    /// only when true was sent.
    /// </summary>
    bool detailNameShowed;

    Coroutine _showBuildingNameCrotutine;

	/// <summary>
	/// Created in OnStart, so Update has to tolerate null before then.
	/// </summary>
	_BlockUnlock _blockUnlock;

    public override Camera UICamera
    {
        get { return _uiCamera; }
    }

    GameObject scene
    {
        get
        {
            if ( _scene == null )
            {
                _scene = Find ( "Scene" );
            }

            return _scene;
        }
    }

    void ClearBuildingName ()
    {
        if ( _showBuildingNameCrotutine != null )
        {
            _Scheduler.Instance.StopCoroutine ( _showBuildingNameCrotutine );
            _showBuildingNameCrotutine = null;
        }

        if ( detailNameShowed )
        {
            detailNameShowed = false;
            EventCenter.Instance.UpdateBuildingDetailName.Broadcast ( false );
        }
    }

    public override void OnHide ()
    {
        ClearBuildingName ();
    }

    /// <summary>
    /// Both guards let Update run safely before OnCreate has created the move helper and before
    /// OnStart has created the unlocker.
    /// </summary>
    public override void Update ()
    {
        if ( _CityMoveHelper.Instance != null )
        {
            _CityMoveHelper.Instance.Update ();
        }
        if ( _blockUnlock != null )
        {
            _blockUnlock.Update ();
        }
    }

    public override void SetVisible ( bool isVisible )
    {
        foreach ( var item in _hidenGameObjects )
        {
            item.SetActive ( isVisible );
        }

        _CityGuideShip.SetVisible ( isVisible );
    }

    public override string Name
    {
        get { return "City"; }
    }

    /// <summary>
    /// Depends on _deadStar, _cityMenu and _outline from OnCreate, so OnCreate must run first.
    /// </summary>
    public override void OnStart ()
    {
        _BuildingManager.Instance.Start ();

		_blockUnlock = new _BlockUnlock ( transform , _deadStar.transform );

		_blockUnlock.Start ();
		_cityMenu.Start ();
		_outline.Start ();
    }

    /// <summary>
    /// DeadStar is looked up first because InitBuildings reads it. InitTouchMove creates the
    /// move-helper singleton that Update, OnShow and OnDestroy use.
    /// </summary>
    public override void OnCreate ()
    {
		_deadStar = _GameSceneManager.Instance.FindScene ( "DeadStar" ) as GameSceneDeadStar;

        InitMenus ();
        InitHiddenObjs ();
        InitTouchMove ();
        InitBuildings ();
    }

	/// <summary>
	/// CreateRootCityUI throws if a root is already registered, so this can succeed only once while
	/// that root exists. Both prefabs are parented under the root and receive their behaviours
	/// here.
	/// </summary>
	void InitMenus()
	{
		Transform root = JDResources.LoadInstance < GameObject > ( "CityUIRoot" ).transform;

		SceneDontDestroyOnLoad.CreateRootCityUI ( root.gameObject );

		GameObject go = Object.Instantiate ( JDResources.Load < GameObject > ( "pfb_CityMainMenu" ), root );
		_cityMenu = go.AddBehaviour < _CityMenu > ();

		GameObject go2 = Object.Instantiate ( JDResources.Load < GameObject > ( "pfb_CityOutline" ), root );
		_outline = go2.AddBehaviour < _CityOutline > ();

		// The root starts inactive. It is then handed to BelowDialogVisibility together with the
		// names of all four scenes.
		root.gameObject.SetActive ( false );

        BelowDialogVisibility.Create ( root.gameObject , "City" , "Asteroid" , "Moon" , "DeadStar" );
	}

    /// <summary>
    /// Buildings are created only if DeadStar has loaded, with the City transform first and
    /// DeadStar second. This is the same order the other scenes use with City. A missing "Wreckage"
    /// or "ShipYard_mesh" path would make the AddBehaviour calls fail.
    /// </summary>
    void InitBuildings()
    {
		if ( _deadStar.HasLoaded() )
			_BuildingManager.CreateInstance(transform, _deadStar.transform);

        GameObject wreckage = Find("Scene/Wreckage");
        wreckage.AddBehaviour<WreckageItem>();

        GameObject produceShipFactory = Find("Scene/Ground/Ground_main/ShipYard_mesh");
        produceShipFactory.AddBehaviour<ShipFactoryChangeMaterial>();
    }

	/// <summary>
	/// Collects five objects, adding the meteorite and earth objects to the three that the other
	/// scenes also hide.
	/// </summary>
	void InitHiddenObjs ()
    {
        GameObject obj = Find ( "Scripts" ).gameObject;
        _hidenGameObjects.Add ( obj );

        obj = Find ( "CameraRoot/MainCamera" ).gameObject;
        _hidenGameObjects.Add ( obj );

        obj = Find("ShipAction").gameObject;
        _hidenGameObjects.Add(obj);

        obj = Find ( "Scene/Meteorite" ).gameObject;
        _hidenGameObjects.Add(obj);

        obj = Find ( "Scene/PFB_city_earth" ).gameObject;
        _hidenGameObjects.Add(obj);
    }

    /// <summary>
    /// Touch down starts the delayed show, and touch up cancels it through ClearBuildingName. The
    /// UI camera is read from the main camera's "UICamera" child.
    /// </summary>
    void InitTouchMove()
    {
        _cityTouchMove = this.Find<_CityTouchMove>("Scripts");
        _cityTouchMove.OnTouchDown = () =>
        {
            _showBuildingNameCrotutine = _Scheduler.Instance.StartCoroutine(WaitForShowName());
        };
        _cityTouchMove.OnTouchUp = ClearBuildingName;
        _mainCamera = this.Find<Camera>( "CameraRoot/MainCamera" );
        _uiCamera = _mainCamera.transform.Find<Camera>("UICamera");
        _CityMoveHelper.CreateInstance(_mainCamera);
    }

    /// <summary>
    /// Example: touch down at t, and if still held at t+0.2 s the flag is set and true is
    /// broadcast. On release, ClearBuildingName sees the flag and broadcasts false.
    /// </summary>
    IEnumerator WaitForShowName ()
    {
        yield return new WaitForSeconds ( ShowNameWaitTime );
        detailNameShowed = true;
        EventCenter.Instance.UpdateBuildingDetailName.Broadcast ( true );
    }

    /// <summary>
    /// Hands this scene's main camera to the shared move helper each time the scene is shown.
    /// </summary>
    public override void OnShow()
    {
        _CityMoveHelper.Instance.OnSceneSwitch(_mainCamera);
    }

    public override void OnSwitchIn ()
    {
        scene.SetActive ( true );
    }

    public override void OnSwitchOut()
    {
        scene.SetActive ( false );
    }

    public override void OnFirstShow()
    {
    }

    /// <summary>
    /// Tears down the two singletons this scene created or started.
    /// </summary>
    public override void OnDestroy()
    {
        _CityMoveHelper.Instance.OnDestroy();
        _BuildingManager.Instance.OnDestroy();
    }
}
