/*
 * Base class for an entry button. Init parents the UI under the root and caches the named widgets.
 * It optionally registers the time and title texts with a _LabelChange, and subscribes Update to
 * TimeManager's TimePassSecond event. It then hides the button and calls the InitFunction hook.
 * Subclasses override SetActive, InitFunction and Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class _EntryButton {
    Transform _root;
    public GameObject gameObject {
        get {
            if (_root == null) {
                return null;
            }
            return _root.gameObject;
        }
    }

    public ObjectGroup UI;
    public Image _icon;
    public Button _btnLock;
    public Text _time;
    public Text _title;
    public Button _btn;
    _LabelChange _dbLabel;

    public  bool _isActive;


    public void Init (ObjectGroup ui, Transform root, _LabelChange dbLabel) {
        _root = root;
        UI = ui;
        UI.transform.SetParent(_root, false);
        // _btn and _icon both come from the same "_icon" child.
        _btn = UI.Get<Button>("_icon");
        _time = UI.Get<Text>("_time");
        _title = UI.Get<Text>("_title");
        _btnLock = UI.Get<Button>("_lock");
        _icon = UI.Get<Image>("_icon");

        if (dbLabel != null) {
            _dbLabel = dbLabel;
            dbLabel.Add(_time, _title);
        }

        TimeManager.Instance.TimePassSecond += Update;
        SetActive(false);
        InitFunction();
    }

    public virtual void SetActive (bool isActive) {
        _isActive = isActive;
        if (UI != null) {
            UI.gameObject.SetActive(isActive);
        }

    }

    public virtual void InitFunction () {

    }

    public virtual void Update (long servetTime) {

    }

    public void RemoveLabelChange () {
        if (_dbLabel != null) {
            _dbLabel.Remove(_time, _title);
        }
    }

    /// <summary>
    /// Only the RGB is taken from the given color; the text keeps its own alpha. Example: alpha 0.5
    /// with red gives (1, 0, 0, 0.5).
    /// </summary>
    public void SetTextColor (Text text, Color color) {
        text.color = new Color(color.r, color.g, color.b, text.color.a);
    }
}
