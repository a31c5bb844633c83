// Stand-in of the engine: UnityEngine.UI.Image and RawImage keep what they show (sprite, texture, fill) as plain values.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
    }
}
