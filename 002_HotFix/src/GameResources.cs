/*
 * Keeps a per-name load count in front of JDResources: each Load adds one, and UnloadAsset
 * subtracts the given amount, removing the entry and unloading the asset once the count reaches
 * zero or less. For example, two loads followed by UnloadAsset(name, 2) unload the asset; names
 * never loaded are ignored, and Destroy forgets all counts without unloading anything.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameResources
{
  static Dictionary<string, int> assetRefCount = new Dictionary<string, int>();

  public static T Load<T>(string assetName) where T : UnityEngine.Object
  {
    int count;
    if (assetRefCount.TryGetValue(assetName, out count))
    {
      assetRefCount[assetName] = count + 1;
    }
    else
    {
      assetRefCount.Add(assetName, 1);
    }

    return JDResources.Load<T>(assetName);
  }

  public static void UnloadAsset(string assetName, int count)
  {
    int refCount;
    if (assetRefCount.TryGetValue(assetName, out refCount))
    {
      refCount -= count;
      if (refCount <= 0)
      {
        assetRefCount.Remove(assetName);
        JDResources.UnloadAsset(assetName, false);
      }
      else
      {
        assetRefCount[assetName] = refCount;
      }
    }
  }

  public static void Destroy()
  {
    assetRefCount.Clear();
  }
}
