using UnityEngine;

/// <summary>
/// 需要监听更新的component接口
/// </summary>
public interface IUpdate
{
    /// <summary>
    /// Implementers expose a UnityEngine GameObject, which MonoBehaviour already provides.
    /// </summary>
    GameObject gameObject{ get; }
    void Update();
}
