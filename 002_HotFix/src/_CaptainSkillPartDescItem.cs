/*
 * Shows a skill tip's title and description and resizes its root to fit. RefreshLayout adds the
 * description's growth in preferred height to the root's original height, so it belongs after Show
 * has set the text.
 */
using UnityEngine;

public class _captainSkillPartDescItem
{
    public RectTransform transform { get; private set; }
    public GameObject gameObject
    {
        get { return transform.gameObject; }
    }

    private readonly UnityEngine.UI.JDText _textTitle;
    private readonly UnityEngine.UI.JDText _textDesc;

    private float _tipRootOriginHeight;
    private float _tipDescOriginHeight;

    public _captainSkillPartDescItem(Transform trans)
    {
        transform = trans.GetComponent<RectTransform>();
        _textTitle = transform.Find<UnityEngine.UI.JDText>("Text_title");
        _textDesc = transform.Find<UnityEngine.UI.JDText>("Text_desc");

        _tipRootOriginHeight = transform.sizeDelta.y;
        // Both heights are captured once from the prefab and serve as the baseline for every later
        // RefreshLayout.
        _tipDescOriginHeight = _textDesc.preferredHeight;
    }

    public void Show(int tipsId)
    {
        gameObject.SetActive(true);
        var dataCp = Cfg.Captain;
        var tipData = dataCp.GetSkillTipData(tipsId);
        _textTitle.text = tipData.name;
        _textDesc.text = tipData.desc;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void RefreshLayout()
    {
        // Example: root 200 with description 40 at construction, and a new preferred height of
        // 100, gives 260.
        transform.sizeDelta = new Vector2(transform.sizeDelta.x, _tipRootOriginHeight + _textDesc.preferredHeight - _tipDescOriginHeight);
    }
}
