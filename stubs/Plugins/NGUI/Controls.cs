// Replacement of the NGUI interface library: the controls. NGUI's camera sends "OnClick" to the
// object clicked; the host does the same with SendMessage("OnClick").
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool interactable = true;

    /// <summary>False when the button is disabled, made not interactable, or its collider is disabled; setting it also sets the collider's enabled, as NGUI does.</summary>
    public bool isEnabled
    {
        get { return enabled && interactable && (collider == null || collider.enabled); }
        set
        {
            interactable = value;
            if (collider != null)
            {
                collider.enabled = value;
            }
        }
    }

    void OnClick()
    {
        if (isEnabled && gameObject.activeInHierarchy)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

public class UIToggle : MonoBehaviour
{
    /// <summary>The value the toggle takes in Start.</summary>
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool started;
    bool isActive;

    /// <summary>Before Start this is startsActive; afterwards a change runs onChange.</summary>
    public bool value
    {
        get { return started ? isActive : startsActive; }
        set
        {
            if (!started)
            {
                startsActive = value;
            }
            else if (isActive != value)
            {
                isActive = value;
                EventDelegate.Execute(onChange);
            }
        }
    }

    void Start()
    {
        started = true;
        value = startsActive;
    }

    void OnClick()
    {
        if (enabled && gameObject.activeInHierarchy)
        {
            value = !value;
        }
    }
}

public class UISlider : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float sliderValue = 1f;

    /// <summary>0..1; a change runs onChange.</summary>
    public float value
    {
        get { return sliderValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v != sliderValue)
            {
                sliderValue = v;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string selection;

    /// <summary>The selected item; a change runs onChange.</summary>
    public string value
    {
        get { return selection; }
        set
        {
            if (selection != value)
            {
                selection = value;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>Nothing to do here: no scroll bars are drawn.</summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
    }
}
