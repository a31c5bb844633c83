/*
 * A selectable row in the compass monster list showing one type's name and icon from the
 * WorldCompass config. Refresh binds a type and applies the selected or idle look. Clicking the
 * icon marks this row selected and broadcasts the stored type on CompassUpdateUi, which the
 * compass dialog listens to.
 */
using UnityEngine;
using UnityEngine.UI;

public class Compass_MonsterItem : ListItem
{
    private Image _icon;
    private GameObject _bg0, _bg1;
    private GameObject _cycle0, _cycle1;
    private Text _nameText;
    /// <summary>
    /// Type id bound by Refresh and broadcast on click; a click before any Refresh sends 0.
    /// </summary>
    private int _mtype;

    public override void OnCreate()
    {
        _icon = UguiExtension.Find<Image>(transform, "Mask/Icon");
        _bg0 = UguiExtension.Find<GameObject>(transform, "Bg0");
        _bg1 = UguiExtension.Find<GameObject>(transform, "Bg1");
        _cycle0 = UguiExtension.Find<GameObject>(transform, "Cycle/Image0");
        _cycle1 = UguiExtension.Find<GameObject>(transform, "Cycle/Image1");
        _nameText = UguiExtension.Find<JDText>(transform, "Text");
        _icon.GetComponent<Button>().onClick.SetListener(() =>
        {
            ResetBtnState(true);
            EventCenter.Instance.CompassUpdateUi.Broadcast(_mtype);
        });
    }

    public void Refresh(int mType, bool select)
    {
        _mtype = mType;
        var config = Cfg.WorldCompass.GetData(mType);
        _nameText.text = config.name;
        _icon.sprite = Cfg.WorldCompass.GetIcon(mType);
        ResetBtnState(select);
    }

    /// <summary>
    /// Exactly one of each Bg and Cycle pair is visible. Selected shows the second of each pair
    /// with golden text; unselected shows the first with white text.
    /// </summary>
    private void ResetBtnState(bool select)
    {
        if (select)
        {
            _bg0.SetActive(false);
            _bg1.SetActive(true);
            _cycle0.SetActive(false);
            _cycle1.SetActive(true);
            _nameText.color = _ColorConfig.CoordTextGolden;
        }
        else
        {
            _bg0.SetActive(true);
            _bg1.SetActive(false);
            _cycle0.SetActive(true);
            _cycle1.SetActive(false);
            _nameText.color = Color.white;
        }

    }
}
