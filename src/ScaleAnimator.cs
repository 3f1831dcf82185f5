/*
 * Pulses the object's scale between its starting scale and scale_factor times it, one second each
 * way.
 */
using UnityEngine;

public class ScaleAnimator : MonoBehaviour
{
    private Transform trans;
    private Vector3 start_scale;
    public float scale_factor = 1.1f;

    void Start()
    {
        trans = transform;
        start_scale = trans.localScale;
    }

    void Update()
    {
        // Uses real time since startup, so the pulse continues even when Time.timeScale is zero.
        Vector3 scale = Vector3.Lerp(start_scale, start_scale * scale_factor, Mathf.PingPong(Time.realtimeSinceStartup, 1));
        trans.localScale = scale;
    }
}
