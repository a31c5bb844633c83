/*
 * Resource tip icon for the main screen: the icon's GameObject is visible only while both
 * _isActive and _canShow are true. Show sets the first, SetCanShow sets the second, and Hide with
 * stillAlive keeps the first so that Resume can bring the icon back. The constructor routes the
 * button click to whatever callback is set later and starts the icon hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public enum ResTipIconType
{
    Ore = 1,
    Gas = 2,
    Promote = 3,        //财政加成
    Half = 4,           //半个 (as HotFix.UI.Res.ResTipIconType)
    Full = 5,           //满
}

/// <summary>
/// 主界面省略号资源icon类
/// </summary>
public class _resTipIcon
{
    public Transform transform { get; private set; }
    private ObjectGroup _group;
    private Image _image;
    private Button _btn;
    private System.Action _callback;
    
    private bool _isActive = false;     //表示是否处于一个活跃状态，表示应该被显示
    private bool _canShow = false;      //表示是否能被显示，受其他状态影响

    public _resTipIcon(Transform trans, int buildingPos, bool canShow)
    {

        transform = trans;
        _canShow = canShow;
        _group = trans.GetComponent<ObjectGroup>();
        _image = UguiExtension.FindImage(trans, "Image");
        _btn = _image.transform.GetComponent<Button>();
        _btn.onClick.AddListener(() => { if (_callback != null) _callback(); });
        // Integer division keeps the hundreds: buildingPos 205 gives 2, which places the image at
        // (0.25, 3.2, 0), while results other than 1 to 3 leave the prefab's own position.
        var pos = buildingPos / 100;
        AdaptPosition(pos);
        transform.gameObject.SetActive(false);
    }
    public void SetCallback(System.Action callback)
    {
        _callback = callback;
    }
    public void SetIcon(ResTipIconType type)
    {
        // Sprites are looked up by enum member name, so Gas needs a sprite named "Gas" in the
        // ObjectGroup.
        _image.sprite = _group.Sprite(type.ToString());
    }

    public void Show(ResTipIconType iconid)
    {
        _isActive = true;
        SetIcon(iconid);
        // _isActive is set even when _canShow is false, so a later SetCanShow(true) shows the
        // icon.
        transform.gameObject.SetActive(_canShow);
    }

    /// <summary>
    /// 资源Icon的计数管理器调用，外部调用了Show就不能调用这个
    /// </summary>
    public void Hide(bool stillAlive = false)
    {
        if (!_isActive)
        {
            return;
        }
        // With stillAlive true the icon is hidden but keeps its active state for Resume; with
        // false the active state ends.
        _isActive = stillAlive;
        transform.gameObject.SetActive(false);
    }

    public void Resume()
    {
        if (_isActive && _canShow)
            transform.gameObject.SetActive(true);
    }

    private void AdaptPosition(int resType)
    {
        switch (resType)
        {
            case 1:
                _image.transform.localPosition = new Vector3(-0.3f, 2.2f, 0.0f);
                break;
            case 2:
                _image.transform.localPosition = new Vector3(0.25f, 3.2f, 0.0f);
                break;
            case 3:
                _image.transform.localPosition = new Vector3(0.0f, 3.0f, 0.0f);
                break;
        }
    }

    public void SetCanShow(bool canShow)
    {
        _canShow = canShow;
        if (canShow)
            Resume();
        else
            Hide(true);
    }
}
