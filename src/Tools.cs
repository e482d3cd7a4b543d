/*
 * Cosine ease-in-out: inputs 0, 0.5 and 1 give 0, 0.5 and 1.
 */
using UnityEngine;

public class Tools
{

    public static float SmoothLerp(float lerp)
    {
        return 0.5f - Mathf.Cos(lerp * Mathf.PI) * 0.5f;
    }

}
