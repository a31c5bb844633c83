/*
 * Holds a building's lock icon and name label, found as children of three transforms, and controls
 * their visibility through the building's UI object.
 */
using UnityEngine;
using UnityEngine.UI;

public class _BuildingLock
{
    private readonly Image _imgLock;
    private readonly Image _imgNameBack;
    private readonly Text _textName;

    public _BuildingLock(Transform lockTag, Transform bg, Transform name)
    {
        _imgLock = lockTag.Find<Image>("Lock");
        _imgNameBack = bg.Find<Image>("Bg");
        _textName = name.Find<Text>("Name");
    }

    private _BuildingUI _ui;

    public void InitUi(int buildingPos)
    {
        _textName.text = Cfg.Building.GetBuildingName(buildingPos);
        _imgLock.transform.localScale = Vector3.one * 1.1f;
        // Backing width is the name's preferred width plus 20, height 42.
        _imgNameBack.rectTransform.sizeDelta = new Vector2(_textName.preferredWidth + 20, 42);

        // Cached here; until InitUi runs, SetVisible does nothing and SetCanShow has no effect.
        _ui = _BuildingManager.Instance.FindBuildingUi(buildingPos);

        AdaptPosition(Cfg.Building.GetBuildingTypeByPos(buildingPos));
        SetVisible(false);
    }

    public void SetCanShow(bool canShow)
    {
        if (!canShow)
        {
            SetVisible(false);
            return;
        }

        if (_ui != null)
        {
            // Showing is left to the building UI rather than set here.
            _ui.UpdateLockIcon();
        }
    }

    public void SetVisible(bool show)
    {
        if (_ui == null)
        {
            return;
        }
        // A true request is dropped while the building UI's CanShow is false.
        show = show && _ui.CanShow;
        _imgLock.gameObject.SetActive(show);
        _imgNameBack.gameObject.SetActive(show);
        _textName.gameObject.SetActive(show);
    }

    public void AdaptPosition(int buildingType)
    {
    }

    public void Remove()
    {
        GameObject.Destroy(_imgLock.gameObject);
        GameObject.Destroy(_imgNameBack.gameObject);
        GameObject.Destroy(_textName.gameObject);
    }
}
