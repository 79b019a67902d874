// Stand-in for the Exploder mesh shattering library: no fragments are made; an explosion removes
// the objects tagged "Exploder" within its radius.
using System.Diagnostics;
using UnityEngine;

public class ExploderObject : MonoBehaviour
{
    public enum ExplosionState
    {
        ExplosionStarted,
        ExplosionFinished
    }

    public delegate void OnExplosion(float timeMS, ExplosionState state);

    public float Radius = 10f;
    public int TargetFragments = 30;
    public float Force = 30f;

    public void Explode()
    {
        Explode(null);
    }

    /// <summary>Destroys the active objects tagged "Exploder" whose centroid is within Radius of this object, then calls callback(time taken in ms, ExplosionFinished).</summary>
    public void Explode(OnExplosion callback)
    {
        Stopwatch watch = Stopwatch.StartNew();
        Vector3 center = transform.position;
        foreach (GameObject target in GameObject.FindGameObjectsWithTag("Exploder"))
        {
            if (target != gameObject && Vector3.Distance(ExploderUtils.GetCentroid(target), center) <= Radius)
            {
                Destroy(target);
            }
        }
        if (callback != null)
        {
            callback((float)watch.Elapsed.TotalMilliseconds, ExplosionState.ExplosionFinished);
        }
    }
}

public class ExploderOption : MonoBehaviour
{
    /// <summary>The UV rectangle of the cut faces (unused here).</summary>
    public Vector4 CrossSectionUV;
}

public static class ExploderUtils
{
    /// <summary>The centre of the bounds of the object's renderers (its own and its children's), or its position if it has none.</summary>
    public static Vector3 GetCentroid(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return go.transform.position;
        }
        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return bounds.center;
    }
}
