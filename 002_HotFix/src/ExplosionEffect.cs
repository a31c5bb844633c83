/*
 * Holds one ship explosion effect instance: its name, root Transform, the particle systems it
 * plays, and its explosion size type.
 */
using UnityEngine;

/// <summary>
/// 舰船爆炸特效
/// </summary>
public class ExplosionEffect
{
    public string Name;

    public Transform Transform { get; set; }

    public ParticleSystem[] ParticleSystems { get; set; }

    public ShipExpolsionEffectType EffectType { get; set; }
}
