/*
 * An ordered list that QueueAction works through front to back.
 */
using System.Collections.Generic;

public class ArrayDictionary<T>
{
    private List<T> list = new List<T>();

    public int Count
    {
        get { return list.Count; }
    }

    /// <summary>
    /// Returns the backing list itself, not a copy, so edits made through it change Count.
    /// </summary>
    public List<T> GetList()
    {
        return list;
    }

    public void Add(T t)
    {
        list.Add(t);
    }

    /// <summary>
    /// Drops only the first item equal to t; when nothing matches, the list stays as it was.
    /// </summary>
    public void Remove(T t)
    {
        list.Remove(t);
    }

    public void RemoveAt(int index)
    {
        list.RemoveAt(index);
    }

    public void Clear()
    {
        list.Clear();
    }
}
