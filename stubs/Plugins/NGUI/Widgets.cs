// Replacement of the NGUI interface library: the widgets (UIWidget, UILabel, UISprite), which
// hold their size, alpha, text and sprite name; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>Size in the local units of the widget's transform, centred on its position.</summary>
    public int width = 100;
    public int height = 100;
    public float alpha = 1f;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}
