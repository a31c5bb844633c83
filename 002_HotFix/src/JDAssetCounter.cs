/*
 * Counts loads per asset name so DoUnload can hand them back to GameResources.UnloadAsset in one
 * batch, after which it empties the counter.
 */
using System.Collections.Generic;

public class JDAssetCounter
{
  private readonly DictionaryList<string, int> _assetCount = new DictionaryList<string, int>();

  public void AddCount(string assetName)
  {
    int count = 0;
    _assetCount.TryGetValue(assetName, out count);

    _assetCount[assetName] = count + 1;
  }

  public void RemoveCount(string assetName)
  {
    int count = 0;
    if (_assetCount.TryGetValue(assetName, out count))
    {
      // A count at 1 drops to 0 and stays stored; only a further call, taking it below zero,
      // removes the entry.
      count--;
      if (count < 0)
      {
        _assetCount.Remove(assetName);
      }
      else
      {
        _assetCount[assetName] = count;
      }
    }
  }

  public void Clear()
  {
    _assetCount.Clear();
  }

  public void DoUnload()
  {
    if (_assetCount.Count > 0)
    {
      List<ListPair<string, int>> list = _assetCount.List;
      int c = list.Count;
      for (int i = 0; i < c; i++)
      {
        ListPair<string, int> pair = list[i];
        GameResources.UnloadAsset(pair.Key, pair.Value);
      }
      _assetCount.Clear();
    }
  }
}
