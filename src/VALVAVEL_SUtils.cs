/*
 * Static helpers for a weighted random index, short count text and an in-place shuffle; the random
 * ones draw from Unity's Random.
 */
using System.Collections.Generic;
using System.Globalization;

public static class VALVAVEL_SUtils
{
    /// <summary>
    /// A random index, each one as likely as its weight.
    /// </summary>
    public static int Choose(float[] probs)
    {
        float total = 0;
        foreach (float p in probs)
        {
            total += p;
        }
        // Weights {1, 3} give a total of 4, and a point of 2.5 passes index 0 (2.5 - 1 = 1.5) and
        // lands in index 1.
        float point = UnityEngine.Random.Range(0f, total);
        for (int i = 0; i < probs.Length; i++)
        {
            if (point < probs[i])
            {
                return i;
            }
            point -= probs[i];
        }
        // Reached when the point equals the total, which Random.Range can return for floats, or
        // when all weights are 0; an empty array gives -1.
        return probs.Length - 1;
    }

    /// <summary>
    /// A short count: 950 stays 950, 1500 gives 1.5K and 2300000 gives 2.3M.
    /// </summary>
    public static string FormatText(double value)
    {
        if (value >= 1000000)
        {
            return (value / 1000000).ToString("0.#", CultureInfo.InvariantCulture) + "M";
        }
        if (value >= 1000)
        {
            return (value / 1000).ToString("0.#", CultureInfo.InvariantCulture) + "K";
        }
        return value.ToString("0", CultureInfo.InvariantCulture);
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // Random.Range for ints excludes its maximum, so j runs from 0 to i and an item may
            // stay in place.
            int j = UnityEngine.Random.Range(0, i + 1);
            T aux = list[i];
            list[i] = list[j];
            list[j] = aux;
        }
    }
}
