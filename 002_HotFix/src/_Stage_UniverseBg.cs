/*
 * Scrolls a two-panel universe backdrop at a fifth of the scroll speed. The panels are a purple
 * and a blue RectTransform, with an earth object inside the blue one. Init computes the start
 * position from the row, the scroll position and the constellation title count, and SetPosition
 * swaps the panels' order and shifts the root by a panel height when either edge is reached. On
 * page 1, with blue as the second panel, the root is clamped at the top instead of wrapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _Stage_UniverseBg
{
    /// <summary>
    /// Replaced by the dialog height in Init. Also used as the lower and upper wrap margin.
    /// </summary>
    int MinDistance = 800;
    [Tooltip("背景列表")] [SerializeField] private List<RectTransform> _bgList;
    [Tooltip("背景根节点")] [SerializeField] private RectTransform _bgRoot;
    [Tooltip("对应实体")] [SerializeField] public Transform transform;
    [Tooltip("背景地球")] [SerializeField] private GameObject _earth;
    private float _y;
    private int _page;
    private int _singleRebelHeight = 184;
    private int _constellationTitleHeight = 246;

    private RectTransform _universePurple;
    private RectTransform _universeBlue;

    public void OnCreate(Transform trans)
    {
        transform = trans;
        _bgRoot = transform.GetComponent<RectTransform>();
        _earth = transform.Find("Universe_blue/Start").gameObject;
        _universePurple = transform.Find<RectTransform>("Universe_purple");
        _universeBlue = transform.Find<RectTransform>("Universe_blue");

        _bgList = new List<RectTransform> { _universePurple, _universeBlue };

        SetSibling();
    }

    public void Move(float delta)
    {
        // Upward movement stops once the root passes height - MinDistance. Downward movement is
        // always applied.
        if (transform.localPosition.y < _bgRoot.rect.height - MinDistance || delta < 0)
        {
            transform.Translate(0, delta * 0.2f, 0);
        }

        SetPosition();
    }

    public void Init(int row, float pos, int dialogHeight)
    {
        MinDistance = dialogHeight;
        // Each 286 rows make one page, so row 300 is on page 2 and rows 0 to 285 are on page 1,
        // which shows the earth.
        _page = row / 286 + 1;

        _bgList[0] = _universePurple;
        _bgList[1] = _universeBlue;

        SetSibling();

        // Offsets down from the top by (rows above × 184 + extra constellation titles × 246 + the
        // centring term) scaled by 0.2.
        transform.localPosition = Vector3.up * (_bgRoot.rect.height - dialogHeight
                                  - (((0.5f - pos) * dialogHeight + ((row - 1) * _singleRebelHeight) + ((Cfg.Rebel.GetConstellationLineCount(row) - 1) * _constellationTitleHeight)) * 0.2f));

        SetPosition();

        if (_page == 1)
            ShowEarth();
        else
            ShowEarth(false);
    }

    private void SetPosition()
    {
        _y = transform.localPosition.y;

        // At the bottom margin the panels swap, and the root moves up by the new first panel's
        // height to keep the visible content in place.
        if (_y <= MinDistance)
        {
            var temp = _bgList[1];
            _bgList[1] = _bgList[0];
            _bgList[0] = temp;

            SetSibling();

            transform.localPosition += Vector3.up * _bgList[0].rect.height;
        }
        else if (_y >= _bgRoot.rect.height - MinDistance)
        {
            if (_page == 1 && _bgList[1] == _universeBlue)
            {
                if (_y >= _bgRoot.rect.height - MinDistance)
                    transform.localPosition = Vector3.up * (_bgRoot.rect.height - MinDistance);

                return;
            }

            var temp = _bgList[0];
            _bgList[0] = _bgList[1];
            _bgList[1] = temp;

            SetSibling();

            transform.localPosition -= Vector3.up * _bgList[1].rect.height;
        }
    }

    private void ShowEarth(bool show = true)
    {
        _earth.SetActive(show);
    }

    private void SetSibling()
    {
        _bgList[0].SetSiblingIndex(0);
        _bgList[1].SetSiblingIndex(1);
    }
}
