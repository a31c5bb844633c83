/*
 * Places battle scene effects from BattleEffectSystem under a parent at a side-dependent offset.
 * Each effect is tracked by its onlyId so it can be removed later. A RemoveEffect that comes
 * before the matching ShowEffect is remembered in a set and cancels that show. ShowEffect also
 * reports how long the effect's first animation clip runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneEffectSupport {
    private class SceneEffect {
        public int Effectid;
        public int OnlyId;
        public GameObject Effect;
    }

    private readonly List<SceneEffect> _sceneEffect = new List<SceneEffect>();
    /// <summary>
    /// Holds onlyIds whose removal came before their show. A HashSet stores each id only once.
    /// </summary>
    private HashSet<int> _waitToRemove = new HashSet<int>();

    public void Clear() {
        for (int i = _sceneEffect.Count - 1; i >= 0; i--) {
            var obj = _sceneEffect[i];
            BattleEffectSystem.Instance.RemoveEffect(obj.Effectid, obj.Effect);
            _sceneEffect.RemoveAt(i);
        }
    }

    /// <summary>
    /// effTs is the length of the first clip on the first Animator found under the effect. It stays
    /// 0 when the effect is cancelled, missing, or has no animator or clips.
    /// </summary>
    public GameObject ShowEffect(int onlyId, int effectId, int destId, Transform parent, out float effTs) {
        effTs = 0;
        // A pending removal for this id is used up, and nothing is shown.
        if (IsWaitToRemove(onlyId)) {
            RemoveInWaitList(onlyId);
            return null;
        }
        var go = BattleEffectSystem.Instance.GetEffect(effectId);
        if (go == null) {
            return null;
        }
        go.transform.SetParent(parent, false);
        var pos = GetPosByDestId(destId);
        go.transform.localPosition = pos;
        var obj = new SceneEffect() {
            Effectid = effectId,
            Effect = go,
            OnlyId = onlyId,
        };
        _sceneEffect.Add(obj);
        var anim = go.GetComponentInChildren<Animator>();
        if (anim != null && anim.runtimeAnimatorController != null) {
            var runtimeAnim = anim.runtimeAnimatorController;
            if (runtimeAnim != null && runtimeAnim.animationClips.Length > 0) {
                effTs = runtimeAnim.animationClips[0].length;
            }
        }
        return go;
    }

    private void RemoveInWaitList(int onlyId) {
        _waitToRemove.Remove(onlyId);
    }

    private bool IsWaitToRemove(int onlyId) {
        return _waitToRemove.Contains(onlyId);
    }

    /// <summary>
    /// Removes only the most recently added effect with this onlyId.
    /// </summary>
    private bool TryRemoveEffect(int onlyId) {
        for (int i = _sceneEffect.Count - 1; i >= 0; i--) {
            var obj = _sceneEffect[i];
            if (obj.OnlyId == onlyId) {
                BattleEffectSystem.Instance.RemoveEffect(obj.Effectid, obj.Effect);
                _sceneEffect.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public void RemoveEffect(int onlyId) {
        if (!TryRemoveEffect(onlyId)) {
            _waitToRemove.Add(onlyId);
        }
    }

    /// <summary>
    /// destId 1 gives (16,2,1), destId 2 gives (-16,2,-1), and any other value gives the parent's
    /// origin.
    /// </summary>
    private Vector3 GetPosByDestId(int destId) {
        if (destId == 1) {
            return new Vector3(16f, 2f, 1f);
        }
        if (destId == 2) {
            return new Vector3(-16f, 2f, -1f);
        }
        return Vector3.zero;
    }
}
