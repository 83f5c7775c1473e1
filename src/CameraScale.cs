/*
 * Scales the camera's field of view once at Start, so a screen relatively taller than the Width by
 * Height reference shows more vertically.
 */
using UnityEngine;

public class CameraScale : MonoBehaviour
{
    [SerializeField] private int Width = 1920;
    [SerializeField] private int Height = 1080;

    private void Start() {
        int newWidth = Width;
        int newHeight = Height;
        int realWidth;

        // Example with a 1920x1080 reference on a 1440x1080 screen: 0.75 > 0.5625, so realWidth =
        // round(1920 / 1440 * 1080) = 1440. The rate is 1440 / 1080 ≈ 1.33. Wider screens keep
        // rate 1.
        if (System.Convert.ToSingle(Screen.height) / Screen.width > System.Convert.ToSingle(newHeight) / newWidth)
        {
            realWidth = Mathf.RoundToInt(System.Convert.ToSingle(newWidth) / Screen.width * Screen.height);
        }
        else
        {
            realWidth = newHeight;
        }

        Camera camera = GetComponent<Camera>();

        float rate = System.Convert.ToSingle(realWidth) / Height;

        camera.fieldOfView = camera.fieldOfView * rate;
    }
}
