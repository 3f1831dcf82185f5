// Stand-in for the SplineInterpolator helper script, with its OnEndCallback delegate and the
// eOrientationMode / eWrapMode enums that SplineController uses: it moves its transform through the
// added points over their times (a Catmull-Rom curve through the points, eased per segment, rotations
// slerped between the points) and calls the end callback when the last point is reached.
using System.Collections.Generic;
using UnityEngine;

public enum eOrientationMode
{
    NODE = 0,
    TANGENT
}

public enum eWrapMode
{
    ONCE,
    LOOP
}

public delegate void OnEndCallback();

public class SplineInterpolator : MonoBehaviour
{
    private class SplineNode
    {
        public Vector3 point;
        public Quaternion rotation;
        public float time;
        public Vector2 ease_in_out;

        public SplineNode(Vector3 point, Quaternion rotation, float time, Vector2 ease_in_out)
        {
            this.point = point;
            this.rotation = rotation;
            this.time = time;
            this.ease_in_out = ease_in_out;
        }
    }

    private readonly List<SplineNode> nodes = new List<SplineNode>();
    private OnEndCallback on_end;
    private bool is_rotations;
    private eWrapMode wrap_mode;
    private bool is_running;
    private float current_time;

    public void Reset()
    {
        nodes.Clear();
        on_end = null;
        is_running = false;
        current_time = 0f;
    }

    public void AddPoint(Vector3 pos, Quaternion quat, float timeInSeconds, Vector2 easeInOut)
    {
        nodes.Add(new SplineNode(pos, quat, timeInSeconds, easeInOut));
    }

    // Closes the path: the first point is reached again at joiningPointTime.
    public void SetAutoCloseMode(float joiningPointTime)
    {
        if (nodes.Count == 0)
            return;
        SplineNode first = nodes[0];
        nodes.Add(new SplineNode(first.point, first.rotation, joiningPointTime, first.ease_in_out));
    }

    public void StartInterpolation(OnEndCallback endCallback, bool bRotations, eWrapMode mode)
    {
        if (nodes.Count == 0)
            return;
        on_end = endCallback;
        is_rotations = bRotations;
        wrap_mode = mode;
        current_time = 0f;
        is_running = true;
        Place(0, 0f);
    }

    void Update()
    {
        if (!is_running)
            return;

        current_time += Time.deltaTime;
        float end_time = nodes[nodes.Count - 1].time;
        if (current_time >= end_time)
        {
            if (wrap_mode == eWrapMode.LOOP && end_time > 0f)
            {
                current_time = Mathf.Repeat(current_time, end_time);
            }
            else
            {
                Place(nodes.Count - 1, 0f);
                is_running = false;
                if (on_end != null)
                    on_end();
                return;
            }
        }

        int i = 0;
        while (i < nodes.Count - 2 && current_time >= nodes[i + 1].time)
            i++;
        float length = nodes[i + 1].time - nodes[i].time;
        float t = length > 0f ? (current_time - nodes[i].time) / length : 1f;
        Place(i, Ease(Mathf.Clamp01(t), nodes[i].ease_in_out.x, nodes[i].ease_in_out.y));
    }

    // Puts the transform at parameter t (0..1) of the segment from point i to point i + 1.
    private void Place(int i, float t)
    {
        int last = nodes.Count - 1;
        Vector3 p0 = nodes[System.Math.Max(i - 1, 0)].point;
        Vector3 p1 = nodes[i].point;
        Vector3 p2 = nodes[System.Math.Min(i + 1, last)].point;
        Vector3 p3 = nodes[System.Math.Min(i + 2, last)].point;
        float t2 = t * t;
        float t3 = t2 * t;
        transform.position = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        if (is_rotations)
            transform.rotation = Slerp(nodes[i].rotation, nodes[System.Math.Min(i + 1, last)].rotation, t);
    }

    // Sine ease-in over [0, k1], constant speed to k2, sine ease-out to 1; (0, 1) is linear.
    private static float Ease(float t, float k1, float k2)
    {
        float half_pi = Mathf.PI / 2f;
        float total = k1 / half_pi + (k2 - k1) + (1f - k2) / half_pi;
        if (total <= 0f)
            return t;
        float s;
        if (t < k1)
            s = k1 / half_pi * (Mathf.Sin(t / k1 * half_pi - half_pi) + 1f);
        else if (t < k2 || k2 >= 1f)
            s = k1 / half_pi + t - k1;
        else
            s = k1 / half_pi + k2 - k1 + (1f - k2) / half_pi * Mathf.Sin((t - k2) / (1f - k2) * half_pi);
        return s / total;
    }

    private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        float dot = Quaternion.Dot(a, b);
        if (dot < 0f)
        {
            b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            dot = -dot;
        }
        float wa, wb;
        if (dot > 0.9995f)
        {
            wa = 1f - t;
            wb = t;
        }
        else
        {
            float theta = Mathf.Acos(dot);
            float sin = Mathf.Sin(theta);
            wa = Mathf.Sin((1f - t) * theta) / sin;
            wb = Mathf.Sin(t * theta) / sin;
        }
        Quaternion q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
        float norm = Mathf.Sqrt(Quaternion.Dot(q, q));
        return new Quaternion(q.x / norm, q.y / norm, q.z / norm, q.w / norm);
    }
}
