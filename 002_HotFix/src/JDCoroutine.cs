/*
 * Runs IEnumerator coroutines for GameObjects without a MonoBehaviour, advancing each one step per
 * CoroutineUpdate call in start order. Each coroutine is a pooled pair of target object and
 * enumerator. StartCoroutine appends a pair and makes sure the object has a JDBehaviourBridge.
 * Stopping by object removes pairs at once, or, during an update pass, nulls their enumerators so
 * the pass collects them. A yielded IEnumerator nests: the inner one runs to its end before the
 * outer one advances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JDCoroutine
{
    private static JDCoroutine _instance;

    public static JDCoroutine Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new JDCoroutine();
            }
            return _instance;
        }
    }
    
    public static void Destroy()
    {
        if(_instance != null)
            _instance.Clear();
        _instance = null;
    }

    internal class JDCoroutinePair
    {
        public GameObject Target;
        public IEnumerator Enumerator;
    }

    private readonly List<JDCoroutinePair> updatePairs = new List<JDCoroutinePair>(16);//list支持索引，可遍历协程数组
    private readonly List<int> removeIndexes = new List<int>(8);//需要移除的索引数组
    private bool updating;//遍历期间只标记，不直接移除

    private readonly ObjectPool<JDCoroutinePair> coroutinePairPool = new ObjectPool<JDCoroutinePair>(PairCreate,
        null, OnPairPush);

    public static IEnumerator Delay(float delay, System.Action callback)
    {
        yield return new _WaitForSeconds(delay);
        if (callback != null)
        {
            callback();
        }
    }

    public static IEnumerator PerformInNextFrame(System.Action callback)
    {
        yield return null;
        if (callback != null)
        {
            callback();
        }
    }

    #region 对象池

    private static JDCoroutinePair PairCreate()
    {
        return new JDCoroutinePair();
    }

    private static void OnPairPush(JDCoroutinePair pair)
    {
        // Clearing both fields when a pair returns to the pool keeps idle pairs from holding the
        // object and the enumerator.
        pair.Target = null;
        pair.Enumerator = null;
    }

    #endregion

    #region 协程逻辑

    private void RemoveCoroutinePair(int i)
    {
        coroutinePairPool.Push(updatePairs[i]);
        updatePairs.RemoveAt(i);
    }

    private void AddCoroutine(GameObject go, IEnumerator enumerator)
    {
        var pair = coroutinePairPool.Get();
        pair.Target = go;
        pair.Enumerator = enumerator;
        updatePairs.Add(pair);
    }

    private void RemoveCoroutine(GameObject go, IEnumerator enumerator)
    {
        //必须倒序循环
        for (int i = updatePairs.Count - 1; i >= 0; i--)
        {
            if (updatePairs[i].Enumerator == enumerator)
            {
                RemoveCoroutinePair(i);
            }
        }
    }

    private void RemoveCoroutinesOfGameObject(GameObject go)
    {
        //必须倒序循环
        for (int i = updatePairs.Count - 1; i >= 0; i--)
        {
            if (updatePairs[i].Target == go)
            {
                // During a pass, RemoveAt would shift indexes already recorded in removeIndexes.
                // The enumerator is therefore only nulled, and the pass removes the pair.
                if (updating) updatePairs[i].Enumerator = null;
                else RemoveCoroutinePair(i);
            }
        }
    }

    public void StartCoroutine(GameObject go, IEnumerator enumerator)
    {
        AddCoroutine(go, enumerator);
        //保证有"行为管理器"
        JDBehaviourManager.Instance.TryInitBridge(go);
    }

    public void StopCoroutines(GameObject go)
    {
        RemoveCoroutinesOfGameObject(go);
    }

    // 核心功能：参考自Unity的协程嵌套
    // 如果子任务的Current返回的是另一个子任务，则递归执行最深层的子任务
    // 只有当前子任务执行完毕后才执行父任务
    // 比如：子任务1 的Current是子任务2，则执行顺序是：子2孙1 => 子2父 => 子1父
    private bool MoveNext(IEnumerator subTask)
    {
        // Any yielded value that is not an IEnumerator, such as null, just waits one step; only
        // IEnumerator values nest. If A yields B, each step advances B until B.MoveNext returns
        // false, and that same step then advances A.
        var current = subTask.Current;
        if (current is IEnumerator)
        {
            if (MoveNext(current as IEnumerator))
            {
                return true;
            }
        }
        if (subTask.MoveNext())
        {
            return true;
        }
        return false;
    }

    public void CoroutineUpdate()
    {
        // 前提：game object路线必定存在JDBehaviourBridge，因为`StartCoroutine`会内置调用：
        // JDBehaviourManager.Instance.TryInitBridge(go);
        // 依赖 JDBehaviourBridge.Update -> JDBehaviourManager.Update. 
        // 所以，协程的update不应归类在behaviour生命周期管理下
        // 因为是直接存储IEnumerator，所以删除的时候不会删错

        // 在updatePairs中遍历协程数组是为了保证每个gameObject的顺序
        // 但是多个协程存在嵌套（协程A中返回协程B）时由于协程自身无法访问协程数组，无法移除当前正在执行的协程
        // 所以只能遍历时维护removeIndexes，并最终批量清理选中的协程
        updating = true;
        // n is read once, so coroutines started by callbacks during the pass are appended past n
        // and first step on the next call.
        for (int i = 0, n = updatePairs.Count; i < n; i++)
        {
            var item = updatePairs[i].Enumerator;
            if (item == null || !MoveNext(item))
            {
                removeIndexes.Add(i);
            }
        }
        updating = false;

        if (removeIndexes.Count > 0)
        {
            // Indexes were added in rising order, so removing from the end keeps the earlier ones
            // valid. For [1, 3], index 3 goes first, then 1.
            for (int i = removeIndexes.Count - 1; i >= 0; i--)
            {
                RemoveCoroutinePair(removeIndexes[i]);
            }
            removeIndexes.Clear();
        }
    }

    #endregion

    private void Clear()
    {
        // Every pair goes back to the pool before the list is emptied.
        for (int i = updatePairs.Count - 1; i >= 0; i--)
        {
            coroutinePairPool.Push(updatePairs[i]);
        }
        updatePairs.Clear();
        removeIndexes.Clear();
    }
}
