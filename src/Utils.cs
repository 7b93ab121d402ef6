/*
 * Small helpers shared by the gameplay code.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// A random whole number from min to max, both included.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    public static void Shuffle<T>(ref List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    /// <summary>
    /// Casts a ray from one point to another and reports the first thing between them.
    /// </summary>
    public static bool Raycast(Vector3 from, Vector3 to, ref RaycastHit hit)
    {
        return Physics.Raycast(from, to - from, out hit, Vector3.Distance(from, to));
    }

    /// <summary>
    /// Sum of the squared lengths of a path's legs, the measure NewAI compares against squared distances.
    /// </summary>
    public static float sqrMagnitude(this Vector3[] corners)
    {
        float sum = 0f;
        for (int i = 1; i < corners.Length; i++)
            sum += (corners[i] - corners[i - 1]).sqrMagnitude;
        return sum;
    }

    /// <summary>
    /// Saves an asset in the editor; a built game has nothing to save.
    /// </summary>
    public static void Save(this ScriptableObject asset)
    {
    }
}
