using System;

/// <summary>
/// Serializable, so name-to-asset pairs can be edited in the Inspector.
/// </summary>
[Serializable]
public class Reference
{
    public string name;
    public UnityEngine.Object value;
}
