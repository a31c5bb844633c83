// A stand-in of the Spine runtime (Spine.Unity), written from the project's callers: a skeleton
// drawn as a UI graphic. The skeleton animation is art and is not played here; the graphic keeps
// its values (material, raycast target) as any other.
namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
    }
}
