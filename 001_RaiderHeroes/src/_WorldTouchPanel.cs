/*
 * Turns polled mouse and single-touch input into down, move and up callbacks once Init has
 * supplied them; _touching tracks which phase the gesture is in.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _WorldTouchPanel : MonoBehaviour
{
    private bool _touching;
    private Action _callTouchDown;
    private Action _callTouchMove;
    private Action _callTouchUp;
    private bool _isInit;

    public void Init(Action down, Action move, Action up)
    {
        _callTouchDown = down;
        _callTouchMove = move;
        _callTouchUp = up;
        _isInit = true;
    }

    private void OnTouchDown()
    {
        _touching = true; 
        _callTouchDown?.Invoke();
    }

    private void OnTouchMove()
    {
        _callTouchMove?.Invoke();
    }

    private void OnTouchUp()
    {
        _touching = false;
        _callTouchUp?.Invoke();
    }

    private void Update()
    {
        if (_isInit) {
            if (!_touching) {
                // A gesture starts on a fresh left-click or when exactly one finger is on screen;
                // two or more fingers do not start one.
                if (Input.GetMouseButtonDown(0) || Input.touchCount == 1) {
                    OnTouchDown();
                }
            }
            else {
                // A finger that is lifted or cancelled falls through to OnTouchUp.
                if (Input.GetMouseButton(0) || (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary))) {
                    // Move fires every frame the press continues, including while the finger is
                    // held still.
                    OnTouchMove();
                }
                else {
                    OnTouchUp();
                }
            }
        }
    }
}
