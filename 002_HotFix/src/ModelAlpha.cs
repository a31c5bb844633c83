using UnityEngine;

/// <summary>
/// Fades a renderer's model: keeps its own materials, switches them to transparent copies and sets their alpha.
/// </summary>
public class ModelAlpha : MonoBehaviour
{
    public enum RenderingMode
    {
        Opaque,
        Cutout,
        Fade,
        Transparent,
    }

    Material[] _saved;

    Renderer Renderer { get { return GetComponent<Renderer>(); } }

    public void SaveMaterial()
    {
        _saved = Renderer.sharedMaterials;
    }

    public void ResetMaterial()
    {
        if (_saved != null)
            Renderer.sharedMaterials = _saved;
    }

    // Puts copies in place, so the shared material assets stay as they were.
    public void SwitchRenderingMode(RenderingMode mode)
    {
        Material[] mats = (Material[])Renderer.sharedMaterials.Clone();
        for (int i = 0; i < mats.Length; i++)
        {
            mats[i] = new Material(mats[i]);
            mats[i].SetFloat("_Mode", (float)mode);
            mats[i].renderQueue = mode == RenderingMode.Opaque ? -1 : 3000;
        }
        Renderer.sharedMaterials = mats;
    }

    public void SetAlpha(float alpha)
    {
        foreach (Material m in Renderer.sharedMaterials)
        {
            Color c = m.color;
            m.color = new Color(c.r, c.g, c.b, alpha);
        }
    }
}
