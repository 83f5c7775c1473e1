/*
 * Plays a screen twist on the target camera, centered on this UI element. Go adds a Vortex
 * component and grows its angle at speed degrees per second and its radius toward maxRadius. It
 * then schedules the Vortex for removal and raises OnTravelFinishEvent. OnButtonGoClick starts Go
 * as a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(RectTransform))]
public class TravelHoleEffect : MonoBehaviour
{
    public Camera targetCamera;
    public float speed = 60f;
    public float endAngle = 360f;
    public float maxRadius = 0.8f;

    public IEnumerator Go()
    {
        var vortex = targetCamera.gameObject.AddComponent<Vortex>();
        vortex.shader = Shader.Find("Hidden/Twist Effect");
        vortex.angle = 0;
        vortex.radius = Vector2.zero;

        var canvas = transform.root.GetComponent<Canvas>();
        Vector3 local_position = canvas.transform.InverseTransformPoint(transform.position);
        Vector2 viewPos = canvas.scaleFactor * canvas.pixelRect.size * 2;
        // Divides the canvas-local position by twice the scaled pixel size, then offsets by 0.5 on
        // both axes to form the vortex center.
        vortex.center = new Vector2(local_position.x / viewPos.x, local_position.y / viewPos.y) + Vector2.one / 2;


        // Duration in seconds. With the defaults 360/60 = 6 s, each frame adds deltaTime/6 of
        // maxRadius, so the radius nears 0.8 as the angle reaches 360.
        float time = endAngle / speed;
        while (vortex.angle < endAngle)
        {
            yield return null;
            vortex.angle += speed * Time.deltaTime;

            var radius = Time.deltaTime / time * Vector2.one * maxRadius;
            vortex.radius += radius;
        }

        // The finish event fires immediately, while the Vortex is removed one second later.
        Destroy(vortex, 1);
        OnTravelFinishEvent.Invoke();
    }


    public UnityEvent OnTravelFinishEvent = new UnityEvent();

    public void OnButtonGoClick()
    {
        StartCoroutine(Go());
    }

    [ContextMenu("Test")]
    public void Test()
    {
        // Repeats the center calculation from Go without applying the result.
        var canvas = transform.root.GetComponent<Canvas>();
        Vector3 local_position = canvas.transform.InverseTransformPoint(transform.position);
        Vector2 viewPos = canvas.scaleFactor * canvas.pixelRect.size * 2;
        var pos = new Vector2(local_position.x / viewPos.x, local_position.y / viewPos.y) + Vector2.one / 2;
    }
}
