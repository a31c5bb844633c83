// Stand-in of the engine: UnityEngine.Rendering. The project imports this namespace and calls nothing in it; the one type here
// makes the import resolve.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
