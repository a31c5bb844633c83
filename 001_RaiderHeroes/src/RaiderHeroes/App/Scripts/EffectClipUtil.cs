/*
 * Writes a RectMask2D's rectangle into a material's _ClipRect vector, relative to this object's
 * position and size, so a custom shader can clip the way masked UI does. The mask comes from the
 * inspector or from the nearest RectMask2D on this object or its parents, and is looked up again
 * when the parent changes. On enable and on each SetClipDirty, it writes the vector into this
 * object's Image material, or into the Image material of a HyperText child.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;
    using UnityEngine.UI;

    public class EffectClipUtil : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rectMask;

        private void Start()
        {
            this.InitRectMask();
        }

        private void InitRectMask()
        {
            // Searches only when no mask was assigned.
            if (this._rectMask == null)
            {
                this._rectMask = this.SeekMask2D().rectTransform;
            }
        }

        private RectMask2D SeekMask2D()
        {
            Transform transform = base.transform;
            // Walks up the parents until one has a RectMask2D; one must exist on this object or an
            // ancestor for the loop to end with a result.
            while (transform.GetComponent<RectMask2D>() == null)
            {
                transform = transform.parent;
            }
            return transform.GetComponent<RectMask2D>();
        }

        public void SetRectMask(RectTransform rectMask)
        {
            this._rectMask = rectMask;
        }

        private void OnEnable()
        {
            this.InitRectMask();
            this.SetClipDirty();
        }

        private void OnTransformParentChanged()
        {
            // Reparenting can move the object under another mask, so the old reference is dropped
            // and the search always runs.
            this._rectMask = null;
            this._rectMask = this.SeekMask2D().rectTransform;
        }

        public void SetClipDirty()
        {
            this.UpdateClip();
        }

        private void UpdateClip()
        {
            // An Image whose material has _ClipRect takes the rectangle directly; otherwise the
            // ImageShine and HyperText cases are tried, and both may apply.
            if ((base.GetComponent<Image>() != null) && base.GetComponent<Image>().material.HasProperty("_ClipRect"))
            {
                this.UpdateClipRect(base.GetComponent<Image>().material, this._rectMask);
            }
            else
            {
                if (base.GetComponent<ImageShine>() != null)
                {
                    this.UpdateClipRect(base.GetComponent<Image>().material, this._rectMask);
                }
                if (base.GetComponentInChildren<HyperText>(true) != null)
                {
                    // Inactive children are searched too; the HyperText's Image material gets the
                    // rectangle computed against this object, not against the child.
                    this.UpdateClipRect(base.GetComponentInChildren<HyperText>(true).GetComponent<Image>().material, this._rectMask);
                }
            }
        }

        private void UpdateClipRect(Material mat, RectTransform rect)
        {
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            Vector3 position = base.transform.position;
            // Offsets run from the mask's bottom-left corner to this object's position;
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right.
            float x = position.x - corners[0].x;
            Vector3 vector2 = base.transform.position;
            float y = vector2.y - corners[0].y;
            RectTransform transform = base.transform as RectTransform;
            float width = transform.rect.width;
            RectTransform transform2 = base.transform as RectTransform;
            float height = transform2.rect.height;
            // Every part is divided by this object's size. For example, an object at (100,50)
            // sized 50×20, under a mask from (0,0) to (200,100), gives (2, 2.5, 4, 5).
            mat.SetVector("_ClipRect", new Vector4(x / width, y / height, (corners[2].x - corners[0].x) / width, (corners[2].y - corners[0].y) / height));
        }
    }
}
