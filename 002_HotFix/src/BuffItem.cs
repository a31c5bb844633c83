/*
 * Fills one buff tooltip row from a keyword config: the value's sign chooses the up or down icon,
 * name and description, then the row height is fitted to the description.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffItem : ListItem
{
    RectTransform _bg;
    Image _imgIcon;
    Text _textName;
    Text _textDesc;

    public override void OnCreate()
    {
        _bg = transform as RectTransform;
        _imgIcon = transform.Find<Image>("Icon", true);
        _textName = transform.Find<Text>("Name", true);
        _textDesc = transform.Find<Text>("Desc", true);
    }

    /// <summary>
    /// Keywords with only an up form always use it; otherwise zero counts as up and negatives use
    /// the down texts.
    /// </summary>
    public void RefreshBuffTip(cfg_buff_keyword buffData, int value)
    {
        if (buffData.OnlyHaveUp()) {
            RefreshUpDesc(buffData, value);
        } else if (value >= 0) {
            RefreshUpDesc(buffData, value);
        } else {
            RefreshDownDesc(buffData, value);
        }
        // Height follows the wrapped description plus a fixed 70.
        _bg.sizeDelta = new Vector2(_bg.sizeDelta.x, _textDesc.preferredHeight + 70);
    }

    private void RefreshUpDesc(cfg_buff_keyword buffData, int value)
    {
        _imgIcon.sprite = JDResources.Load<Sprite>(buffData.icon_up);
        _textName.text = buffData.name_up;
        if(buffData.is_percentage == 1)
        {
            // Percent values are stored in hundredths, so 1250 shows as 12.5 and 5 as 0.05.
            _textDesc.text = string.Format(buffData.desc_up, (value/100f).ToString("0.###"));
        }else{
            _textDesc.text = string.Format(buffData.desc_up, value);
        }
    }

    private void RefreshDownDesc(cfg_buff_keyword buffData, int value)
    {
        value = Mathf.Abs(value);

        _imgIcon.sprite = JDResources.Load<Sprite>(buffData.icon_down);
        _textName.text = buffData.name_down;
        if(buffData.is_percentage == 1)
        {
            _textDesc.text = string.Format(buffData.desc_down, (value/100f).ToString("0.###"));
        }else{
            _textDesc.text = string.Format(buffData.desc_down, value);
        }
    }
}
