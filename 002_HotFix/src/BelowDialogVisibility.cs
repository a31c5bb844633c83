/*
 * Shows or hides its GameObject so that it is visible only while the current scene name is in its
 * whitelist and no full-screen dialog is open. Create adds the behaviour and calls Init, which
 * sets the whitelist and runs the check at once. Awake subscribes to dialog show, dialog close and
 * scene-switch events, and each of them reruns the same check. OnDestroy removes those same
 * delegate instances.
 */
using UnityEngine;

public class BelowDialogVisibility : ObjectOnOff
{
    private string[] _sceneNameWhiteList;
    /// <summary>
    /// Static and shared: every instance that falls back to the default ends up holding this same
    /// array reference.
    /// </summary>
    private static string[] _defaultList = new[] { "City", "World", "Asteroid", "Moon", "DeadStar" };

    private void Init(params string[] scenes)
    {
        // A null or empty array (no scenes passed) falls back to the default scenes.
        if (scenes == null || scenes.Length == 0)
        {
            _sceneNameWhiteList = _defaultList;
        }
        else
        {
            _sceneNameWhiteList = scenes;
        }

        // Applies visibility right away, so the object matches the current scene without waiting
        // for an event.
        SceneOrDialogChange();
    }

    public static BelowDialogVisibility Create(GameObject go, params string[] scenes)
    {
        var node = go.AddBehaviour<BelowDialogVisibility>();
        node.Init(scenes);
        return node;
    }

    public override void Awake()
    {
        InitEvent();
    }

    // Kept so that OnDestroy removes the same listeners.
    private System.Action<Dialog> _onDialogShowOrClose;
    private System.Action<string, string> _onSceneSwitch;

    void InitEvent()
    {
        //Listening dialog show/close
        _onDialogShowOrClose = dialog => { if (dialog.IfHideBelow()) { SceneOrDialogChange(); } };
        _onSceneSwitch = (from, to) => { SceneOrDialogChange(); };
        EventCenter.Instance.DialogShow.AddListener(_onDialogShowOrClose);
        EventCenter.Instance.DialogClose.AddListener(_onDialogShowOrClose);
        EventCenter.Instance.SceneSwitch.AddListener(_onSceneSwitch);
    }

    public override void OnDestroy()
    {
        EventCenter.Instance.DialogShow.RemoveListener(_onDialogShowOrClose);
        EventCenter.Instance.DialogClose.RemoveListener(_onDialogShowOrClose);
        EventCenter.Instance.SceneSwitch.RemoveListener(_onSceneSwitch);
        base.OnDestroy();
    }

    void SceneOrDialogChange()
    {
        string _name = _GameSceneManager.Instance.CurrentScene.Name;
        bool isInWhiteList = false;
        // Uses exact, case-sensitive string equality. With the default list, scene "Moon" shows
        // the object, while "moon" or "Battle" hides it.
        for (int i = 0; i < _sceneNameWhiteList.Length; i++)
        {
            if (_sceneNameWhiteList[i] == _name)
            {
                isInWhiteList = true;
                break;
            }
        }
        if (!DialogManager.HasFullScreenDialogShow() && isInWhiteList)
        {
            SetActive(true, 2);
        }
        else
        {
            SetActive(false, 2);
        }
    }
}
