/*
 * Draws connection lines between two transforms and keeps their endpoints current. Levels 1 and 2
 * come from two local prefab pools, and level 3 is effect 35 from BattleEffectSystem. Live lines
 * are tracked as LineEffect records that Update refreshes each frame while any exist. A removal
 * that arrives before its matching show is stored and cancels that later show, so the order of the
 * two calls does not matter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LineEffectSupport {
    private const string _lineEff1 = "Battle/PFB_Captain_Skill_CloseConnection2";
    private const string _lineEff2 = "Battle/PFB_Captain_Skill_Chain2";
    /// <summary>
    /// True only while at least one line is live, which lets Update return early.
    /// </summary>
    private bool needUpdateLine = false;
    private readonly Dictionary<int, ObjectPool<GameObject>> _lineDic = new Dictionary<int, ObjectPool<GameObject>>();

    private readonly List<LineEffect> _lineEffect = new List<LineEffect>();
    /// <summary>
    /// Removal requests with no live match, keyed by level plus both transforms.
    /// </summary>
    private List<LineEffect> _waitToRemove = new List<LineEffect>();

    public LineEffectSupport(Transform poolLayer) {
        // The Get callback activates a reused object that was deactivated when pushed.
        _lineDic[1] = new ObjectPool<GameObject>(() => { return JDResources.LoadInstance<GameObject>(_lineEff1); }, (info) => { info.gameObject.SetActive(true); },
            (info) => {
                info.gameObject.transform.SetParent(poolLayer, false);
                info.gameObject.SetActive(false);
            });
        _lineDic[2] = new ObjectPool<GameObject>(() => { return JDResources.LoadInstance<GameObject>(_lineEff2); }, (info) => { info.gameObject.SetActive(true); },
            (info) => {
                info.gameObject.transform.SetParent(poolLayer, false);
                info.gameObject.SetActive(false);
            });
    }

    /// <summary>
    /// Returns null for any level other than 1, 2 or 3, and callers must handle that.
    /// </summary>
    public GameObject GetLineEffect(int effectLv) {
        if (effectLv == 3) {
            return BattleEffectSystem.Instance.GetEffect(35);
        }
        if (_lineDic.ContainsKey(effectLv)) {
            return _lineDic[effectLv].Get();
        }
        return null;
    }

    public void PushLineEffect(GameObject go, int effectLv) {
        if (effectLv == 3) {
            BattleEffectSystem.Instance.RemoveEffect(35, go);
            return;
        }
        if (!_lineDic.ContainsKey(effectLv)) {
            return;
        }
        _lineDic[effectLv].Push(go);
    }

    /// <summary>
    /// Returns every live line to where it came from, then destroys the idle objects in the local
    /// pools. Level 3 objects are handed back to BattleEffectSystem instead.
    /// </summary>
    public void Clear() {
        needUpdateLine = false;
        for (int i = _lineEffect.Count - 1; i >= 0; i--) {
            PushLineEffect(_lineEffect[i].Effect, _lineEffect[i].EffectLv);
            _lineEffect.RemoveAt(i);
        }
        foreach (var pool in _lineDic.Values) {
            int count = pool.count;
            for (int i = 0; i < count; i++) {
                UnityEngine.Object.Destroy(pool.Get().gameObject);
            }
        }
    }

    public class LineEffect {
        public int EffectLv;
        public GameObject Effect;
        public Transform Start;
        public Transform End;
    }

    /// <summary>
    /// Writes both endpoints into every LineRenderer under each effect, so the line follows moving
    /// transforms.
    /// </summary>
    public void Update() {
        //只用于连线跟随移动
        if (!needUpdateLine) {
            return;
        }
        for (int i = 0; i < _lineEffect.Count; i++) {
            var obj = _lineEffect[i];
            var transformA = obj.Start;
            var transformB = obj.End;
            var effecDrawRopes = obj.Effect.transform.GetComponentsInChildren<LineRenderer>();
            for (int j = 0; j < effecDrawRopes.Length; j++) {
                effecDrawRopes[j].SetPosition(0, transformA.position);
                effecDrawRopes[j].SetPosition(1, transformB.position);
            }
        }
    }

    public void ShowLineEffect(int effectLv, Transform transformA, Transform transformB, Transform parent) {
        // A removal that came earlier is used up here, and no line is shown.
        if (IsWaitToRemove(effectLv, transformA, transformB)) {
            RemoveWaitList(effectLv, transformA, transformB);
            return;
        }
        var go = GetLineEffect(effectLv);
        if (go == null) {
            return;
        }
        go.transform.SetParent(parent, false);
        var obj = new LineEffect() {
            EffectLv = effectLv,
            Effect = go,
            Start = transformA,
            End = transformB,
        };
        _lineEffect.Add(obj);
        needUpdateLine = true;
    }

    /// <summary>
    /// Removes every matching pending entry, not just the first.
    /// </summary>
    private void RemoveWaitList(int effectLv, Transform transformA, Transform transformB) {
        for (int i = _waitToRemove.Count - 1; i >= 0; i--) {
            var lineEffect = _waitToRemove[i];
            if (lineEffect.EffectLv == effectLv && lineEffect.Start == transformA && lineEffect.End == transformB) {
                _waitToRemove.RemoveAt(i);
            }
        }
    }

    private bool IsWaitToRemove(int effectLv, Transform transformA, Transform transformB) {
        for (int i = 0; i < _waitToRemove.Count; i++) {
            var lineEffect = _waitToRemove[i];
            if (lineEffect.EffectLv == effectLv && lineEffect.Start == transformA && lineEffect.End == transformB) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes only the most recently added match, and clears needUpdateLine once no live lines
    /// remain.
    /// </summary>
    private bool TryRemoveLineEffect(int effectLv, Transform transformA, Transform transformB) {
        for (int i = _lineEffect.Count - 1; i >= 0; i--) {
            var lineEffect = _lineEffect[i];
            if (lineEffect.EffectLv == effectLv && lineEffect.Start == transformA && lineEffect.End == transformB) {
                PushLineEffect(lineEffect.Effect, effectLv);
                _lineEffect.RemoveAt(i);
                needUpdateLine = _lineEffect.Count > 0;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// If nothing is live to remove, the request is stored so the matching ShowLineEffect is
    /// skipped.
    /// </summary>
    public void RemoveLineEffect(int effectLv, Transform transformA, Transform transformB) {
        if (!TryRemoveLineEffect(effectLv, transformA, transformB)) {
            var lineEffect = new LineEffect() {
                EffectLv = effectLv,
                Start = transformA,
                End = transformB,
            };
            _waitToRemove.Add(lineEffect);
        }
    }
}
