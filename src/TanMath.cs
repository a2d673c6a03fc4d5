/*
 * Static maths helpers: absolute value for float and int input, picking which of two points is
 * closer to a pivot, and filling an array with random integers.
 */
using UnityEngine;

public class TanMath
{
    public static float Abs(float number)
    {
        if (number < 0)
        {
            return -number;
        }
        else if (number > 0)
        {
            return number;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// The int version still returns a float.
    /// </summary>
    public static float Abs(int number)
    {
        if (number < 0)
        {
            return -number;
        }
        else if (number > 0)
        {
            return number;
        }
        else
        {
            return 0;
        }
    }
    
    public static Vector2 whichOneIsNearer(Vector2 a, Vector2 b, Vector2 pivot)
    {
        float aToPivotDist = Vector2.Distance(a, pivot);
        float bToPivotDist = Vector2.Distance(b, pivot);
        // On equal distances b is returned.
        if (aToPivotDist < bToPivotDist)
            return a;
        else
            return b;
    }
    public static int[] randomValues(int min, int max, int numberOfNumber)
    {
        int[] arr = new int[numberOfNumber];
        for (int i = 0; i < arr.Length; i++)
        {
            // UnityEngine.Random.Range with int arguments excludes max, so each value lies from
            // min to max − 1.
            arr[i] = Random.Range(min, max);
        }
        return arr;
    }
}
