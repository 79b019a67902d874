// Replacement of the engine's standard MouseLook script: turns its transform with the mouse,
// yaw from "Mouse X", pitch from "Mouse Y" kept between minimumY and maximumY.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15f;
    public float sensitivityY = 15f;
    /// <summary>1, or -1 to invert the vertical look.</summary>
    public float multiplierY = 1f;
    public float minimumY = -60f;
    public float maximumY = 60f;

    float pitch;

    void Start()
    {
        float x = transform.localEulerAngles.x;
        pitch = Mathf.Clamp(-(x > 180f ? x - 360f : x), minimumY, maximumY);
    }

    void Update()
    {
        if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0f, Input.GetAxis("Mouse X") * sensitivityX, 0f);
            return;
        }
        pitch = Mathf.Clamp(pitch + Input.GetAxis("Mouse Y") * sensitivityY * multiplierY, minimumY, maximumY);
        float yaw = transform.localEulerAngles.y;
        if (axes == RotationAxes.MouseXAndY)
        {
            yaw += Input.GetAxis("Mouse X") * sensitivityX;
        }
        transform.localEulerAngles = new Vector3(-pitch, yaw, 0f);
    }
}
