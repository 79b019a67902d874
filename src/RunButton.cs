/*
 * Forwards a click to any OnClicked subscribers with this button's index, so one handler can serve
 * many buttons.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RunButton")]
public class RunButton : MonoBehaviour
{
    public int index;

    public UILabel label;

    public event ClickEvent OnClicked;

    public void Clicked()
    {
        if (this.OnClicked != null)
        {
            this.OnClicked(this.index);
        }
    }

    public delegate void ClickEvent(int index);
}
