/*
 * Keeps a stack of shown dialogs, creating each one once by name from a loaded prefab under a root
 * that survives scene loads and has its own camera. Each newly shown dialog gets a sorting order
 * six above the current top. A dialog that needs a blurred background, or is shown while others
 * are waiting, is hidden in a buffer behind a block mask until the blur background reports a
 * finished render; Update then reveals the waiting dialogs in order. Closing a dialog removes it
 * from the stack, re-evaluates which lower dialogs are visible, and destroys it now, later, or
 * together with a group, according to its destroy pattern. Update must run every frame for dialog
 * updates and buffered dialogs to progress.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 对话框管理
/// </summary>
public static class DialogManager
{
    /// <summary>
    /// Gap between the canvas sorting orders of consecutive dialogs. With nothing shown the base is
    /// 99, so the first dialog gets 105 and the next 111.
    /// </summary>
    private const int SORTING_ORDER_OFFSET = 6;

    /// <summary>
    /// Keyed by dialog name, which is the type name when shown through Show&lt;T&gt;. An entry
    /// lives from creation until DestroyDialog or Destroy, whether or not the dialog is shown.
    /// </summary>
    private static readonly Dictionary<string, Dialog> _dialogs = new Dictionary<string, Dialog>(32);   //dialog对象全容器
    /// <summary>
    /// Shown dialogs in show order, with the top last. Buffered dialogs are in here too, and since
    /// every dialog shown while the buffer is non-empty is also buffered, they always form the
    /// tail. SetDialgBgVisible and SortDialogsVisible rely on this by subtracting the buffer count.
    /// </summary>
    private static readonly List<Dialog> _shownDialogList = new List<Dialog>(8);
    /// <summary>
    /// Delay groups in creation order. Each group holds closed dialogs that are kept alive for
    /// reuse; a group with a target is flushed when that target closes.
    /// </summary>
    private static readonly List<DelayGroup> _delayDestroys = new List<DelayGroup>();

    /// <summary>
    /// 延时清除的界面的最大数量
    /// </summary>
    public static int DelayDestroyDialogMaxCount=8;

    /// <summary>
    /// 内聚方法列表（同时销毁或者顺序销毁）
    /// </summary>
    private static readonly ObjectPool<DelayGroup> _groupPool = new ObjectPool<DelayGroup>(
        () => new DelayGroup(),
        null,
        (group) =>    //清除方法
        {
            // This callback, handed to the pool, empties the group and drops its target so that a
            // reused group starts with no entries and no owner.
            group.delays.Clear();
            group.target = null;
        });

    /// <summary>
    /// Built by CreateStaticRoot as an inactive object whose camera clears to white and survives
    /// scene loads.
    /// </summary>
    private static GameObject _staticRoot;

    private static GameObject _dialogRoot;
    /// <summary>
    /// Enabled by ShowDialog and disabled by OnDialogClose once the shown list is empty.
    /// </summary>
    private static Camera _dialogCamera;
    /// <summary>
    /// Dialogs already in the shown list but kept invisible until a blur render completes.
    /// HandleBufferedDialog releases them first-in, first-out.
    /// </summary>
    private static readonly List<Dialog> _bufferedDialog = new List<Dialog>(4);
    /// <summary>
    /// Set by the blur background's rendered callback and consumed once by the next Update.
    /// </summary>
    private static bool _blurGenerated;
    private static BlurBg _blurBg;
    /// <summary>
    /// A child of the blur background object, found by name. PushToBuffer activates it, and Update
    /// deactivates it once the buffer is empty.
    /// </summary>
    private static GameObject _blockMask;

    public static bool HasFullScreenDialogShow()
    {
        return GetTopFullScreenDialog() != null;
    }

    private static bool HasShown(Dialog dialog)
    {
        return _shownDialogList.Contains(dialog);
    }

    /// <summary>
    /// Returns the top dialog's sorting order, or 99 when nothing is shown, which is the same order
    /// the blur background canvas is given.
    /// </summary>
    private static int GetCurrentSortingOrder()
    {
        if (_shownDialogList.Count > 0)
        {
            Dialog dialog = _shownDialogList[_shownDialogList.Count - 1];
            return dialog.Canvas.sortingOrder;
        }
        else
        {
            return 99;
        }
    }

    /// <summary>
    /// The type name serves as both the dictionary key and the prefab name. The cast yields null if
    /// the dialog stored under that name is not a T.
    /// </summary>
    public static T Show<T>() where T : Dialog
    {
        System.Type type = typeof(T);
        Dialog dialog = Show(type, type.Name);
        return dialog as T;
    }
    

    /// <summary>
    /// Pushes the dialog onto the stack and decides whether it appears now or waits. If other
    /// dialogs are already buffered it queues behind them. If it needs blur and the blur background
    /// is inactive, it waits for a blur render. Otherwise it appears at once. The destroy-pattern
    /// bookkeeping runs in every case.
    /// </summary>
    private static void ShowDialog(Dialog dialog)
    {
        // OnDialogClose switches the camera back off when the last dialog closes.
        _dialogCamera.enabled = true;
        // For example, a top dialog at 105 gives the new dialog 111.
        int sortingOrder = GetCurrentSortingOrder() + SORTING_ORDER_OFFSET;
        dialog.Canvas.sortingOrder = sortingOrder;
        dialog.OnChangeCanvasSortingOrder(sortingOrder);
        _shownDialogList.Add(dialog);
        dialog.IsShowing = true;
        // Queuing behind already-buffered dialogs preserves show order, even for dialogs that need
        // no blur.
        if (_bufferedDialog.Count > 0)
        {
            PushToBuffer(dialog);
        }
        else if (dialog.NeedBlurBackground())
        {
            if (!(_blurBg.gameObject.activeSelf))
            {
                PushToBuffer(dialog);
            }
            else
            {
                DialogRealShow(dialog);
            }
        }
        else
        {
            DialogRealShow(dialog);
        }
        HandleDestroyPatternOnShow(dialog);
    }

    /// <summary>
    /// Hides the dialog and shows the block mask. Only a blurring dialog starts a blur here; a
    /// non-blurring one simply waits until HandleBufferedDialog reaches it.
    /// </summary>
    private static void PushToBuffer(Dialog dialog)
    {
        _blockMask.SetActive(true);
        dialog.SetVisible(false);
        _bufferedDialog.Add(dialog);
        if (dialog.NeedBlurBackground())
        {
            _blurBg.StartBlur();
        }
    }

    /// <summary>
    /// A dialog that hides those below triggers a visibility pass over the lower dialogs and the
    /// blur background. Both show events are broadcast only after that.
    /// </summary>
    private static void DialogRealShow(Dialog dialog)
    {
        dialog.SetVisible(true);
        if (dialog.IfHideBelow())
        {
            SortDialogsVisible(false);
            SetDialgBgVisible();
        }
        EventCenter.Instance.DialogShow.Broadcast(dialog);
        MainEventCenter.Instance.DialogShow.Broadcast();
    }

    /// <summary>
    /// Subscribed to each dialog's EventClose in CreateDialog. Visibility refresh and close
    /// broadcasts happen only if the dialog was really in the stack. Destroy-pattern handling and
    /// the check that flushes parked dialogs run on every call.
    /// </summary>
    private static void OnDialogClose(Dialog dialog,bool byCloseAll)
    {
        JDDebug.TimeStart(1);
        if (_bufferedDialog.Count > 0)
        {
            _bufferedDialog.Remove(dialog);
        }
        // Remove returns false for a dialog that is not in the stack, so a repeated close does not
        // broadcast again.
        if (_shownDialogList.Remove(dialog))
        {
            SetDialgBgVisible();
            SortDialogsVisible(byCloseAll);
            EventCenter.Instance.DialogClose.Broadcast(dialog);
            MainEventCenter.Instance.DialogClose.Broadcast();
        }
        if (!HasDialogShown())
        {
            _dialogCamera.enabled = false;
        }
        HandleDestroyPatternOnClose(dialog);
        CheckDelayDestroy();
    }

    /// <summary>
    /// Immediately destroys the dialog now. Delay parks it for later reuse. DelayGroup destroys
    /// everything parked in the group this dialog opened on show. Any other pattern leaves the
    /// dialog alive.
    /// </summary>
    private static void HandleDestroyPatternOnClose(Dialog dialog)
    {
        switch (dialog.DestroyPattern)
        {
            case DialogDestroyPattern.Immediately:
                DestroyDialog(dialog);
                break;
            case DialogDestroyPattern.Delay:
                AddToDelayDestroy(dialog);
                break;
            case DialogDestroyPattern.DelayGroup:
                DestroyDelayGroup(dialog);
                break;
        }
    }

    /// <summary>
    /// Appends to the newest group, creating an untargeted group first if none exists. At the
    /// limit, the oldest parked entry is destroyed first: with a limit of 8 and 8 parked, a ninth
    /// close evicts one and the total stays 8.
    /// </summary>
    private static void AddToDelayDestroy(Dialog dialog)
    {
        if (GetDelayCount() < DelayDestroyDialogMaxCount) //这个数字代表缓存几个界面,可修改数值
        {
            if (_delayDestroys.Count == 0)
            {
                AddDelayGroup(null);
            }
            _delayDestroys[_delayDestroys.Count - 1].delays.Add(dialog);
        }
        else
        {
            RemoveFirstDelay();
            _delayDestroys[_delayDestroys.Count - 1].delays.Add(dialog);
        }
    }

    /// <summary>
    /// Scans groups from oldest to newest and destroys the earliest-parked entry of the first
    /// non-empty group.
    /// </summary>
    private static void RemoveFirstDelay()
    {
        for (int i = 0, length = _delayDestroys.Count; i < length; i++)
        {
            if (_delayDestroys[i].delays.Count > 0)
            {
                List<Dialog> delays = _delayDestroys[i].delays;
                DestroyDialog(delays[0]);
                delays.RemoveAt(0);
                return;
            }
        }
    }

    /// <summary>
    /// Total parked dialogs across all groups, recomputed on every call.
    /// </summary>
    private static int GetDelayCount()
    {
        int count = 0;
        for (int i = 0, length = _delayDestroys.Count; i < length; i++)
        {
            count += _delayDestroys[i].delays.Count;
        }
        return count;
    }

    /// <summary>
    /// Searches from the newest group for the one this dialog opened, destroys its parked dialogs,
    /// and removes the group. Nothing happens if no group targets the dialog.
    /// </summary>
    private static void DestroyDelayGroup(Dialog group)
    {
        for (int i = _delayDestroys.Count - 1; i >= 0; i--)
        {
            DelayGroup groupData = _delayDestroys[i];
            if (groupData.target == group)
            {
                DestroyGroupDialogs(groupData);
                _delayDestroys.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Destroys the parked dialogs from the end, then returns the group to the pool, whose release
    /// callback clears the list and target. The caller must remove the group from _delayDestroys
    /// itself.
    /// </summary>
    private static void DestroyGroupDialogs(DelayGroup groupData)
    {
        List<Dialog> delays = groupData.delays;
        for (var j = delays.Count - 1; j >= 0; j--)
        {
            DestroyDialog(delays[j]);
        }
        _groupPool.Push(groupData);
    }

    /// <summary>
    /// Returns every group to the pool and then empties the group list in one step.
    /// </summary>
    private static void ClearAllDelay()
    {
        for (int i = _delayDestroys.Count - 1; i >= 0; i--)
        {
            DestroyGroupDialogs(_delayDestroys[i]);
        }
        _delayDestroys.Clear();
    }

    /// <summary>
    /// Parked dialogs are kept only while some dialog is still shown; the last close destroys all
    /// of them.
    /// </summary>
    private static void CheckDelayDestroy()
    {
        if (!HasDialogShown())
        {
            ClearAllDelay();
        }
    }

    /// <summary>
    /// On show, a Delay dialog is taken back out of the parked lists so it is not destroyed while
    /// visible. A DelayGroup dialog opens a new group, and later Delay closes are appended to it
    /// until it is flushed.
    /// </summary>
    private static void HandleDestroyPatternOnShow(Dialog dialog)
    {
        switch (dialog.DestroyPattern)
        {
            case DialogDestroyPattern.Delay:
                RemoveDelayFromLast(dialog);
                break;
            case DialogDestroyPattern.DelayGroup:
                AddDelayGroup(dialog);
                break;
        }
    }

    private static void AddDelayGroup(Dialog target)
    {
        DelayGroup data = _groupPool.Get();
        data.target = target;
        _delayDestroys.Add(data);
    }

    /// <summary>
    /// Searches from the newest group and newest entry, removes only the first match, and reports
    /// whether one was found.
    /// </summary>
    private static bool RemoveDelayFromLast(Dialog dialog)
    {
        for (int i = _delayDestroys.Count - 1; i >= 0; i--)
        {
            List<Dialog> delays = _delayDestroys[i].delays;
            for (var j = delays.Count - 1; j >= 0; j--)
            {
                Dialog delayDialog = delays[j];
                if (delayDialog == dialog)
                {
                    delays.RemoveAt(j);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs each frame: updates every shown dialog, hides the block mask once nothing is buffered,
    /// and releases buffered dialogs after a blur render. The early return while the mask is null
    /// means nothing is released before CreateDialogRoot has run.
    /// </summary>
    public static void Update()
    {
        if (_shownDialogList.Count > 0)
        {
            // Count is read on every iteration, so a dialog added during an Update is also updated
            // this frame.
            for (int i = 0; i < _shownDialogList.Count; i++)
            {
                _shownDialogList[i].Update();
            }
        }
        if (_blockMask == null)
        {
            return;
        }
        if (_bufferedDialog.Count == 0 && _blockMask.activeSelf)
        {
            _blockMask.SetActive(false);
        }
        if (_blurGenerated)
        {
            _blurGenerated = false;
            HandleBufferedDialog();
        }
    }

    /// <summary>
    /// Shows the oldest buffered dialog. If the next one needs blur, a new blur render is started
    /// and that dialog waits for it; otherwise the method recurses and shows it at once. For
    /// example, with [A, B without blur, C with blur], A and B appear, a blur starts, and C waits.
    /// </summary>
    private static void HandleBufferedDialog()
    {
        if (_bufferedDialog.Count == 0)
        {
            return;
        }
        Dialog dialog = _bufferedDialog[0];
        _bufferedDialog.RemoveAt(0);
        DialogRealShow(dialog);
        if (_bufferedDialog.Count > 0)
        {
            if (_bufferedDialog[0].NeedBlurBackground())
            {
                _blurBg.StartBlur();
            }
            else
            {
                HandleBufferedDialog();
            }
        }
    }

    /// <summary>
    /// Makes sure the root exists, then toggles the blur background on and off, leaving it hidden.
    /// </summary>
    public static void PreCreateBlurBg()
    {
        if (_dialogRoot == null)
        {
            CreateDialogRoot();
        }
        _blurBg.SetVisible(true);
        _blurBg.SetVisible(false);
    }

    /// <summary>
    /// Builds the dialog root, which survives scene loads. It holds a depth-only camera, a
    /// BlurBackground canvas at sorting order 99 bound to that camera, and the blur and block-mask
    /// references. Registering OnBlurBufferGenerated here is what allows buffered dialogs to be
    /// released at all.
    /// </summary>
    private static void CreateDialogRoot()
    {
        _dialogRoot = new GameObject("DialogRoot");
        Object.DontDestroyOnLoad(_dialogRoot);
        _dialogCamera = _dialogRoot.AddComponent<Camera>();
        _dialogCamera.cullingMask = 4128;
        _dialogCamera.depth = 30;
        _dialogCamera.useOcclusionCulling = false;
        // Clearing only depth draws dialogs on top of what lower-depth cameras have already
        // rendered.
        _dialogCamera.clearFlags = CameraClearFlags.Depth;
        _dialogRoot.AddComponent<CameraAdapt>();
        GameObject blurBg=GameObject.Instantiate(JDResources.Load<GameObject>("BlurBackground"),_dialogRoot.transform);
        Canvas bgCanvas = blurBg.GetComponent<Canvas>();
        bgCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        bgCanvas.worldCamera = _dialogCamera;
        bgCanvas.sortingOrder = 99;
        _blurBg = blurBg.GetComponentInChildren<BlurBg>();
        _blockMask = blurBg.transform.Find<GameObject>("BlockMask", true);
        _blurBg.RegisterRenderedCallback(OnBlurBufferGenerated);
    }

    /// <summary>
    /// Creates, at most once, an inactive object whose depth-20 camera renders no layers and clears
    /// to white. The check uses Unity's object null test, so a destroyed root is rebuilt.
    /// </summary>
    private static void CreateStaticRoot()
    {
        if (!_staticRoot)
        {
            _staticRoot = new GameObject("StaticRoot");
            Object.DontDestroyOnLoad(_staticRoot);
            Camera camera = _staticRoot.AddComponent<Camera>();
            camera.cullingMask = 0;
            camera.depth = 20;
            camera.useOcclusionCulling = false;
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = Color.white;
            _staticRoot.AddComponent<CameraAdapt>();
            _staticRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Only raises a flag; Update does the actual work.
    /// </summary>
    private static void OnBlurBufferGenerated()
    {
        _blurGenerated = true;
    }

    /// <summary>
    /// Shows the blur background if any non-buffered shown dialog needs blur. The loop stops before
    /// the buffered tail: with 5 shown and 2 buffered, it checks indices 0 to 2.
    /// </summary>
    private static void SetDialgBgVisible()
    {
        if (HasDialogShown())
        {
            bool show = false;
            for (int i = 0, size = _shownDialogList.Count - _bufferedDialog.Count; i < size; i++)
            {
                if (_shownDialogList[i].NeedBlurBackground())
                {
                    show = true;
                    break;
                }
            }
            _blurBg.SetVisible(show);
            return;
        }
        _blurBg.SetVisible(false);
    }

    /// <summary>
    /// Walks down from the top non-buffered dialog. Dialogs down to and including the first one
    /// that hides those below are made visible, and everything under it is hidden. A dialog that
    /// becomes visible again gets Reshow, except during close-all, when only dialogs that close-all
    /// skips are reshown.
    /// </summary>
    private static void SortDialogsVisible(bool byCloseAll = false)
    {
        int topIndex = _shownDialogList.Count - 1 - _bufferedDialog.Count;
        bool hidDialog = false;
        for (int i = topIndex; i > -1; i--)
        {
            Dialog dialog = _shownDialogList[i];
            if (!hidDialog)
            {
                hidDialog = dialog.IfHideBelow();
                if (!dialog.IsVisible())
                {
                    dialog.SetVisible(true);
                    if (!byCloseAll || dialog.SkipWhenCloseAll())
                    {
                        dialog.Reshow();
                    }
                }
            }
            else
            {
                if (dialog.IsVisible())
                {
                    dialog.SetVisible(false);
                }
            }
        }
    }

    /// <summary>
    /// Buffered dialogs count here, so the returned top may not be visible yet.
    /// </summary>
    public static Dialog GetTopDialog()
    {
        if (_shownDialogList.Count > 0)
        {
            return _shownDialogList[_shownDialogList.Count - 1];
        }
        return null;
    }

    /// <summary>
    /// Returns the dialog nearest the top that hides those below, buffered ones included, or null
    /// if there is none.
    /// </summary>
    private static Dialog GetTopFullScreenDialog()
    {
        Dialog dialog = null;
        for (int i = _shownDialogList.Count - 1; i >= 0; i--)
        {
            Dialog showDialog = _shownDialogList[i];
            if (showDialog.IfHideBelow())
            {
                dialog = showDialog;
                break;
            }
        }
        return dialog;
    }

    /// <summary>
    /// Closes the instance found by type name, whether or not it is shown. Does nothing if no
    /// instance exists.
    /// </summary>
    public static void CloseDialog<T>()
    {
        System.Type type = typeof(T);
        string dialogName = type.Name;
        if (_dialogs.ContainsKey(dialogName))
        {
            _dialogs[dialogName].Close();
        }
    }

    /// <summary>
    /// Walking from the top down means removals from the list during the loop do not shift entries
    /// that have not been visited yet. Dialogs that close-all skips stay open.
    /// </summary>
    public static void CloseAllDialog()
    {
        for (int i = _shownDialogList.Count - 1; i >= 0; i--)
        {
            if (!_shownDialogList[i].SkipWhenCloseAll())
            {
                _shownDialogList[i].CloseByCloseAll();
            }
        }
    }
    
    private static bool HasDialogShown()
    {
        return _shownDialogList.Count > 0;
    }

    public static void CloseDialog(Dialog dialog)
    {
        dialog.Close();
    }

    /// <summary>
    /// Destroys the root with every dialog under it and clears the dialog, shown, buffered and
    /// delay lists, so the next Show rebuilds the root. Does nothing when there is no root.
    /// </summary>
    public static void Destroy()
    {
        if (_dialogRoot)
        {
            Object.Destroy(_dialogRoot);
            _dialogs.Clear();
            _shownDialogList.Clear();
            _bufferedDialog.Clear();
            _delayDestroys.Clear();
            _dialogRoot = null;
            _dialogCamera = null;
        }
    }

    /// <summary>
    /// Creates the root if needed, then shows or hides all dialogs at once by toggling the root.
    /// </summary>
    public static void SetAllDialogsVisible(bool visible)
    {
        if (_dialogRoot == null)
        {
            CreateDialogRoot();
        }
        _dialogRoot.SetActive(visible);
    }

    public static bool IsDialgRootVisible()
    {
        if (_dialogRoot == null)
        {
            return false;
        }
        return _dialogRoot.activeSelf;
    }

    /// <summary>
    /// Returns the manager's own list rather than a copy, so changes made by callers alter the
    /// stack.
    /// </summary>
    public static List<Dialog> GetShownDialogList()
    {
        return _shownDialogList;
    }

    /// <summary>
    /// Also matches the name with Unity's "(Clone)" suffix appended.
    /// </summary>
    public static bool IsDialogShown(string name)
    {
        for (int i = 0; i < _shownDialogList.Count; i++)
        {
            Dialog dialog = _shownDialogList[i];
            if (dialog.Name == name || dialog.Name == name + "(Clone)")
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsDialogShown<T>()
    {
        return IsDialogShown(typeof(T).Name);
    }

    public static T GetInstanceOfDialog<T>() where T : Dialog
    {
        System.Type type = typeof(T);
        _dialogs.TryGetValue(type.Name, out Dialog dialog);
        return dialog as T;
    }

    public static Dialog GetInstanceOfDialog(string dialogName)
    {
        _dialogs.TryGetValue(dialogName, out Dialog dialog);
        return dialog;
    }

    public static Camera GetDialogCamera()
    {
        return _dialogCamera;
    }
    /// <summary>
    /// 创建dialog
    /// </summary>
    /// <param name="t"></param>
    /// <param name="dialogName"></param>
    /// <returns></returns>
    private static Dialog CreateDialog(System.Type t, string dialogName)
    {
        //string dialogName 为本项目的资源名称
        string dialogPrefabName = GetDialogPrefabName(dialogName);
        // The prefab name equals the dialog name. A missing prefab throws, so Show fails before
        // anything is registered.
        GameObject result = JDResources.Load<GameObject>(dialogPrefabName);
        if (result == null)
        {
            throw new System.Exception(string.Format("Can't create dialog {0}, dialogPrefab must be in {1}", dialogName, dialogPrefabName));
        }
        // The prefab is instantiated under the root and activated, and the dialog script is added
        // to it as a new component.
        GameObject instance = Object.Instantiate(result, _dialogRoot.transform);
        instance.SetActive(true);
        Dialog dialog = instance.AddBehaviour(t) as Dialog;
        dialog.Name = dialogName;
        // Camera-mode dialogs render through the dialog camera.
        if (dialog.IsScreenSpaceCameraMode())
        {
            dialog.Canvas.renderMode = RenderMode.ScreenSpaceCamera;
            dialog.Canvas.worldCamera = _dialogCamera;
        }
        // Connects closing back to the manager; without this subscription, a close would never
        // update the stack or destroy-pattern state.
        dialog.EventClose += OnDialogClose;
        return dialog;
    }
    /// <summary>
    /// 显示dialog，未创建时先加载资源并创建
    /// </summary>
    /// <param name="t"></param>
    /// <param name="dialogName"></param>
    public static Dialog Show(System.Type t, string dialogName)
    {
        // The root is built lazily on the first Show.
        if (_dialogRoot == null)
        {
            CreateDialogRoot();
        }
        JDDebug.TimeStart(0);
        // Each name is created and DoCreate'd once and reused until destroyed. A dialog already in
        // the stack is returned without being re-sorted or shown again.
        if (!_dialogs.TryGetValue(dialogName, out Dialog dialog))
        {
            dialog = CreateDialog(t, dialogName);
            dialog.DoCreate();
            _dialogs.Add(dialogName, dialog);
        }
        if (!HasShown(dialog))
        {
            ShowDialog(dialog);
        }
        return dialog;
    }
    /// <summary>
    /// 销毁dialog，并卸载其资源
    /// </summary>
    /// <param name="dialog"></param>
    public static void DestroyDialog(Dialog dialog)
    {
        if (dialog == null)
        {
            return;
        }
        // A showing dialog is only closed here; any destruction is left to its close handling.
        if (dialog.IsShowing)
        {
            dialog.Close();
            return;
        }
        // Removing the entry means a later Show loads and creates the dialog anew.
        _dialogs.Remove(dialog.Name);
        JDBehaviour.Destroy(dialog.gameObject);
        JDResources.UnloadAsset(GetDialogPrefabName(dialog.Name), false);
    }

    /// <summary>
    /// Identity mapping: a dialog's name is its resource path.
    /// </summary>
    private static string GetDialogPrefabName(string dialogScriptName)
    {
        return dialogScriptName;
    }

}

/// <summary>
/// A parking group. Its target is the DelayGroup dialog that opened it, or null for the default
/// group; its delays are closed dialogs waiting to be destroyed.
/// </summary>
internal class DelayGroup
{
    public Dialog target;
    public List<Dialog> delays = new List<Dialog>();
}
