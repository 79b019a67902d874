/*
 * A fixed table of width and height pairs, one row per resolution.
 */
using UnityEngine;

public static class Resolutions {
    public static int[,] resolutions = new[,] {
        {800,600},
        {1200,600}
    };


}
