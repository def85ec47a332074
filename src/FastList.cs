using System;
using System.Threading;

/// <summary>
/// An array-backed list without bounds checks against Count or version tracking.
/// </summary>
public class FastList<T>
{
    private T[] items;
    private int count;

    public FastList()
    {
        items = new T[16];
    }

    public int Count
    {
        get
        {
            return count;
        }
    }

    public T this[int index]
    {
        get
        {
            return items[index];
        }
    }

    public void Add(T item)
    {
        if (count == items.Length)
        {
            Array.Resize(ref items, items.Length * 2);
        }
        // Count grows only after the item is stored, so a reader on another thread (pongs are
        // handled on the receive thread) never sees an empty slot below Count.
        items[count] = item;
        Volatile.Write(ref count, count + 1);
    }

    public void RemoveAt(int index)
    {
        count--;
        if (index < count)
        {
            Array.Copy(items, index + 1, items, index, count - index);
        }
        items[count] = default(T);
    }
}
