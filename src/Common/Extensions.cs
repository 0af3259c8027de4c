/*
 * Small helpers: change only the x of a local position, and pick or remove list elements.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static void AddLocalPositionX(this Transform transform, float x)
    {
        // localPosition returns a copy of the struct, so the copy is changed and then written
        // back.
        var position = transform.localPosition;
        position.x += x;
        transform.localPosition = position;
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        var position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }
}

public static class ListExtensions
{
    public static T PickRandom<T>(this List<T> list)
    {
        // The upper bound is exclusive, giving an index from 0 to Count - 1. An empty list throws.
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Removes and returns the first element.
    /// </summary>
    public static T PopFirst<T>(this List<T> list)
    {
        var first = list[0];
        list.RemoveAt(0);
        return first;
    }
}
