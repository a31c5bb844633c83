/*
 * A list row that shows one description and value pair and sets its own height to fit the wrapped
 * description text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptReformDescItem : ListItem
{
    private Text _desc;
    private Text _value;

    private RectTransform _rect;

    public override void OnCreate()
    {
        _rect = transform.GetComponent<RectTransform>();
        _desc = transform.Find<Text>("Text_desc");
        _value = transform.Find<Text>("Text_value");
    }

    /// <summary>刷新</summary>
    /// <returns>返回自己的高度</returns>
    public float Refresh(string desc, string value, bool deepBg)
    {
        _desc.text = desc;
        _value.text = value;

        // Adds five units of padding, so a preferred height of 40 gives a row height and return
        // value of 45.
        float height = _desc.preferredHeight + 5;
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, height);

        return height;
    }
}
