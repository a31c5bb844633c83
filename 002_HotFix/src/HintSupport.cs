/*
 * Runs every battle popup: damage, heal, buff and captain head. Each kind has an object pool and a
 * list of live instances. The Show methods take an instance from the pool, start it and spread out
 * earlier live instances that share the same uuid. Update must be called every frame. It returns
 * finished instances to their pools and keeps buffs and heads following their targets. Clear
 * destroys only the instances sitting idle in the pools.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HintSupport {
    private Transform _hintLayer;
    private Transform _poolLayer;

    private const string HintDmgPath = "HintDmg";
    private const string HintHealPath = "HintHeal";
    private const string HintBuffPath = "HintBuff";
    private const string HintHeroHead = "HintHead";

    /// <summary>
    /// Each pool gets a factory that loads the prefab and wraps it, a callback that readies an
    /// instance for display, and a callback that parks it.
    /// </summary>
    private readonly ObjectPool<HintBattleDmg> dmgHintPool;
    private readonly ObjectPool<HintBattleHeal> healHintPool;
    private readonly ObjectPool<HintBattleBuff> buffHintPool;
    private readonly ObjectPool<HintHeroHead> captHintPool;

    /// <summary>
    /// These lists hold live popups only. Update removes an entry in the same step that it pushes
    /// the entry back to its pool.
    /// </summary>
    private readonly List<HintBattleDmg> _dmgHintList = new List<HintBattleDmg>();
    private readonly List<HintBattleHeal> _healHintList = new List<HintBattleHeal>();
    private readonly List<HintBattleBuff> _buffHintList = new List<HintBattleBuff>();
    private readonly List<HintHeroHead> _captHintList = new List<HintHeroHead>();

    /// <summary>
    /// Damage and heal popups go under hintLayer, buffs and heads go under buffHintLayer, and every
    /// parked instance goes under poolLayer in a deactivated state.
    /// </summary>
    public HintSupport(Transform hintLayer, Transform buffHintLayer, Transform poolLayer) {
        _hintLayer = hintLayer;
        _poolLayer = poolLayer;

        dmgHintPool = new ObjectPool<HintBattleDmg>(() => new HintBattleDmg(JDResources.LoadInstance<GameObject>
            (HintDmgPath)), hint => {
            // IsDone is still true from the previous run's kill callback, so it must be cleared or
            // Update would recycle the hint at once.
            hint.IsDone = false;
            hint.transform.SetParent(_hintLayer, false);
            hint.gameObject.SetActive(true);
        }, hint => {
            hint.transform.SetParent(_poolLayer, false);
            hint.gameObject.SetActive(false);
        });
        healHintPool = new ObjectPool<HintBattleHeal>(() => new HintBattleHeal(JDResources.LoadInstance<GameObject>(HintHealPath)), hint => {
            hint.IsDone = false;
            hint.transform.SetParent(_hintLayer, false);
            hint.gameObject.SetActive(true);
        }, hint => {
            hint.transform.SetParent(_poolLayer, false);
            hint.gameObject.SetActive(false);
        });
        buffHintPool = new ObjectPool<HintBattleBuff>(() => new HintBattleBuff(JDResources.LoadInstance<GameObject>(HintBuffPath)), hint => {
            hint.IsDone = false;
            hint.transform.SetParent(buffHintLayer, false);
            hint.gameObject.SetActive(true);
        }, hint => {
            hint.transform.SetParent(_poolLayer, false);
            hint.gameObject.SetActive(false);
        });
        captHintPool = new ObjectPool<HintHeroHead>(() => new HintHeroHead(JDResources.LoadInstance<GameObject>(HintHeroHead)), hint => {
            hint.IsDone = false;
            hint.transform.SetParent(buffHintLayer, false);
            hint.gameObject.SetActive(true);
        }, hint => {
            hint.transform.SetParent(_poolLayer, false);
            hint.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Each list is walked backwards so that RemoveAt does not shift entries that have not been
    /// checked yet.
    /// </summary>
    public void Update() {
        for (int i = _dmgHintList.Count - 1; i >= 0; --i) {
            if (_dmgHintList[i].IsDone) {
                dmgHintPool.Push(_dmgHintList[i]);
                _dmgHintList.RemoveAt(i);
            }
        }
        for (int i = _healHintList.Count - 1; i >= 0; --i) {
            if (_healHintList[i].IsDone) {
                healHintPool.Push(_healHintList[i]);
                _healHintList.RemoveAt(i);
            }
        }
        for (int i = _buffHintList.Count - 1; i >= 0; --i) {
            var go = _buffHintList[i];
            if (go.IsDone) {
                buffHintPool.Push(_buffHintList[i]);
                _buffHintList.RemoveAt(i);
            } else {
                // Live buffs and heads are repositioned every frame, so this Update has to run
                // once per frame while they are shown.
                go.UpdatePos();
            }
        }
        for (int i = _captHintList.Count - 1; i >= 0; --i) {
            var go = _captHintList[i];
            if (go.IsDone) {
                captHintPool.Push(_captHintList[i]);
                _captHintList.RemoveAt(i);
            } else {
                go.UpdatePos();
            }
        }
    }

    /// <summary>
    /// The new hint is started before the spacing runs and added to the list after it, so it is
    /// compared against the older hints but never moved itself.
    /// </summary>
    public void ShowDmg(Vector3 worldPos, string text, int uuid, int damageType) {
        var go = dmgHintPool.Get();
        go.uuid = uuid;
        go.ShowDmg(worldPos, text, damageType);
        MoveRunningHintDmg(go);
        _dmgHintList.Add(go);
    }

    /// <summary>
    /// Only the newest older hint with the same uuid is compared. If it sits less than 26 units
    /// above the new one, every older hint with that uuid is pushed up by the shortfall. For
    /// example, older y 110 and new y 100 give delta 10, so each older hint moves up 16 and right
    /// 4.
    /// </summary>
    private void MoveRunningHintDmg(HintBattleDmg newOne) {
        var allRunningHint = ListPool<HintBattleDmg>.Get();
        for (int i = 0; i < _dmgHintList.Count; ++i) {
            var go = _dmgHintList[i];
            if (go.uuid == newOne.uuid) {
                allRunningHint.Add(go);
            }
        }
        if (allRunningHint.Count > 0) {
            float delta = allRunningHint[allRunningHint.Count - 1].Root.localPosition.y - newOne.Root.localPosition.y;
            if (delta < 26) {
                for (int i = 0; i < allRunningHint.Count; i++) {
                    allRunningHint[i].MoveDeltaY(26 - delta);
                }
            }
        }
        ListPool<HintBattleDmg>.Release(allRunningHint);
    }

    /// <summary>
    /// The buff hint takes the ship transform rather than a position, and Update keeps calling its
    /// UpdatePos.
    /// </summary>
    public void ShowBuff(Transform shipTrans, string text, int uuid, int colorType) {
        var go = buffHintPool.Get();
        go.uuid = uuid;
        go.ShowBuff(shipTrans, text, colorType);
        MoveRunningHintBuff(go);
        _buffHintList.Add(go);
    }

    /// <summary>
    /// Allows one head per uuid: a repeat request restarts the existing head's timer and swaps its
    /// portrait instead of adding a second one.
    /// </summary>
    public void ShowHeroHead(Transform shipTrans, int cid, int uuid) {
        var head = HeroHeadIsShowing(uuid);
        if (head != null) {
            head.ReShowHead(shipTrans, cid, uuid);
            return;
        }

        var go = captHintPool.Get();
        go.ShowHeroHead(shipTrans, cid, uuid);
        _captHintList.Add(go);
    }

    public HintHeroHead HeroHeadIsShowing(int uuid) {
        //防止出现多个头像遮挡的情况
        for (int i = _captHintList.Count - 1; i >= 0; --i) {
            if (_captHintList[i].uuid == uuid) {
                return _captHintList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Buffs are not spaced by a measured gap. Every live buff with the same uuid just has
    /// PositionFlow called on it.
    /// </summary>
    private void MoveRunningHintBuff(HintBattleBuff newOne) {
        var allRunningHint = ListPool<HintBattleBuff>.Get();
        for (int i = 0; i < _buffHintList.Count; ++i) {
            var go = _buffHintList[i];
            if (go.uuid == newOne.uuid) {
                allRunningHint.Add(go);
            }
        }
        if (allRunningHint.Count > 0) {
            for (int i = 0; i < allRunningHint.Count; i++) {
                allRunningHint[i].PositionFlow();
            }
        }
        ListPool<HintBattleBuff>.Release(allRunningHint);
    }

    public void ShowHeal(Vector3 worldPos, string text, int uuid) {
        var go = healHintPool.Get();
        go.uuid = uuid;
        go.Show(worldPos, text);
        MoveRunningHintHeal(go);
        _healHintList.Add(go);
    }

    /// <summary>
    /// Same 26-unit spacing as damage hints, but MoveDeltaY on a heal hint shifts it left instead
    /// of right.
    /// </summary>
    private void MoveRunningHintHeal(HintBattleHeal newOne) {
        var allRunningHint = ListPool<HintBattleHeal>.Get();
        for (int i = 0; i < _healHintList.Count; ++i) {
            var go = _healHintList[i];
            if (go.uuid == newOne.uuid) {
                allRunningHint.Add(go);
            }
        }
        if (allRunningHint.Count > 0) {
            float delta = allRunningHint[allRunningHint.Count - 1].Root.localPosition.y - newOne.Root.localPosition.y;
            if (delta < 26) {
                for (int i = 0; i < allRunningHint.Count; i++) {
                    allRunningHint[i].MoveDeltaY(26 - delta);
                }
            }
        }
        ListPool<HintBattleHeal>.Release(allRunningHint);
    }

    /// <summary>
    /// Each count is read once before its loop, because Get changes the pool count while the loop
    /// empties it. Hints still in the live lists are not destroyed.
    /// </summary>
    public void Clear() {
        int count = dmgHintPool.count;
        for (int i = 0; i < count; i++) {
            UnityEngine.Object.Destroy(dmgHintPool.Get().gameObject);
        }
        count = healHintPool.count;
        for (int i = 0; i < count; i++) {
            UnityEngine.Object.Destroy(healHintPool.Get().gameObject);
        }
        count = buffHintPool.count;
        for (int i = 0; i < count; i++) {
            UnityEngine.Object.Destroy(buffHintPool.Get().gameObject);
        }
        count = captHintPool.count;
        for (int i = 0; i < count; i++) {
            UnityEngine.Object.Destroy(captHintPool.Get().gameObject);
        }
    }
}
