/*
 * Records the pointer x on press and compares it with the x on release, so only the net horizontal
 * distance counts.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 横向拖动面板：松手时向左拖过 50 像素回调 callbackLeft，向右回调 callbackRight
/// </summary>
public class TouchDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Action callbackLeft;
    public Action callbackRight;
    private float _startX;

    public void OnPointerDown(PointerEventData eventData)
    {
        _startX = eventData.position.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        float delta = eventData.position.x - _startX;
        // A drag of exactly 50 either way, or a callback left null, does nothing.
        Action callback = delta < -50 ? callbackLeft : delta > 50 ? callbackRight : null;
        if (callback != null)
        {
            callback();
        }
    }
}
