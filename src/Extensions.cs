/*
 * Adds an in-place array shuffle for System.Random and a way to destroy all children of a
 * Transform.
 */
using UnityEngine;

internal static class RandomExtensions
{
    public static void Shuffle<T>(this System.Random rng, T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            // Next(n--) picks k in [0, n) before n drops; for length 3 it swaps index 2 with k in
            // 0..2, then index 1 with k in 0..1.
            int k = rng.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
}

public static class TransformExtensions
{
    public static void DestroyChildren(this Transform trans)
    {
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(trans.GetChild(i).gameObject);
        }
        // Object.Destroy only takes effect later in the frame, so detaching empties childCount
        // right away.
        trans.DetachChildren();
    }
}
