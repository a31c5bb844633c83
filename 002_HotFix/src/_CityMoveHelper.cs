/*
 * Moves the camera so a target object sits at the screen centre, either instantly (jump) or with
 * an eased tween (move). The public request methods only store the target, the mode and a
 * callback. Update carries out the request once on its next call and then resets the mode to NONE,
 * so Update has to be driven every frame from outside. The single Instance comes from
 * CreateInstance, and OnSceneSwitch swaps in the camera of a new scene.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class _CityMoveHelper
{
    enum ActionType
    {
        NONE,
        JUMP,
        MOVE,
    }

    Camera mainCamera;
    GameObject _moveTarget;
    /// <summary>
    /// Camera travel speed in world units per second; it sets the tween length.
    /// </summary>
    int _speed = 35;
    ActionType _curActionType = ActionType.NONE;
    float _duration = 1.0f;
    Action _endCallback = null;
    public _CityMoveHelper(Camera mainCamera)
    {
        this.mainCamera = mainCamera;
    }

    public void OnSceneSwitch(Camera camera)
    {
        this.mainCamera = camera;
    }

    static public _CityMoveHelper Instance
    {
        get;
        private set;
    }

    private Vector3 GetDir()
    {
        // The ray through the screen centre gives the camera's current view direction.
        var ray = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 100));
        return ray.direction;
    }

    /*-----------------------生命周期-----------------------*/
    #region 声明周期
    public void Update()
    {
        // A request with a null target stays pending, because neither branch below runs and the
        // mode is not reset.
        if (_curActionType == ActionType.NONE)
            return;
        if(_curActionType == ActionType.JUMP && _moveTarget != null)
        {
            // Touch-driven motion is stopped first so it does not fight the new position.
            _CityTouchMove.Instance.StopMove();
            _curActionType = ActionType.NONE;

            var dir = GetDir();

            // For example, camera y 50, target y 0 and dir.y -0.5 give range -100, and pos =
            // target - 100·dir has y 50. The camera keeps its height and moves onto the view line
            // through the target.
            float range = (mainCamera.transform.position.y - _moveTarget.transform.position.y) / dir.y;
            var pos = _moveTarget.transform.position + dir * range;

            pos =  _CityTouchMove.Instance.GetMoveFinalPos(pos);
            mainCamera.transform.position = pos;

            if (_endCallback != null)
                _endCallback ();
        }
        if(_curActionType == ActionType.MOVE && _moveTarget != null)
        {
            _CityTouchMove.Instance.StopMove();
            _curActionType = ActionType.NONE;

            var dir = GetDir();

            float range = (mainCamera.transform.position.y - _moveTarget.transform.position.y) / dir.y;
            var pos = _moveTarget.transform.position + dir * range;

            // A distance of 14 gives 0.4 s; a distance of 70 gives 2 s, which is capped to 0.8 s.
            // The length is measured before GetMoveFinalPos adjusts the point.
            _duration = Vector3.Distance(pos,mainCamera.transform.position) /  _speed ;
            _duration = Math.Min(0.8f,_duration);

            pos =  _CityTouchMove.Instance.GetMoveFinalPos(pos);
            Tweener tween = mainCamera.transform.DOMove(pos,_duration);
            tween.SetEase(Ease.OutCirc);
            // The callback is copied into a local so that a later request replacing _endCallback
            // does not change which callback this tween runs.
            Action callback = _endCallback;
            // In DOTween, OnKill fires when the tween finishes and is auto-killed, and also when
            // it is killed early, so the callback runs in both cases.
            tween.OnKill(
                    ()=>{
                    if (callback != null)
                        callback ();
                    }
                         );
        }
    }
    #endregion
    /*--------------------------------------------------------*/
    /*------------------飞跃不同坐标点---------------------*/
    #region 跳转方法
    public void JumpToTargetBuilding(GameObject moveTarget)
    {
        _moveTarget = moveTarget;
        _curActionType = ActionType.JUMP;
        // Clearing the callback stops one from an earlier request firing for this jump.
        _endCallback = null;
    }

    public void JumpToTargetBuilding(GameObject moveTarget, System.Action endCallback)
    {
        _moveTarget = moveTarget;
        _curActionType = ActionType.JUMP;
        _endCallback = endCallback;
    }

    public void JumpToTargetBuildingPos(int building_pos)
    {
         // The building is looked up by its position number; a null result leaves the request
         // pending.
         var target = _BuildingManager.Instance.FindBuildingGameObject(building_pos);
         JumpToTargetBuilding(target);
    }

    public void JumpToTargetBuildingPos(int building_pos, System.Action endCallback)
    {
        var target = _BuildingManager.Instance.FindBuildingGameObject(building_pos);
        JumpToTargetBuilding(target, endCallback);
    }
    #endregion
    /*-----------------------------------------------------------------------*/

    /*------------------飞行至不同坐标点-------------------------------*/
    #region 飞行方法
    public void MoveToTargetBuilding(GameObject moveTarget)
    {
        _moveTarget = moveTarget;
        _curActionType = ActionType.MOVE;
        _endCallback = null;
    }

    public void MoveToTargetBuilding(GameObject moveTarget, System.Action endCallback)
    {
        _moveTarget = moveTarget;
        _curActionType = ActionType.MOVE;
        _endCallback = endCallback;
        _duration = 0.8f;
    }

    public void MoveToTargetBuildingPos(int building_pos)
    {
        var target = _BuildingManager.Instance.FindBuildingGameObject(building_pos);
        MoveToTargetBuilding(target);
    }

    public void MoveToTargetBuildingPos(int building_pos, System.Action endCallback)
    {
        var target = _BuildingManager.Instance.FindBuildingGameObject(building_pos);
        MoveToTargetBuilding(target, endCallback);
    }
    #endregion
    /*-----------------------------------------------------------------------*/
    /*---------------------生命周期方法---------------------*/ 
    public void OnDestroy()
    {
        // Clearing Instance lets CreateInstance build a new helper later.
        Instance = null;
    }
    public static void CreateInstance(Camera camera)
    {
        // Later calls are ignored while an instance exists, so a new camera must be passed through
        // OnSceneSwitch.
        if (Instance == null)
        {
            Instance = new _CityMoveHelper(camera);
        }
    }
}
