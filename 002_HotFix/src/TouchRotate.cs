/*
 * Records the pointer x on press. The static OnTouchRotate is shared by every instance.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 拖动旋转：松手时把横向拖动的像素数当作角度交给 OnTouchRotate
/// </summary>
public class TouchRotate : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public static Action<float> OnTouchRotate;
    private float _startX;

    public void OnPointerDown(PointerEventData eventData)
    {
        _startX = eventData.position.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnTouchRotate != null)
        {
            // Example: a press at 500 and a release at 380 give +120, so a leftward drag is
            // positive.
            OnTouchRotate(_startX - eventData.position.x);
        }
    }
}
