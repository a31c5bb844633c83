/*
 * Instantiates a captain's Spine stand prefab under a parent, replacing whatever children the
 * parent had, and can put a material on its main SkeletonGraphic. Prefabs are loaded through
 * GameResources, which counts every load. When the cache type is RefCount the same paths are also
 * counted in a private JDAssetCounter, so DoUnload can release them later, while Clear drops those
 * counts without unloading.
 */
using UnityEngine;

public class CaptainSpineRes
{
  private readonly CaptainSpineCacheType _cacheType;

  private readonly JDAssetCounter _counter = new JDAssetCounter();

  public CaptainSpineRes(CaptainSpineCacheType assetCacheType)
  {
    _cacheType = assetCacheType;
  }

  public GameObject SetCaptainStand(int cid, Transform parent, Material mat = null)
  {
    if (parent == null)
    {
      throw new System.Exception("parent should not null");
    }

    // All children are destroyed, not only earlier captain stands.
    RemoveExistsSpine(parent.transform);

    return AddSpineCaptain(cid, parent, mat);
  }

  private void RemoveExistsSpine(Transform transform)
  {
    if (transform.childCount > 0)
    {
      transform.DestroyChildren();
    }
  }

  private GameObject AddSpineCaptain(int cid, Transform parent, Material mat)
  {
    GameObject go = GameObject.Instantiate(GetCaptainStandSpine(cid), parent);
    go.transform.localPosition = new Vector3(0, -296, 0);
    if (mat != null)
    {
      Spine.Unity.SkeletonGraphic[] images = go.GetComponentsInChildren<Spine.Unity.SkeletonGraphic>();

      int i = 0;
      for (; i < images.Length; i++)
      {
        var image = images[i];
        if (image.gameObject.name.EndsWith("(MainBody)"))
        {
          image.material = mat;
          break;
        }
      }

      // Reached only when the loop ran to the end without a break, meaning no graphic's name ends
      // with the (MainBody) suffix; the first graphic then takes the material, and with no
      // graphics at all nothing changes.
      if (i == images.Length && images.Length > 0)
      {
        images[0].material = mat;
      }
    }
    return go;
  }

  private GameObject GetCaptainStandSpine(int cid)
  {
    var newAssetPath = GetCaptainSpineAssetPath(cid);
    if (_cacheType == CaptainSpineCacheType.RefCount)
    {
      _counter.AddCount(newAssetPath);
    }

    return GameResources.Load<GameObject>(newAssetPath);
  }

  public string GetCaptainSpineAssetPath(int captainId)
  {
    return Cfg.Captain.GetCaptainSpineAssetPath(captainId);
  }

  public void DoUnload()
  {
    _counter.DoUnload();
  }

  public void Clear()
  {
    _counter.Clear();
  }
}
