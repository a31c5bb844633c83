/*
 * Runs the "Moon" scene, following the same pattern as DeadStar. OnCreate resolves City and
 * collects the Scripts, MainCamera and ShipAction objects to hide. It wires touch-and-hold
 * building names, creates the move-helper singleton, creates buildings when City has loaded, and
 * finally hides itself. Its SwitchMainCamera is also called by the Asteroid scene's OnShow, so the
 * move helper uses the Moon camera while Asteroid is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GameSceneMoon : GameScene
{
    [Tooltip("切换场景时隐藏的对象")]
    private readonly List<GameObject> _hidenGameObjects = new List<GameObject>(8);

    private _CityTouchMove _cityTouchMove;

    /// <summary>
    /// A touch must be held 0.2 seconds before names are shown.
    /// </summary>
    readonly float ShowNameWaitTime = 0.2f;

    private GameObject _scene;

    private Camera _mainCamera;

	private Camera _uiCamera;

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
	/// Stops the pending coroutine. It broadcasts false only when detailNameShowed is true, then
	/// clears that flag.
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
	/// Uses both singletons unguarded, so they must already exist.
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
        get { return "Moon"; }
    }

    public override void OnStart()
    {
    }

    /// <summary>
    /// Must resolve _city before InitBuildings. It calls SetVisible(false) and OnSwitchOut so the
    /// scene starts fully hidden.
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
    /// Creation is skipped when City is not loaded, with City's transform passed first and this
    /// scene's second.
    /// </summary>
    void InitBuildings()
    {
		if ( _city.HasLoaded() )
			_BuildingManager.CreateInstance(_city.transform, transform);
    }

	/// <summary>
	/// Unlike DeadStar, this does not set _uiCamera. InitTouchMove sets it afterwards.
	/// </summary>
	void InitHiddenObjs ()
    {
        GameObject obj = Find ( "Scripts" ).gameObject;
        _hidenGameObjects.Add ( obj );

        obj = Find ( "CameraRoot/MainCamera" ).gameObject;
        _hidenGameObjects.Add(obj);

        obj = Find("ShipAction").gameObject;
        _hidenGameObjects.Add(obj);
    }

    /// <summary>
    /// Touch down stores the coroutine so that touch up or OnHide can stop it.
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
	/// After the delay it marks names as shown, then broadcasts true.
	/// </summary>
	IEnumerator WaitForShowName ()
	{
		yield return new WaitForSeconds ( ShowNameWaitTime );
		detailNameShowed = true;
		EventCenter.Instance.UpdateBuildingDetailName.Broadcast(true);
	}

	/// <summary>
	/// Called by OnShow and by the Asteroid scene, so the move helper follows the Moon camera in
	/// both cases.
	/// </summary>
	public void SwitchMainCamera ()
    {
        _CityMoveHelper.Instance.OnSceneSwitch ( _mainCamera );
    }

    public override void OnShow()
    {
        SwitchMainCamera ();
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
