// Replacement of the Perlin noise class of the engine's procedural examples: 3D gradient noise
// on a lattice of pseudo-random gradients, about -1..1, smooth and 0 at the lattice points.
using UnityEngine;

public class Perlin
{
    readonly int[] permutation = new int[512];

    /// <summary>Every instance has the same lattice (shuffled with a fixed seed, leaving the engine's Random alone); callers offset the coordinates to decorrelate.</summary>
    public Perlin()
    {
        System.Random random = new System.Random(1234);
        int[] p = new int[256];
        for (int i = 0; i < 256; i++)
        {
            p[i] = i;
        }
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int swap = p[i];
            p[i] = p[j];
            p[j] = swap;
        }
        for (int i = 0; i < 512; i++)
        {
            permutation[i] = p[i & 255];
        }
    }

    public float Noise(float x, float y, float z)
    {
        int xi = Mathf.FloorToInt(x);
        int yi = Mathf.FloorToInt(y);
        int zi = Mathf.FloorToInt(z);
        x -= xi;
        y -= yi;
        z -= zi;
        xi &= 255;
        yi &= 255;
        zi &= 255;
        float u = Fade(x);
        float v = Fade(y);
        float w = Fade(z);
        int a = permutation[xi] + yi;
        int aa = permutation[a] + zi;
        int ab = permutation[a + 1] + zi;
        int b = permutation[xi + 1] + yi;
        int ba = permutation[b] + zi;
        int bb = permutation[b + 1] + zi;
        float near = Lerp(v,
            Lerp(u, Gradient(permutation[aa], x, y, z), Gradient(permutation[ba], x - 1f, y, z)),
            Lerp(u, Gradient(permutation[ab], x, y - 1f, z), Gradient(permutation[bb], x - 1f, y - 1f, z)));
        float far = Lerp(v,
            Lerp(u, Gradient(permutation[aa + 1], x, y, z - 1f), Gradient(permutation[ba + 1], x - 1f, y, z - 1f)),
            Lerp(u, Gradient(permutation[ab + 1], x, y - 1f, z - 1f), Gradient(permutation[bb + 1], x - 1f, y - 1f, z - 1f)));
        return Lerp(w, near, far);
    }

    // 6t^5 - 15t^4 + 10t^3: flat at 0 and 1, so the noise is smooth across lattice cells.
    static float Fade(float t)
    {
        return t * t * t * (t * (t * 6f - 15f) + 10f);
    }

    static float Lerp(float t, float a, float b)
    {
        return a + t * (b - a);
    }

    // The dot product of the offset with one of the 12 cube-edge directions picked by the hash.
    static float Gradient(int hash, float x, float y, float z)
    {
        int h = hash & 15;
        float u = h < 8 ? x : y;
        float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
        return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
    }
}
