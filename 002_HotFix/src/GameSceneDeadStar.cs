/*
 * Runs the "DeadStar" scene. It reuses the City scene's touch-to-show building names, its move
 * helper and its building manager. OnCreate resolves City, collects the objects to hide, wires
 * touch input and creates the move-helper singleton. It creates buildings only if City has loaded,
 * then leaves itself hidden and switched out. OnShow passes this scene's main camera to the move
 * helper. Hiding cancels a pending name show or retracts names already shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GameSceneDeadStar : GameScene
{
    [Tooltip("切换场景时隐藏的对象")]
    private readonly List<GameObject> _hidenGameObjects = new List<GameObject>(8);

    private GameObject _scene;

	private _CityTouchMove _cityTouchMove;

    private Camera _mainCamera;

    private Camera _uiCamera;

    /// <summary>
    /// The delay in seconds between touch down and the broadcast that shows names.
    /// </summary>
    readonly float ShowNameWaitTime = 0.2f;

	GameSceneCity _city;

    bool detailNameShowed;

    Coroutine _showBuildingNameCrotutine;

    public override Camera UICamera
    {
        get { return _uiCamera; }
    }

    GameObject scene
    {
        get
        {
            if (_scene == null)
            {
                _scene = Find("Scene");
            }

            return _scene;
        }
    }

	/// <summary>
	/// Stops the pending coroutine, and broadcasts false only if true was broadcast before.
	/// </summary>
	void ClearBuildingName()
	{
		if ( _showBuildingNameCrotutine != null )
		{
			_Scheduler.Instance.StopCoroutine ( _showBuildingNameCrotutine );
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
	/// There are no null guards here, so both singleton instances must exist by the time this scene
	/// updates.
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
        get { return "DeadStar"; }
    }

    public override void OnStart()
    {
    }

    /// <summary>
    /// _city is resolved first for InitBuildings. The scene ends hidden and switched out until the
    /// manager shows it.
    /// </summary>
    public override void OnCreate()
    {
		_city = _GameSceneManager.Instance.FindScene ( "City" ) as GameSceneCity;

		InitHiddenObjs();
		InitTouchMove();
		InitBuildings();

        SetVisible(false);
        OnSwitchOut();
    }

    /// <summary>
    /// Passes City's transform first and this scene's second. If City has not loaded, nothing is
    /// created here.
    /// </summary>
    void InitBuildings()
    {
		if ( _city.HasLoaded() )
			_BuildingManager.CreateInstance(_city.transform, transform);
    }

	/// <summary>
	/// Touch down schedules WaitForShowName, and touch up cancels it through ClearBuildingName.
	/// </summary>
	void InitTouchMove ()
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
	/// Sets the flag before broadcasting true, so a later ClearBuildingName knows it must send
	/// false.
	/// </summary>
	IEnumerator WaitForShowName ()
	{
		yield return new WaitForSeconds ( ShowNameWaitTime );
		detailNameShowed = true;
		EventCenter.Instance.UpdateBuildingDetailName.Broadcast(true);
	}

	void InitHiddenObjs()
    {
        GameObject obj = Find("Scripts").gameObject;
        _hidenGameObjects.Add(obj);

        obj = Find("CameraRoot/MainCamera").gameObject;
        _hidenGameObjects.Add(obj);
		// _uiCamera is assigned here and again by InitTouchMove, both times from the same
		// "UICamera" child.
		_uiCamera = obj.transform.Find<Camera>("UICamera");

		obj = Find("ShipAction").gameObject;
        _hidenGameObjects.Add(obj);
    }

    public override void OnShow()
    {
        SwitchMainCamera ();
    }

    /// <summary>
    /// Public so it can be called outside OnShow. It rebinds the shared move helper to this scene's
    /// main camera.
    /// </summary>
    public void SwitchMainCamera ()
    {
        _CityMoveHelper.Instance.OnSceneSwitch ( _mainCamera );
    }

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
