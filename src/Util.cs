/*
 * Holds static helpers: one fills a shared array with random offsets, the other flattens Vector3
 * points to Vector2.
 */
using System;
using UnityEngine;

public class Util : MonoBehaviour
{
    public static int length = 30;
    public static float[] randomArray;

    /// <summary>
    /// Reallocates randomArray at the current length on every call; because the int overload of
    /// Random.Range excludes its max, each entry is -3, -2 or -1.
    /// </summary>
    public static void RandomNum()
    {
        randomArray = new float[length];
        for (int i = 0; i < length; i++)
        {
            randomArray[i] = UnityEngine.Random.Range(-3, 0);
        }
    }

    /// <summary>
    /// Copies the x and y of each point and drops z; an empty input gives an empty array.
    /// </summary>
    public static Vector2[] ConvertArray(Vector3[] v3)
    {
        Vector2[] v2 = new Vector2[v3.Length];
        for (int i = 0; i < v3.Length; i++)
        {
            v2[i] = new Vector2(v3[i].x, v3[i].y);
        }

        return v2;
    }
}
