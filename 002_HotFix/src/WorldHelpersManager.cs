/*
 * Keeps helpers in three lists by their update flags and runs them: SceneUpdate over scene
 * helpers, AlwaysUpdate over always helpers and Start over all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldHelpersManager
{
    private readonly List<HelperBase> _scene_list = new List<HelperBase>();
    private readonly List<HelperBase> _always_list = new List<HelperBase>();
    private readonly List<HelperBase> _all = new List<HelperBase>();

    public GameObject gameObject { get; private set; }
    public void Init(GameObject target)
    {
        this.gameObject = target;
        // A timer on the target object with AutoStop off calls AlwaysUpdate, so the always helpers
        // run without the caller driving them.
        var scene = ZensaDexObjectTimer.Create(gameObject, 0);
        scene.Callback += this.AlwaysUpdate;
        scene.AutoStop = false;
        scene.Start();
    }

    public void AddHelper(HelperBase helper)
    {
        if (helper.IsSceneUpdateWork)
        {
            this._scene_list.Add(helper);
        }
        if (helper.IsAlwaysUpdateWork)
        {
            this._always_list.Add(helper);
        }
        this._all.Add(helper);
    }
    /// <summary>
    /// Removal reads the flags again, so they must return the same values as when the helper was
    /// added.
    /// </summary>
    public void RemoveHelper(HelperBase helper)
    {
        if (helper.IsSceneUpdateWork)
        {
            this._scene_list.Remove(helper);
        }
        if (helper.IsAlwaysUpdateWork)
        {
            this._always_list.Remove(helper);
        }
        this._all.Remove(helper);
    }

    public void SceneUpdate()
    {
        // len is fixed at the start, so helpers added during a pass wait for the next one; the
        // Count check stops the loop if helpers are removed meanwhile.
        for (int i = 0, len = this._scene_list.Count; i < len && i < this._scene_list.Count; i++)
        {
            this._scene_list[i].SceneUpdate();
        }
    }

    public void AlwaysUpdate()
    {
        for (int i = 0, len = this._always_list.Count; i < len && i < this._always_list.Count; i++)
        {
            this._always_list[i].AlwaysUpdate();
        }
    }

    public void Start()
    {
        for (int i = 0, len = _all.Count; i < len; i++)
        {
            _all[i].Start();
        }
    }
}
