namespace RaiderHeroes.App.Scripts
{
    /// <summary>
    /// Bit mask of renderer kinds: 1 ParticleSystemRenderer, 2 MeshRenderer, 4 Canvas, 8
    /// TrailRenderer, 16 SkinnedMeshRenderer.
    /// </summary>
    public enum MeshTypeFliter
    {
        Particle = 1,
        MeshRenderer = 2,
        Normal = 3,
        UI = 4,
        Trail = 8,
        SkinnedMeshRenderer = 16,
        SkinnedMeshRendererAndMeshRenderer = 18,
        RendererAndSkinMeshRenderer = 19,
        Sender = 32,
        ProjectPlanet = 64
    }
}
