// Replacement of the NGUI interface library: NGUITools.AddChild and
// NGUIMath.CalculateRelativeWidgetBounds.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under parent at local position zero, no rotation, scale one and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}

public static class NGUIMath
{
    /// <summary>The bounds, in the space of the transform, of the active widgets on it and under it (each width x height centred on its position); zero bounds if there are none.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo)
    {
        bool any = false;
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget widget in relativeTo.GetComponentsInChildren<UIWidget>())
        {
            if (!widget.enabled)
            {
                continue;
            }
            float x = widget.width / 2f;
            float y = widget.height / 2f;
            Vector3[] corners = { new Vector3(-x, -y, 0f), new Vector3(x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f) };
            foreach (Vector3 corner in corners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(widget.transform.TransformPoint(corner));
                if (!any)
                {
                    bounds = new Bounds(p, Vector3.zero);
                    any = true;
                }
                else
                {
                    bounds.Encapsulate(p);
                }
            }
        }
        return bounds;
    }
}
