/*
 * A fixed-capacity array whose additions and removals are queued, then applied in batches by
 * caller-supplied callbacks. DeferredAdd and DeferredRemove queue items, ignoring items already in
 * the same queue. ProcessAdded and ProcessRemoved pass each queued item, the backing array and the
 * current count to the matching callback. Count moves by one each time a callback returns true,
 * and the caller decides when each batch runs and in which order.
 */
using System;
using System.Collections.Generic;

public class DeferredPool<T> where T : class
{
    public int Count { get { return count; } }
    public int MaxCount { get { return pool.Length; } }

    /// <summary>
    /// The pool never writes to the array itself; each callback edits it and returns whether Count
    /// should change. The queues start with room for half of maxCount.
    /// </summary>
    public DeferredPool(int maxCount, Func<T, T[], int, bool> processAdd, Func<T, T[], int, bool> processRemove)
    {
        pool = new T[maxCount];
        deferredAdd = new List<T>(maxCount / 2);
        deferredRemove = new List<T>(maxCount / 2);
        this.processAdd = processAdd;
        this.processRemove = processRemove;
        count = 0;
    }

    /// <summary>
    /// Reads the raw array, so an index at or past Count returns whatever the callbacks left there,
    /// which is null until first written.
    /// </summary>
    public T this[int key]
    {
        get { return pool[key]; }
    }

    public void DeferredAdd(T toAdd)
    {
        if (deferredAdd.FindIndex(val => val == toAdd) == -1)
            deferredAdd.Add(toAdd);
    }

    public void DeferredRemove(T toRemove)
    {
        if (deferredRemove.FindIndex(val => val == toRemove) == -1)
            deferredRemove.Add(toRemove);
    }

    /// <summary>
    /// Count grows inside the loop, so each callback sees a count that includes items accepted
    /// earlier in the same batch.
    /// </summary>
    public void ProcessAdded()
    {
        if (deferredAdd.Count > 0)
        {
            foreach (var toAdd in deferredAdd)
            {
                if (processAdd(toAdd, pool, count))
                {
                    ++count;
                }
            }
            deferredAdd.Clear();
        }
    }

    public void ProcessRemoved()
    {
        if (deferredRemove.Count > 0)
        {
            foreach (var toRemove in deferredRemove)
            {
                if (processRemove(toRemove, pool, count))
                {
                    --count;
                }
            }
            deferredRemove.Clear();
        }
    }

    readonly T[] pool;
    readonly List<T> deferredAdd;
    readonly List<T> deferredRemove;

    readonly Func<T, T[], int, bool> processAdd;
    readonly Func<T, T[], int, bool> processRemove;
    int count;
}
