using System;

/// <summary>
/// An array-backed list without bounds checks against Count or version tracking.
/// </summary>
public class FastList<T>
{
    private T[] items;
    private int count;

    public FastList(int capacity = 16)
    {
        items = new T[Math.Max(capacity, 1)];
    }

    public int Count
    {
        get { return count; }
    }

    public T this[int index]
    {
        get { return items[index]; }
        set { items[index] = value; }
    }

    public void Add(T item)
    {
        if (count == items.Length)
        {
            Array.Resize(ref items, items.Length * 2);
        }
        items[count++] = item;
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
