using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset bundles whose bundle, not the loaded asset, is cached.
/// </summary>
public class AbUnloadInfo : ScriptableObject
{
    public List<string> List;
}
