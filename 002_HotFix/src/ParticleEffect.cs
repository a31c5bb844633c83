using UnityEngine;

/// <summary>
/// 武器粒子特效
/// </summary>
public class ParticleEffect
{
    /// <summary>
    /// Describes one weapon particle effect by type, stage and level.
    /// </summary>
    public string Name;

    public Transform Transform { get; set; }

    public WeaponEffectType EffectType { get; set; }

    public WeaponEffectStage EffectStage { get; set; }

    public ParticleSystem ParticleSystem { get; set; }

    public int Level { get; set; }
}
