/*
 * Shows the board and writes areaName into its first Text child, even an inactive one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 星区名牌：进入一个星区时显示它的名字
/// </summary>
public class _AreaBoard : MonoBehaviour
{
    public void ShowArea(string areaName)
    {
        gameObject.SetActive(true);
        GetComponentInChildren<Text>(true).text = areaName;
    }
}
