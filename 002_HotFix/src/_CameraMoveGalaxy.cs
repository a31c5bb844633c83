/*
 * Drives a galaxy camera from mouse or touch drags. In move mode it pans along the camera's right
 * and forward axes, clamps x and pins z. In rotate mode it orbits the camera around _target. The
 * owner must call Update every frame. _updateCall is invoked after each pan and after
 * ResetToDefaultPos. _mode starts as Move because that is the enum's first value.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class _CameraMoveGalaxy : IUpdate
{
    private Action _updateCall;

    public GameObject gameObject { get; private set; }

    public _CameraMoveGalaxy(Transform root)
    {
        Init(root);
    }

    private int _pos_max_X = 46;
    private int _pos_min_X = -50;

    private CameraMode _mode;
    private Transform _target;
    private Transform _cameraTransform;
    private bool _touching;
    private float Sen = 5f;
    private Vector3 _lastPosition;
    private float _rotateSpeed = 10f;
    private EventSystem _eventSystem;
    /// <summary>
    /// Its z is the fixed depth that DoMove forces on every pan.
    /// </summary>
    private Vector3 _defaultPos = new Vector3(-3, 0, 18);

    public void Init(Transform root)
    {
        _eventSystem = EventSystem.current;

        _cameraTransform = root.Find<Transform>("Camera01", true);
        gameObject = _cameraTransform.gameObject;
    }


    public void SetDefaultPos()
    {
    }

    public void ResetToDefaultPos()
    {
        _cameraTransform.localPosition = _defaultPos;
        _updateCall?.Invoke();
    }

    public void SetUpdateCall(Action call)
    {
        _updateCall = call;
    }

    public void Update()
    {
        if (!_touching)
        {
            // Only checked while not dragging, so a pointer over UI cannot start a drag.
            if (_eventSystem != null && (_eventSystem.IsPointerOverGameObject()
                || (Input.touchCount > 0 && _eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId))))
            {
                return;
            }
        }

        // A press starts a drag unless it lands on UI, and a release ends it. While held, each
        // frame moves or rotates.
        if (Input.GetMouseButtonDown(0))
        {
            if (GLobal.IsTouchOnUI())
            {
                return;
            }

            _touching = true;
            _lastPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _touching = false;
        }
        else if (_touching)
        {
            if (GLobal.IsTouchOnUI())
            {
                return;
            }

            OnTouchMove();
        }
    }

    private void OnTouchMove()
    {
        if (_mode == CameraMode.Move)
        {
            DoMove();
        }
        else
        {
            DoRotate();
        }
    }

    private void DoRotate()
    {
        var delta = Input.mousePosition - _lastPosition;
        _lastPosition = Input.mousePosition;

        var xValue = delta.x;
        var target = _target;
        // Puts the camera offset into the target's local space, spins the target by delta2 around
        // y, and reads the offset back in world space to get it rotated. The target's angle is
        // then restored. 50 pixels gives 5 degrees.
        var vector3 = target.InverseTransformVector(_cameraTransform.position - target.position);
        var delta2 = xValue * _rotateSpeed / 100;
        var euler = target.eulerAngles;
        euler.y += delta2;
        target.eulerAngles = euler;
        var vector31 = target.TransformDirection(vector3);
        euler.y -= delta2;
        target.eulerAngles = euler;
        _cameraTransform.position = target.position + vector31;
        _cameraTransform.LookAt(target);
    }

    private void DoMove()
    {
        var delta = Input.mousePosition - _lastPosition;

        // Pixel deltas are divided by 5, so 50 pixels pans 10 units.
        var dx = delta.x / Sen;
        var dy = delta.y / Sen;

        _lastPosition = Input.mousePosition;

        var cPos = _cameraTransform.position;
        cPos -= _cameraTransform.right * dx;
        var dir = _cameraTransform.forward * dy;
        // The forward axis is flattened so a vertical drag cannot change height. z is then reset
        // to the default.
        dir.y = 0;
        cPos -= dir;

        // Keeps x within -50 to 46.
        cPos.x = Mathf.Max(_pos_min_X, Mathf.Min(_pos_max_X, cPos.x));

        cPos.z = _defaultPos.z;

        _cameraTransform.position = cPos;

        // Notifies the owner after each pan so it can react to the new camera position.
        _updateCall?.Invoke();
    }

    internal enum CameraMode
    {
        Move,
        Rotate
    }
}
