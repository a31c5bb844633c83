/*
 * Scrolls the main city camera sideways with one finger. Each LateUpdate, once ClientData.IsInit
 * is set, it remembers the camera position and runs the touch handling. It then moves every planet
 * label and the label group to follow the camera and passes the old position to the scene manager.
 * A drag only counts after the finger has travelled more than TouchSlop pixels, and while it
 * counts, the punch effect of the planet list items is turned off.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 用于主城面板触屏移动
/// </summary>
public partial class _CityTouchMove : MonoBehaviour
{
    private static _CityTouchMove _instance;

    public static _CityTouchMove Instance
    {
        get { return _instance; }
        private set { _instance = value; }
    }

    [SerializeField]
    [Tooltip("屏幕拖动灵敏度, 值越大越灵敏")]
    private float _sen;

    [SerializeField]
    [Tooltip("惯性减速率, 值越小减速越快")]
    private float _decelerationRate;

    [Tooltip("屏幕拖动边界框")]
    [SerializeField]
    private Rect _boundRect;

    [Tooltip("主相机")]
    [SerializeField]
    private Transform _cameraTransform;

    private float _moveDistance = 0;

    private bool _isTouchDown = false;

    private const float TouchSlop = 8f;

    private readonly bool _enableInertia = true;

    public Action OnTouchDown;
    public Action OnTouchUp;


    public bool HasBeganDrag()
    {
        // True only after a finger has been lifted while the travel was past the slop. The next
        // HandleScroll without a single touch clears the travel, so this holds only until then.
        return (Input.touchCount == 0 && _moveDistance > TouchSlop);
    }

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void ResetPosition()
    {
    }

    void ClearTouchData()
    {
        if (_isTouchDown == true)
        {
            _isTouchDown = false;

            if (OnTouchUp != null)
            {
                OnTouchUp();
            }
        }

        _moveDistance = 0;
    }

    void LateUpdate()
    {
        if (!ClientData.IsInit)
        {
            return;
        }

        Vector3 oldPos = _cameraTransform.position;
        HandleScroll();
        for (int i = 0; i < ClientData.PlanetCount; i++)
        {
            _FleetPlanet textItem = AstrUILayer.Instance.GetTextItemByIndex(i);
            textItem.OnItemMove();
        }
        AstrUILayer.Instance.PlanetTextGroupMove(_cameraTransform);
        _JDSceneManager.Instance.InvokeCityMove(oldPos);
    }

    private void HandleScroll()
    {
        _FleetPlanet.punchModel = true;

        if (Input.touchCount == 1)
        {
            if (_OnTouchDown())
            {
                // Travel adds up frame by frame but drops to 0 on any frame with no movement. A
                // 20-pixel drag that pauses for one frame falls back under the 8-pixel slop.
                _moveDistance = (Input.GetTouch(0).deltaPosition.magnitude > 0) ? _moveDistance + Input.GetTouch(0).deltaPosition.magnitude : 0;

                OnTouchMove();
            }
        }
        else
        {
            ClearTouchData();
        }


        //玩家在拖动状态下，禁掉，信号点的listitem移动效果
        if (_moveDistance > TouchSlop)
        {
            _FleetPlanet.punchModel = false;
        }
    }

    private bool _OnTouchDown()
    {
        if (!_isTouchDown)
        {
            _isTouchDown = true;

            if (OnTouchDown != null)
            {
                OnTouchDown();
            }
        }

        // Until the slop is passed, a frame that moves more vertically than horizontally is
        // refused and adds nothing to the travel, so mostly vertical swipes do not start a scroll.
        if (_moveDistance < TouchSlop)
        {
            var moveVec = Input.GetTouch(0).deltaPosition;
            moveVec.Normalize();
            if (Mathf.Abs(moveVec.y) > Mathf.Abs(moveVec.x))
            {
                return false;
            }
        }

        return true;
    }

    private void OnTouchMove()
    {
        if (_moveDistance >= TouchSlop)
        {
            var targetPos = _cameraTransform.position;

            // Scales finger travel by screen width: 54 pixels on a 1080-wide screen with _sen 1
            // moves the camera 14 units.
            var distance = (Input.GetTouch(0).deltaPosition.x / Screen.width) * 280 * _sen;
            targetPos.x = _cameraTransform.position.x + distance;
            // A step that would leave the X range of _boundRect is dropped whole, not clamped, so
            // the camera can stop short of the edge by up to one step.
            if (targetPos.x >= _boundRect.xMin && targetPos.x <= _boundRect.xMax)
            {
                _cameraTransform.position = targetPos;
            }
        }
    }

    public void StopMove()
    {
        _moveDistance = 0;
    }
}
