using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Views made from one template. GetAItem reuses a returned view or makes a new one; the views in
/// use are indexed in the order they were taken. Retrive leaves a gap until UpdateIndex closes it.
/// </summary>
public class VesselPool<T> where T : VesselBase, new()
{
    private readonly GameObject template;
    private readonly List<T> used = new List<T>();
    private readonly Queue<T> free = new Queue<T>();

    /// <param name="hideTemplate">Deactivates the template, so new views start hidden until Active.</param>
    public VesselPool(GameObject template, bool hideTemplate)
    {
        this.template = template;
        if (hideTemplate) template.SetActive(false);
    }

    public int Length => used.Count;

    public T this[int index] => used[index];

    public T GetAItem()
    {
        T item;
        if (free.Count > 0)
        {
            item = free.Dequeue();
        }
        else
        {
            item = new T();
            item.SetValue(template);
        }
        used.Add(item);
        return item;
    }

    /// <summary>
    /// Hides the view and returns it for reuse; a view not in use is ignored.
    /// </summary>
    public void Retrive(T item)
    {
        int index = used.IndexOf(item);
        if (index < 0) return;
        item.Disable();
        used[index] = null;
        free.Enqueue(item);
    }

    public void UpdateIndex()
    {
        used.RemoveAll(item => item == null);
    }

    /// <summary>
    /// Hides and returns every view in use.
    /// </summary>
    public void Clear()
    {
        foreach (T item in used)
        {
            if (item == null) continue;
            item.Disable();
            free.Enqueue(item);
        }
        used.Clear();
    }
}
