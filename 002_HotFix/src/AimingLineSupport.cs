/*
 * Pools aiming-line instances loaded from one asset: GetAimingEffect draws one, PushAimingEffect
 * hands it back, and the third pool callback parks objects hidden under the pool layer.
 */
using UnityEngine;
using System;

public class AimingLineSupport{
	private const string AimingAssetPath = "Battle_radar/Line_Renderer_infrared";
    readonly ObjectPool<GameObject> pool;
	Transform _poolLayer;

    public AimingLineSupport(Transform poolLayer){
    	_poolLayer = poolLayer;
        pool = new ObjectPool<GameObject>(()=>{
        	var go = JDResources.LoadInstance<GameObject>(AimingAssetPath);
            return go;
        },null,(info)=>{
        	info.gameObject.transform.SetParent(_poolLayer, false);
            info.gameObject.SetActive(false);
        });
    }

    public GameObject GetAimingEffect()
    {
    	return pool.Get();
    }

    public void PushAimingEffect(GameObject go)
    {
    	pool.Push(go);
    }

    public void Clear(){
        // The count is read once, so Clear destroys exactly the objects pooled when it starts.
        int count = pool.count;
    	for (int i = 0; i < count; i++)
    	{
    		UnityEngine.Object.Destroy(pool.Get().gameObject);
    	}
    }
}
