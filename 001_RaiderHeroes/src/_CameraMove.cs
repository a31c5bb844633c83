/*
 * Drives a camera from one-finger touches and spins this object around the world Y axis. Each
 * LateUpdate first sets this object's Y angle from elapsed time. It then checks whether exactly
 * one finger is down and not over UI. The first such frame raises TouchDown, later frames move or
 * orbit _cameraTransform according to _mode, and any other touch state ends the gesture and raises
 * TouchUp once. _parent is the pivot for orbiting and the point the camera keeps facing, and
 * StopRotate switches to plain panning.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 用于相机快速旋转
/// </summary>
public class _CameraMove : MonoBehaviour
{
    /// <summary>
    /// 相机移动模式
    /// </summary>
    internal enum CameraMode
    {
        /// <summary>
        /// 相机移动
        /// </summary>
        Move,
        /// <summary>
        /// 相机旋转
        /// </summary>
        Rotate
    }

    /// <summary>
    /// 相机移动灵敏度，越小越灵敏
    /// </summary>
    [Tooltip("相机移动灵敏度，越小越灵敏")]
    public float Sen = 2;

    /// <summary>
    /// 相机移动模式
    /// </summary>
    [SerializeField]
    private CameraMode _mode;

    /// <summary>
    /// 相机旋转速度, 每次旋转角度
    /// </summary>
    [SerializeField]
    private float _rotateSpeed;

    /// <summary>
    /// 相机位置变换
    /// </summary>
    [SerializeField]
    private Transform _cameraTransform;

    /// <summary>
    /// 相机自动旋转速度
    /// </summary>
    [SerializeField]
    private float _autoRotateSpeed;

    /// <summary>
    /// 光点的父节点
    /// </summary>
    [SerializeField]
    private Transform _parent;

    /// <summary>
    /// 触屏情况监测, true为已按下触屏幕
    /// </summary>
    private bool _touching;

    /// <summary>
    /// 事件系统
    /// </summary>
    private EventSystem _eventSystem;

    public event Action TouchDown;

    public event Action TouchUp;

    public event Action TouchMove;

    void Start()
    {
        _eventSystem = EventSystem.current;
    }

    /// <summary>
    /// The Y angle is set from total time, not added per frame. With _autoRotateSpeed 3 it is 30
    /// degrees at ten seconds, whatever the frame rate.
    /// </summary>
    void LateUpdate()
    {
        // rotate the static starts.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Time.time * _autoRotateSpeed, transform.eulerAngles.z);

        // Needs the EventSystem cached in Start to be non-null. A finger that lands on UI counts
        // as no touch, so it ends any gesture in progress instead of moving the camera.
        if (Input.touchCount == 1 && !_eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            if (!_touching)
            {
                _touching = true;
                OnTouchDown();
            }
            else
            {
                OnTouchMove();
            }
        }
        else
        {
            // Runs every frame with no gesture too, because OnTouchUp raises TouchUp only when
            // _touching was set and then clears it.
            OnTouchUp();
        }
    }

    /// <summary>
    /// 移动视角, 这个移动属于相机移动
    /// </summary>
    void OnTouchMove()
    {
        switch (_mode)
        {
            case CameraMode.Move:
                {
                    DoMove();
                }
                break;
            case CameraMode.Rotate:
                {
                    Rotate();
                }
                break;
        }
    }

    /// <summary>
    /// 沿y轴旋转
    /// </summary>
    void Rotate()
    {
        var touchCenterPosDelta = Input.GetTouch(0).deltaPosition;
        // Horizontal finger travel becomes degrees: 10 pixels with Sen 2 turns the camera 20
        // degrees around _parent.
        var angle = touchCenterPosDelta.x * Sen ;
        DoRotate(angle);
    }

    void DoRotate(float angle)
    {
        var lookAt = _cameraTransform.position - _parent.position;
        _cameraTransform.RotateAround(_parent.position, Vector3.up, angle);

        // LookAt after RotateAround keeps the camera aimed at _parent, even if it was not facing
        // it before the turn.
        _cameraTransform.LookAt(_parent);
    }

    void DoMove()
    {
        var touchCenterPosDelta = Input.GetTouch(0).deltaPosition;
        var offsetX = touchCenterPosDelta.x * Sen;
        var offsetY = touchCenterPosDelta.y * Sen;

        var offsetVector = new Vector3(offsetX, offsetY,0);
        // Moves along the camera's own axes with X flipped. A delta of (5, -3) with Sen 2 gives
        // Translate(-10, -6, 0), so dragging right moves the camera left.
        _cameraTransform.Translate(-offsetVector.x, offsetVector.y, -offsetVector.z);
    }


    protected virtual void OnTouchDown()
    {
        _touching = true;
        if (TouchDown != null)
        {
            TouchDown();
        }
    }

    protected virtual void OnTouchUp()
    {
        if (_touching && TouchUp != null)
        {
            TouchUp();
        }

        _touching = false;
    }

    /// <summary>
    /// 恢复相机到默认角度
    /// </summary>
    public void ResetRotate()
    {
        // The default angle is no rotation; see the position on the next line for the reset point.
        _cameraTransform.rotation = Quaternion.identity;
        // Also puts the camera at a fixed world position; the time-based spin of this object keeps
        // running.
        _cameraTransform.position = new Vector3(0, 50, -310);
    }

    public void StopRotate()
    {
        // Once in Move mode, one-finger drags pan the camera instead of orbiting it.
        _mode = CameraMode.Move;
    }
}
