/*
 * Turns touch panel down, move and up callbacks into three actions: a world map drag, an inertia
 * fling, or a tap. Init wires the callbacks and builds a horizontal plane at grid height for tap
 * raycasts. Each move event drags the map through WorldMove.Move. On release, more than 20 pixels
 * of total travel starts inertia, capped at 0.3 per axis. A slower release raycasts a click
 * instead. _touchActive limits move and up handling to gestures whose press was accepted.
 */
using UnityEngine;

public class WorldTouchHandler : HelperBase
{
    private const float MAX_SCROLL_SPEED = 0.3f; //世界地图滚动的最大速度(有边界限制的情况下)
    private const float Sen = 0.1f; // 手指滑动速度修正,跟设备分辨率匹配

    private _World myWorld;
    private WorldMove myMove;

    private Vector3 _lastPosition;
    private float _moveVelocity;
    private bool _callClick;
    
    private Vector2 lastMoveDiff;
    private bool _touchActive;
    private Vector2 moveDistance;

    private float dx, dy;
    /// <summary>
    /// 射线反射点
    /// </summary>
    private Plane _hitPlane;

    public void Init(_World world, WorldMove worldMove, _WorldTouchPanel myPanel, Transform GridTsm)
    {
        myWorld = world;
        myMove = worldMove;

        myPanel.Init(OnTouchDown, OnTouchMove, OnTouchUp);
        // An upward-facing plane through the grid position, hit by CheckRayHit.
        _hitPlane = new Plane(Vector3.up, GridTsm.position);
    }

    private bool IfTouchUI()
    {
        return GLobal.IsTouchOnUI2_avoidWorldUI();
    }

    private void OnTouchDown()
    {
        if (IfTouchUI() || WorldTrigger.Inst.CheckSceneInAnimation())
        {
            _touchActive = false;
            return;
        }

        _touchActive = true;
        moveDistance = Vector2.zero;

        _lastPosition = Input.mousePosition;
        // Notes whether a glide was running at press time. If one was, _moveVelocity keeps its old
        // value and is not updated during this drag. Freeze then stops the glide.
        _callClick = myMove.CheckInertia();
        if (!_callClick)
        {
            _moveVelocity = 0;
        }

        myMove.Freeze();

        if (!GLobal.IsTouchOnUI())
        {
            myWorld.RemoveClickArea();
        }
    }

    private void OnTouchMove()
    {
        if (!CheckEnableTouch())
        {
            _touchActive = false;
            return;
        }

        var deltaPosition = Input.mousePosition - _lastPosition;
        if (myWorld != null && myMove != null)
        {
            // Scales the pixel delta by 0.1 before converting it to map axes, so 50 pixels becomes
            // 5.
            var diff1 = new Vector2(deltaPosition.x * Sen, deltaPosition.y * Sen);
            // 屏幕二维移动转世界xy
            lastMoveDiff = WorldPosition.mathToMap_delta(diff1);

            // Negated so the map follows the finger.
            myMove.Move(-lastMoveDiff.x, -lastMoveDiff.y);
            moveDistance.x += Mathf.Abs(deltaPosition.x);
            moveDistance.y += Mathf.Abs(deltaPosition.y);
            if (!_callClick)
            {
                _moveVelocity = Mathf.Max(Mathf.Abs(deltaPosition.x), Mathf.Abs(deltaPosition.y));
            }
        }

        _lastPosition = Input.mousePosition;
    }

    private bool CheckEnableTouch()
    {
        return !WorldTrigger.Inst.CheckSceneInAnimation() && !IfTouchUI() && _touchActive;
    }

    private void OnTouchUp()
    {
        if (!CheckEnableTouch())
        {
            _touchActive = false;
            return;
        }
        // Sums the absolute pixel deltas per axis over the whole drag. Three moves of 8 pixels in
        // x total 24, which starts a fling.
        if (moveDistance.x > 20 || moveDistance.y > 20)
        {
            dx = Mathf.Abs(lastMoveDiff.x);
            dy = Mathf.Abs(lastMoveDiff.y);
            // Caps the magnitude, then restores the sign. For example, -0.5 becomes 0.3 and then
            // -0.3.
            dx = Mathf.Min(dx, MAX_SCROLL_SPEED);
            dy = Mathf.Min(dy, MAX_SCROLL_SPEED);

            if (lastMoveDiff.x < 0)
                dx = -dx;
            if (lastMoveDiff.y < 0)
                dy = -dy;

            myMove.SetInertiaState(true, dx, dy);
        }
        else if (_moveVelocity < 10)
        {
            CheckRayHit();
        }

        _touchActive = false;
    }

    public void SetTouchDisable()
    {
        _touchActive = false;
    }

    /// <summary>
    /// 检测射线点击
    /// </summary>
    private void CheckRayHit()
    {
        if (!GLobal.IsTouchOnUI())
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (_hitPlane.Raycast(ray, out var hitDist))
            {
                var rayPoint = ray.GetPoint(hitDist);

                // Shifts scene z by 100 before converting the scene hit point to a world position.
                var scenePos = new Vector2(rayPoint.x, rayPoint.z + 100.0f);
                myWorld.ClickArea(WorldPosition.ScenePosToWorldPos(scenePos));
            }
        }
    }
}
