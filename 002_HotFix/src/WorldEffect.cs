/*
 * Wraps one instantiated effect GameObject for WorldObjPool: Get takes an instance by name from
 * the pool and StoreToPool hands it back.
 */
using UnityEngine;

public class WorldEffect {

    public static WorldEffect Get(string effectName) {
        return WorldObjPool.Inst.Get_PlanetEffect(effectName);
    }

    public GameObject gameObject { get; private set; }
    public string Name { get; private set; }
    public Transform transform { get; private set; }

    public WorldEffect( GameObject prefab, string effectName) {
        // Each wrapper owns its own copy of the prefab, named after the effect.
        gameObject = GameObject.Instantiate(prefab);
        gameObject.name = effectName;
        Name = effectName;
        transform = gameObject.transform;
    }

    public void OnGetFromPool() {
        gameObject.SetActive(true);
    }

    public void OnStoreToPool() {
    }

    public void StoreToPool() {
        WorldObjPool.Inst.Store_EffectObj(this);
    }
}
