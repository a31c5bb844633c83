/*
 * Holds a nextView reference; its Start and Update have empty bodies.
 */
using UnityEngine;

public class _StartAnimation : MonoBehaviour
{
    /// <summary>
    /// 过场动画结束后进入下一个场景
    /// </summary>
    public GameObject nextView;
    
    void Start()
    {

    }

    void Update()
    {
    }
}
