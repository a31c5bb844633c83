/*
 * Pools the shield effect GameObjects, which are loaded from a fixed prefab path when the pool
 * needs a new one. Objects taken with GetShieldEffect are returned with PushShieldEffect. Clear
 * destroys the objects the pool holds when a battle ends.
 */
using UnityEngine;

// 护盾管理器。由于护盾实现方式很简单，只包含护盾对象的管理，没有做下面子系统这么细粒度的划分
public class ShieldSupport
{
    // 护盾特效资源
    private const string ShieldAssetPath = "BattlePfb/PFB_battle_radar_ship_shield";
    private readonly ObjectPool<GameObject> pool;
    // 特效播放层
    private Transform _poolLayer;

    public ShieldSupport(Transform poolLayer)
    {
        _poolLayer = poolLayer;
        // The first callback creates an instance from ShieldAssetPath. The third callback puts an
        // object under the pool layer without keeping its world position and deactivates it.
        pool = new ObjectPool<GameObject>(() =>
        {
            GameObject go = JDResources.LoadInstance<GameObject>(ShieldAssetPath);
            return go;
        }, null, (GameObject go) =>
        {
            go.transform.SetParent(_poolLayer, false);
            go.SetActive(false);
        });
    }

    public GameObject GetShieldEffect()
    {
        GameObject go = this.pool.Get();
        return go;
    }

    public void PushShieldEffect(GameObject go)
    {
        this.pool.Push(go);
    }

    /// <summary>
    /// 战斗结束的资源清理
    /// </summary>
    public void Clear()
    {
        // The count is read once, so the loop makes exactly that many Get calls however Get
        // changes the count.
        int leftCount = this.pool.count;
        while (0 < leftCount--)
        {
            // 直接用Destory销毁即可，该池化对象不分_Battle管理
            Object.Destroy(pool.Get());
        }
    }

}
