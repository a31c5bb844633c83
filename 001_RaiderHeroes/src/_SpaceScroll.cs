/*
 * Scrolls star backgrounds by adding drag deltas to the speeds shared in PlanetData._timer, then
 * offsetting material textures by those speeds. Awake turns the object off when it has no
 * Renderer.
 */
using UnityEngine;


public class _SpaceScroll : MonoBehaviour
{
    private Renderer Bg;

    [SerializeField]
    private Renderer[] Bgs;
    //前景星尘 和背景星尘移动速度比值
    [SerializeField]
    private float _bgMoveScale;
    // 管理星星缺口贴图运动的速度
    [SerializeField]
    private float _speedValueBgTexture;
    // 管理遮罩运动的速度(此项必须大于 param.bgMoveScale, 否则会产生细微闪烁的缝隙)
    [SerializeField]
    private float _speedValueStarsMask;
    // 管理引入的有随机性的星星游动速度
    [SerializeField]
    private float _speedValueTheStars;

    void Awake()
    {
        Bg = GetComponent<Renderer>();
        if (Bg == null)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void SetBG(bool x)
    {
        if (Bg != null)
        {
            Bg.enabled = x;
        }
    }

    public void ScrollSpace(float dx, float dy)
    {
        // The shared speeds change even without a renderer, because the renderer check comes
        // afterwards.
        PlanetData._timer.SpeedX += dx * _speedValueBgTexture / Constant.TransformToMap;
        PlanetData._timer.SpeedY += dy * _speedValueBgTexture / Constant.TransformToMap;

        if (Bg == null)
            return;

        // The speeds are running totals, so each call shifts the textures by everything added so
        // far, not only by this call's dx and dy.
        float x = PlanetData._timer.SpeedX;
        float y = PlanetData._timer.SpeedY;
        // Either speed above 10 zeroes only the X step, while Y keeps moving.
        if (PlanetData._timer.SpeedX > 10 || PlanetData._timer.SpeedY > 10)
        {
            x = 0;
        }

        Bg.material.mainTextureOffset = new Vector2(Bg.material.mainTextureOffset.x + x * _speedValueBgTexture, Bg.material.mainTextureOffset.y + y * _speedValueStarsMask);

        for (int i = 0; i < Bgs.Length; i++)
        {
            Bgs[i].material.mainTextureOffset = new Vector2(Bgs[i].material.mainTextureOffset.x + x * _speedValueTheStars, Bgs[i].material.mainTextureOffset.y + y * _speedValueTheStars);
        }
    }
}
