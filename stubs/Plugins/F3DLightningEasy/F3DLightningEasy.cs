// Stand-in for the F3D lightning beam script (F3DLightningEasy): a beam from its transform towards
// hit_point. Raycast casts that ray through the engine's Physics.Raycast and ends the beam at the first
// collider on the way, or at hit_point; nothing is drawn.
using UnityEngine;

public class F3DLightningEasy : MonoBehaviour
{
    public Vector3 hit_point;
    public LineRenderer lineRenderer;

    // Where the beam ends after the last Raycast.
    public Vector3 HostBeamEnd { get; private set; }

    public void Raycast()
    {
        Vector3 origin = transform.position;
        Vector3 direction = hit_point - origin;
        RaycastHit hit;
        if (Physics.Raycast(origin, direction, out hit, direction.magnitude, -1))
            HostBeamEnd = hit.point;
        else
            HostBeamEnd = hit_point;
    }
}
