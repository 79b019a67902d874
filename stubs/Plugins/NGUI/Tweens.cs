// Replacement of the NGUI interface library: the tween components. While enabled a tween moves
// its factor toward the end of its direction over duration seconds of real time (a tween left
// enabled in a scene plays forward from the start) and disables itself when it gets there.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    float factor;
    float direction = 1f;

    public void PlayForward()
    {
        direction = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        direction = -1f;
        enabled = true;
    }

    void Update()
    {
        factor = duration > 0f ? Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / duration) : (direction > 0f ? 1f : 0f);
        OnUpdate(factor);
        if (factor == (direction > 0f ? 1f : 0f))
        {
            enabled = false;
        }
    }

    // Sets the animated value at the factor (0 = from, 1 = to).
    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float alpha = 1f;

    /// <summary>The current alpha; it is also set on the UIWidget of this object if there is one.</summary>
    public float value
    {
        get { return alpha; }
        set
        {
            alpha = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
