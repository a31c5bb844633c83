/*
 * Each LateUpdate sets the RectTransform's height to the preferredHeight of the Text on the same
 * object, keeping the width; without a Text component it throws.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 启用时让节点高度跟随其文本的 preferredHeight
/// </summary>
public class ContentHeightFitter : MonoBehaviour
{
    void LateUpdate()
    {
        var rect = (RectTransform)transform;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, GetComponent<Text>().preferredHeight);
    }
}
