/*
 * Builds the guide and highlight effects shown over buttons, dialogs and scene objects. Each class
 * loads a prefab through JDResources, instantiates it under the given parent, sets its local
 * position and scale, and assigns a layer to the whole hierarchy; most also add an EffectOrderUtil
 * component. Classes deriving from EffectManageable are registered with EffectManager by the base
 * constructor, so they can later be found by parent and tag. Where they have ShowEffect or
 * HideEffect, these first run DefaultCheck, which drops the registry entry once the parent is
 * gone. Two of them also hook the parent's Button to fire a one-shot callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 矩形按钮光效基类   --- 采用Image 制作的光圈转动动画
/// </summary>
public class RectBarBtnEffect : EffectManageable, IEffectOnOff, IEffectLayer, IEffectCanvas
{
    /// <summary>
    /// Prefab name handed to JDResources.Load; the loaded asset serves only as a template for
    /// Instantiate.
    /// </summary>
    private const string _path = "PFB_direct_point_02";
    private GameObject _effect;

    /// <summary>
    /// The base constructor has already registered this object with EffectManager. The layer and
    /// EffectOrderUtil are applied to the fresh instance before it is parented. It is then placed
    /// at the parent's local origin with unit scale and activated through ShowEffect, which also
    /// subscribes to the parent's Button.
    /// </summary>
    public RectBarBtnEffect(Transform parent, int layer, int iconTag)
        : base(parent, iconTag)
    {
        var rectBarBtnEffect = JDResources.Load<GameObject>(_path);
        _effect = GameObject.Instantiate(rectBarBtnEffect);
        OnLayer(layer);
        OnCanvas();
        _effect.transform.SetParent(parent);
        _effect.transform.localPosition = Vector3.zero;
        _effect.transform.localScale = Vector3.one;
        ShowEffect();
    }

    public void OnLayer(int layer)
    {
        _effect.layer = layer;
        // GetComponentsInChildren includes the root Transform and, with its default arguments,
        // skips inactive descendants, so children that are disabled at this point keep their old
        // layer.
        Transform[] children = _effect.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect.layer;
        }
    }

    public void OnCanvas()
    {
        _effect.AddComponent<EffectOrderUtil>();
    }

    public void ShowEffect()
    {
        if (!DefaultCheck())
            return;
        _effect.SetActive(true);
        // Removing before adding keeps a single OnClick subscription however often ShowEffect is
        // called; without a Button on the parent, no click callback can ever fire.
        Button button = Parent.gameObject.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.RemoveListener(OnClick);
            button.onClick.AddListener(OnClick);
        }
    }

    /// <summary>
    /// One-shot click callback: OnClick runs it once and then clears it, so SetClickCallback must
    /// be called again before a later click.
    /// </summary>
    private System.Action _onClicked;
    private void OnClick()
    {
        // The listener is removed before the callback runs, so a callback that calls ShowEffect
        // again ends up with a fresh subscription rather than having it stripped afterwards.
        Parent.gameObject.GetComponent<Button>().onClick.RemoveListener(OnClick);
        _onClicked?.Invoke();
        _onClicked = null;
    }

    public void HideEffect()
    {
        if (!DefaultCheck())
            return;
        _effect.SetActive(false);
    }

    /// <summary>
    /// 设置按钮点击回调
    /// </summary>
    public void SetClickCallback(System.Action onClicked)
    {
        // Replaces any earlier callback; passing null leaves clicks with nothing to run.
        _onClicked = onClicked;
    }

}




/// <summary>
/// 钻石按钮光效 
/// </summary>
public class DiamondBtnEffect : IEffectCanvas, IEffectLayer
{
    private const string path = "PFB_direct_point_03";
    private GameObject _effect;

    /// <summary>
    /// Not an EffectManageable: it is never registered with EffectManager and has no validity
    /// check, so only the caller's reference reaches it. The instance takes the given name and
    /// always uses layer 11.
    /// </summary>
    public DiamondBtnEffect(Transform parent, string name)
    {
        var prefab = JDResources.Load<GameObject>(path);
        _effect = GameObject.Instantiate(prefab);
        _effect.name = name;
        OnLayer(11);
        OnCanvas();
        _effect.transform.SetParent(parent);
        // Assigned after SetParent, so the -1.35 offset on x is in the parent's local units.
        _effect.transform.localPosition = new Vector3(-1.35f, 0f, 0f);
        _effect.transform.localScale = Vector3.one;
        _effect.SetActive(true);
    }

    public void OnLayer(int layer)
    {
        _effect.layer = layer;
        Transform[] children = _effect.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect.layer;
        }
    }

    public void OnCanvas()
    {
        _effect.AddComponent<EffectOrderUtil>();
    }

}

/// <summary>
/// 主界面解锁按钮动画
/// </summary>
public class MainMenuBtnUnlockEffect : IEffectAutoDestory, IEffectCanvas, IEffectLayer
{
    private const string path = "PFB_button_unlock_01";
    private GameObject _effect;

    /// <summary>
    /// Fire-and-forget effect: shown at once and scheduled for destruction 0.8 seconds later, with
    /// no registry entry.
    /// </summary>
    public MainMenuBtnUnlockEffect(Transform parent)
    {
        var prefab = JDResources.Load<GameObject>(path);
        _effect = GameObject.Instantiate(prefab);
        OnLayer(11);
        OnCanvas();
        _effect.transform.SetParent(parent);
        _effect.transform.localPosition = Vector3.zero;
        _effect.transform.localScale = Vector3.one;
        _effect.SetActive(true);
        AutoDestory(0.8f);
    }

    public void OnLayer(int layer)
    {
        _effect.layer = layer;
        Transform[] children = _effect.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect.layer;
        }
    }

    public void OnCanvas()
    {
        _effect.AddComponent<EffectOrderUtil>();
    }

    public void AutoDestory(float delay)
    {
        // The delayed check uses Unity's overloaded null test, which is also true for an object
        // that has already been destroyed, so Destroy is skipped if the effect or its parent was
        // destroyed first.
        _Scheduler.Instance.PerformWithDelay(delay, () =>
        {
            if (_effect != null)
            {
                UnityEngine.Object.Destroy(_effect);
            }
        });
    }

}

/// <summary>
/// 菜单UI可点击光效
/// </summary>
public class EffectMenuUIClickable : EffectManageable, IEffectLayer, IEffectOnOff, IEffectCanvas
{
    private static string path1 = "PFB_Guide_Finger_circular";
    private GameObject _effect1;

    /// <summary>
    /// Same pattern as the button effect but without click handling: the instance is parented and
    /// activated first, then given the canvas component and layer 11.
    /// </summary>
    public EffectMenuUIClickable(Transform parent, int iconTag)
        : base(parent, iconTag)
    {
        Parent = parent;
        var prefab = JDResources.Load<GameObject>(path1);
        _effect1 = GameObject.Instantiate(prefab);
        _effect1.transform.SetParent(parent);
        _effect1.transform.localPosition = Vector3.zero;
        _effect1.transform.localScale = Vector3.one;
        _effect1.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        _effect1.SetActive(true);
        OnCanvas();
        OnLayer(11);
    }

    public void OnLayer(int layer)
    {
        EffectExtension.SetLayerToChildren(_effect1, layer);
    }

    public void OnCanvas()
    {
        _effect1.AddComponent<EffectOrderUtil>();
    }

    /// <summary>
    /// Only toggles activity; when DefaultCheck finds the parent gone, it also unregisters this
    /// object and the call does nothing.
    /// </summary>
    public void ShowEffect()
    {
        if (!DefaultCheck())
            return;
        _effect1.SetActive(true);
    }

    public void HideEffect()
    {
        if (!DefaultCheck())
            return;
        _effect1.SetActive(false);
    }
}

/// <summary>
/// 地块边框可点击光效
/// </summary>
public class EffectBlockFrameClickable : EffectManageable, IEffectLayer
{
    private static string path1 = "PFB_Guide_Finger_circular2";
    private GameObject _effect1;
    private Transform _parent;

    /// <summary>
    /// World-space ring on a block: it gets no canvas component, sits at the caller's local
    /// position, and is tilted and rescaled to offset the parent's world size, on layer 10.
    /// </summary>
    public EffectBlockFrameClickable(Transform parent, Vector3 localPos, int iconTag)
        : base(parent, iconTag)
    {
        _parent = parent;
        _effect1 = GameObject.Instantiate(JDResources.Load<GameObject>(path1));
        _effect1.transform.SetParent(parent);
        _effect1.transform.localPosition = localPos;
        // Setting the world euler angles to zero first means the following Rotate starts from
        // world identity, so the final orientation does not depend on the parent's rotation.
        _effect1.transform.eulerAngles = Vector3.zero;
        _effect1.transform.Rotate(new Vector3(35f, -35f, 0f));
        _effect1.SetActive(true);
        OnScale();
        OnLayer(10);
    }

    /// <summary>
    /// Cancels the parent's world scale using only its x component. With lossyScale.x = 0.5 the
    /// factor is 2, and the local scale becomes 0.14 on every axis, about 0.07 in world units. The
    /// returned vector is the factor without the 0.07 multiplier; a zero x scale makes the factor
    /// infinite.
    /// </summary>
    public Vector3 OnScale()
    {
        Vector3 scale = Vector3.one;
        Vector3 parentScale = _parent.transform.lossyScale;
        float factor = 1f / parentScale.x;
        scale.x = factor;
        scale.y = factor;
        scale.z = factor;
        _effect1.transform.localScale = scale * 0.07f;
        return scale;
    }

    public void OnLayer(int layer)
    {
        _effect1.layer = layer;
        Transform[] children = _effect1.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect1.layer;
        }
    }

    /// <summary>
    /// Unregisters before destroying, so EffectManager lookups stop returning this wrapper.
    /// </summary>
    public void DestoryEffect()
    {
        RemoveFromList();
        UnityEngine.Object.Destroy(_effect1);
    }
}

/// <summary>
/// 弹窗可点击光效
/// </summary>
public class EffectDialogClickable : EffectManageable, IEffectLayer, IEffectCanvas
{
    private static string path1 = "PFB_Guide_Finger_circular2";
    private GameObject _effect1;
    private System.Action _onClicked;

    /// <summary>
    /// SetParent with false keeps local values, which are then reset to the parent's origin at unit
    /// scale. The Button listener is hooked only here and is removed by the first click, so the
    /// callback can run at most once over this object's life.
    /// </summary>
    public EffectDialogClickable(Transform parent, int iconTag)
        : base(parent, iconTag)
    {
        _effect1 = GameObject.Instantiate(JDResources.Load<GameObject>(path1));
        _effect1.transform.SetParent(parent, false);
        _effect1.transform.localPosition = Vector3.zero;
        _effect1.transform.localScale = Vector3.one;
        _effect1.SetActive(true);
        OnCanvas();
        OnLayer(12);
        Button button = Parent.gameObject.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.RemoveListener(OnClick);
            button.onClick.AddListener(OnClick);
        }
    }

    public void OnLayer(int layer)
    {
        _effect1.layer = layer;
        Transform[] children = _effect1.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect1.layer;
        }
    }

    /// <summary>
    /// Both overrides work in the parent's local space and replace the constructor's zero position
    /// and unit scale.
    /// </summary>
    public void CoverPosition(Vector3 pos)
    {
        _effect1.transform.localPosition = pos;
    }

    public void CoverScale(Vector3 scale)
    {
        _effect1.transform.localScale = scale;
    }

    private void OnClick()
    {
        Parent.gameObject.GetComponent<Button>().onClick.RemoveListener(OnClick);
        _onClicked?.Invoke();
        _onClicked = null;
    }

    /// <summary>
    /// 设置按钮点击回调
    /// </summary>
    public void SetClickCallback(System.Action onClicked)
    {
        _onClicked = onClicked;
    }

    public void OnCanvas()
    {
        _effect1.AddComponent<EffectOrderUtil>();
    }

    public void DestroyEffect()
    {
        RemoveFromList();
        UnityEngine.Object.Destroy(_effect1);
    }
}

/// <summary>
/// 场景物体可点击光效
/// </summary>
public class EffectClickableWorld : EffectManageable, IEffectLayer, IEffectScaleBuilding
{
    private static string path1 = "PFB_Guide_Finger_circular2";
    private GameObject _effect1;

    /// <summary>
    /// Scene version: laid flat by a 90 degree x rotation, placed on layer 22, with a fixed scale
    /// rather than one derived from the parent.
    /// </summary>
    public EffectClickableWorld(Transform parent, int tag)
        : base(parent, tag)
    {
        _effect1 = GameObject.Instantiate(JDResources.Load<GameObject>(path1));
        _effect1.transform.SetParent(parent);
        _effect1.transform.localPosition = Vector3.zero;
        _effect1.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
        _effect1.SetActive(true);
        OnScale();
        OnLayer(22);
    }

    /// <summary>
    /// Applies a local scale of 0.1 and returns Vector3.one * 0.15, a different value from the one
    /// applied.
    /// </summary>
    public Vector3 OnScale()
    {
        _effect1.transform.localScale = Vector3.one * 0.1f;
        return Vector3.one * 0.15f;
    }

    public void OnLayer(int layer)
    {
        EffectExtension.SetLayerToChildren(_effect1, layer);
    }

    public void DestoryEffect()
    {
        RemoveFromList();
        UnityEngine.Object.Destroy(_effect1);
    }

    /// <summary>
    /// Adds the effect object itself to the check: Unity's bool conversion is false once it has
    /// been destroyed, so a removed ring also drops this entry from EffectManager.
    /// </summary>
    public override bool DefaultCheck()
    {
        if (Parent == null || !_effect1)
        {
            RemoveFromList();
            return false;
        }
        return true;
    }
}

/// <summary>
/// 装备页签光效
/// </summary>
public class EffectEquipTab : EffectManageable, IEffectLayer
{
    private static string path = "PFB_Scroll View";
    private readonly GameObject _effect1;

    /// <summary>
    /// Position and scale come from the caller and are applied after SetParent with false, so both
    /// are local to the parent.
    /// </summary>
    public EffectEquipTab(Transform parent, int iconTag, Vector3 scale, Vector3 pos)
        : base(parent, iconTag)
    {
        _effect1 = GameObject.Instantiate(JDResources.Load<GameObject>(path));
        _effect1.transform.SetParent(parent, false);
        _effect1.transform.localPosition = pos;
        _effect1.transform.localScale = scale;
        _effect1.SetActive(true);
        OnCanvas();
        OnLayer(12);
    }

    public void OnLayer(int layer)
    {
        _effect1.layer = layer;
        Transform[] children = _effect1.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect1.layer;
        }
    }

    public void OnCanvas()
    {
        _effect1.AddComponent<EffectOrderUtil>();
    }

    public void DestroyEffect()
    {
        RemoveFromList();
        UnityEngine.Object.Destroy(_effect1);
    }
}

/// <summary>
/// 引导手指光效
/// </summary>
public class EffectGuideFinger : EffectManageable, IEffectLayer, IEffectOnOff, IEffectCanvas
{
    private static string path = "PFB_Guide_Finger_circular";
    private GameObject _effect1;

    public EffectGuideFinger(Transform parent, int iconTag)
        : base(parent, iconTag)
    {
        Parent = parent;
        _effect1 = GameObject.Instantiate(JDResources.Load<GameObject>(path));
        _effect1.transform.SetParent(parent, false);
        _effect1.transform.localPosition = Vector3.zero;
        _effect1.transform.localScale = Vector3.one;
        _effect1.SetActive(true);
        OnCanvas();
        OnLayer(11);
    }

    public void OnLayer(int layer)
    {
        _effect1.layer = layer;
        Transform[] children = _effect1.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect1.layer;
        }
    }

    public void OnCanvas()
    {
        // Unlike the other effects, this one also calls SetDeltaOrder(6) on the added component.
        _effect1.AddComponent<EffectOrderUtil>().SetDeltaOrder(6);
    }

    public void ShowEffect()
    {
        if (!DefaultCheck())
            return;
        _effect1.SetActive(true);
    }

    public void HideEffect()
    {
        if (!DefaultCheck())
            return;
        _effect1.SetActive(false);
    }
}

/// <summary>
/// 加速气泡引导光效
/// </summary>
public class EffectGuideSpeedUpBubble : EffectManageable, IEffectLayer, IEffectOnOff, IEffectCanvas
{
    private static string path = "PFB_btn_jiasu";
    private GameObject _effect1;

    public EffectGuideSpeedUpBubble(Transform parent, int iconTag)
        : base(parent, iconTag)
    {
        Parent = parent;
        _effect1 = GameObject.Instantiate(JDResources.Load<GameObject>(path));
        _effect1.transform.SetParent(parent, false);
        _effect1.transform.localPosition = Vector3.zero;
        // Reads the instance's own lossy scale right after parenting, while its local scale is
        // still the prefab's, and divides 0.07 by it: a lossy x of 0.5 gives a local x of 0.14.
        // The z scale is set to 0, which flattens the effect.
        _effect1.transform.localScale = new Vector3(0.07f / _effect1.transform.lossyScale.x, 0.07f / _effect1.transform.lossyScale.y, 0f);
        _effect1.SetActive(true);
        OnCanvas();
        OnLayer(10);
    }

    public void OnLayer(int layer)
    {
        _effect1.layer = layer;
        Transform[] children = _effect1.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect1.layer;
        }
    }

    public void OnCanvas()
    {
        _effect1.AddComponent<EffectOrderUtil>();
    }

    public void ShowEffect()
    {
        if (!DefaultCheck())
            return;
        _effect1.SetActive(true);
    }

    public void HideEffect()
    {
        if (!DefaultCheck())
            return;
        _effect1.SetActive(false);
    }

    public void DestroyEffect()
    {
        RemoveFromList();
        UnityEngine.Object.Destroy(_effect1);
    }
}

/// <summary>
/// 六边形按钮光效
/// </summary>
public class EffectHexagonalButton : IEffectLayer, IEffectOnOff, IEffectCanvas
{
    private static string path1 = "pfb_button_hx";
    private readonly GameObject _effect1;
    private readonly Transform _parent;

    /// <summary>
    /// Not registered with EffectManager: it starts hidden, and its show and hide run no
    /// DefaultCheck. The constructor never calls OnCanvas, so no EffectOrderUtil is added unless
    /// the caller does it.
    /// </summary>
    public EffectHexagonalButton(Transform parent)
    {
        _parent = parent;
        _effect1 = GameObject.Instantiate(JDResources.Load<GameObject>(path1));
        _effect1.transform.SetParent(parent);
        _effect1.transform.localPosition = Vector3.zero;
        _effect1.transform.localScale = Vector3.one;
        _effect1.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        _effect1.SetActive(false);
        OnLayer(11);
    }

    public void OnLayer(int layer)
    {
        _effect1.layer = layer;
        Transform[] children = _effect1.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = _effect1.layer;
        }
    }

    public void ShowEffect()
    {
        _effect1.SetActive(true);
    }

    public void HideEffect()
    {
        _effect1.SetActive(false);
    }

    public void OnCanvas()
    {
        _effect1.AddComponent<EffectOrderUtil>();
    }
}
