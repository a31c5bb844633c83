using System;

/// <summary>
/// Unpacks the StreamingAssets package; OnHotFix runs when a hot fix replaces the unpacked assets.
/// </summary>
public class AssetManager
{
    public static AssetManager Instance { get; } = new AssetManager();

    public event Action OnHotFix;
}
