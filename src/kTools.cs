/*
 * Static helpers for inclusive random integers and for rounding vector components.
 */
using UnityEngine;

public static class kTools
{
    public static int Random(int minInclusive, int maxInclusive)
    {
        // The int overload of Range excludes its maximum, so Random(1, 6) calls Range(1, 7) and
        // returns 1 to 6.
        return UnityEngine.Random.Range(minInclusive, maxInclusive + 1);
    }

    public static Vector3 RoundToIntVector3(Vector3 org)
    {		
        // Halves round to the even integer, so 2.5 becomes 2.
        return new Vector3(Mathf.RoundToInt(org.x), Mathf.RoundToInt(org.y), Mathf.RoundToInt(org.z));
    }

    public static Vector4 RoundToIntVector4(Vector4 org)
    {
        return new Vector4(Mathf.RoundToInt(org.x), Mathf.RoundToInt(org.y), Mathf.RoundToInt(org.z), Mathf.RoundToInt(org.w));
    }
}
