/*
 * Keeps items in a binary heap stored in an array, so Top and Pop return the item the comparer
 * ranks highest, which by default is the largest under Comparer<T>.Default. Push stores at the end
 * and sifts up; Pop moves the last item to the root and sifts down. Items that compare equal come
 * out in no fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// 优先队列
/// </summary>
/// <typeparam name="T"></typeparam>
public class PriorityQueue<T>
{

    private IComparer<T> comparer;
    //节点数
    public int Count { get; private set; }
    private T[] heap;

    //------------------基本函数--------------
    public PriorityQueue(): this(default(IComparer<T>))
    {
        
    }

    public PriorityQueue(int capacity) : this(capacity, default(IComparer<T>))
    {
        
    }

    public PriorityQueue(IComparer<T> comparer): this(16, comparer)  {  }

    public PriorityQueue(int capacity, IComparer<T> comparer) {
        this.comparer = comparer ?? Comparer<T>.Default;
        this.heap = new T[capacity];
        
    }
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < Count; ++i)
            sb.Append(heap[i] != null?heap[i].ToString():null).Append("|"); 
        return sb.ToString();
    }

    /// <summary>
    /// 增加一个元素
    /// </summary>
    /// <param name="v"></param>
    public void Push(T v)
    {
        if (Count >= heap.Length) {
            // Doubling, or going to 1 when the capacity was 0, keeps pushes amortized constant.
            Array.Resize(ref heap, Math.Max(1, Count*2));
        }
        heap[Count] = v;
        SiftUp(Count++);
    }

    /// <summary>
    /// 弹出顶部元素
    /// </summary>
    /// <returns></returns>
    public T Pop()
    {
        T v = Top();
        heap[0] = heap[--Count];
        if (Count > 0)
            SiftDown(0);
        return v;
    }

    /// <summary>
    /// 查看顶部元素
    /// </summary>
    /// <returns></returns>
    public T Top()
    {
        if (Count > 0)
            return heap[0];
        else
            throw new Exception("the queue is empty");
    }

    //清空
    public void Clear()
    {
        Count = 0;
        heap.Initialize();
    }

    
    void SiftUp(int n)
    {
        var v = heap[n];
        // The parent of n is n/2, so slot 0 has the single child slot 1, and from there slot k has
        // children 2k and 2k+1; for example, slot 5 rises through slots 2 and 1 to slot 0.
        int pid = n/2;
        for (; n > 0 && comparer.Compare(v, heap[pid]) > 0; n=pid, pid/=2)
            heap[n] = heap[pid];
        heap[n] = v;
    }

    private void SiftDown(int n)
    {
        var v = heap[n];
        // At n=0 the first candidate is slot 0 itself, so only slot 1 can challenge the root.
        for (var cid = n*2; cid < Count; n=cid, cid *=2)
        {
            if (cid + 1 < Count && comparer.Compare(heap[cid+1], heap[cid]) > 0)
                cid++;
            if (comparer.Compare(v, heap[cid]) >= 0)
                break;
            heap[n] =  heap[cid];
        }
        heap[n] = v;
    }
}
