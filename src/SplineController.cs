/*
 * Replays a recorded ghost car. Start parses current_replay.path into CarPath points, then turns
 * them into positions in the y-z plane plus pitch angles, and registers the instance in I.
 * FollowSpline, called afterwards, loads the points into the SplineInterpolator at evenly spaced
 * times and starts it. When interpolation ends, Finish spawns Main.I.smoke_for_ghost at the ghost
 * and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SplineInterpolator))]
[AddComponentMenu("Splines/Spline Controller")]
public class SplineController : MonoBehaviour
{
    public static SplineController I;

    public GameObject SplineRoot;
    public bool HideOnExecute = true;
    public eOrientationMode OrientationMode;
    public eWrapMode WrapMode;
    public float Duration = 10f;
    public bool AutoStart, AutoClose;

    /// <summary>
    /// This static list is shared and cleared on each Start, so it only ever holds the latest
    /// replay's points.
    /// </summary>
    public static List<CarPath> path = new List<CarPath>();
    public static List<CarPath> path_recording = new List<CarPath>();
    /// <summary>
    /// Sets the time spacing of points as step = 1/smooth; with 5, points sit at times 0, 0.2, 0.4
    /// and so on.
    /// </summary>
    public static float smooth = 5f;

    private SplineInterpolator mSplineInterp;
    private Vector3[] mPos;
    /// <summary>
    /// A recorded pitch per point, kept parallel to mPos and used only in NODE orientation mode.
    /// </summary>
    private short[] angles;

    private void Start()
    {
        if ((ReplayController.current_replay != null) && (ReplayController.current_replay.path != null) && (ReplayController.current_replay.path != string.Empty))
        {
            mSplineInterp = GetComponent(typeof(SplineInterpolator)) as SplineInterpolator;

            try
            {
                path.Clear();
                // The path is 'i'-separated triples of y, z and angle, such as
                // "1.5i20i-10i1.6i21i-8". A field count that is not a multiple of 3 yields no
                // points. float.Parse follows the current culture.
                string[] split_path = ReplayController.current_replay.path.Split('i');
                if (split_path.Length > 0 && split_path.Length % 3 == 0)
                {
                    for (int i = 0; i < split_path.Length; i++)
                    {
                        if (i % 3 == 0)
                        {
                            // Each triple is read from its first index. A parse failure jumps to
                            // the catch block, leaving the points added so far.
                            CarPath cp = new CarPath();
                            cp.y = float.Parse(split_path[i]);
                            cp.z = float.Parse(split_path[i + 1]);
                            cp.a = short.Parse(split_path[i + 2]);
                            path.Add(cp);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Main.DebugLogError("Error with Deserialize current_replay.path: " + e.Message);
            }

            // An empty path is only logged; mPos then has length 0 and FollowSpline does nothing.
            if (path.Count == 0) Main.DebugLogError("error replay!");            

            mPos = GetVectors();
            if (HideOnExecute) DisableTransforms();
            I = this;
            Main.DebugLog("Ghost play. Count points = " + path.Count + ", mPos.Length: " + mPos.Length);
        }
        else
        {
            Main.DebugLogError("Error replay - no path!");
        }        
    }

    private void SetupSplineInterpolator(SplineInterpolator interp, Vector3[] pos)
    {
        interp.Reset();
        // Point i gets time step*i, so 50 points with smooth 5 span 9.8 time units.
        float step = 1.0f / smooth;
        int i;
        for (i = 0; i < pos.Length; i++)
        {
            if (OrientationMode == eOrientationMode.NODE)
            {
                // In NODE mode the recorded angle becomes the pitch. Modes other than NODE and
                // TANGENT add no points at all.
                interp.AddPoint(pos[i], Quaternion.Euler(angles[i], 0f, 0f), step * i, new Vector2(0f, 1f));
            }
            else if (OrientationMode == eOrientationMode.TANGENT)
            {
                Quaternion ort;
                // In TANGENT mode each point faces the next one. The last point faces the first
                // when AutoClose is set, and otherwise keeps the identity rotation.
                if (i != pos.Length - 1) ort = Quaternion.LookRotation(pos[i + 1] - pos[i], Vector3.up);
                else if (AutoClose) ort = Quaternion.LookRotation(pos[0] - pos[i], Vector3.up);
                else ort = Quaternion.identity;
                interp.AddPoint(pos[i], ort, step * i, new Vector2(0f, 1f));
            }
        }
        // After the loop i equals pos.Length, so the closing segment ends one step after the last
        // point.
        if (AutoClose) interp.SetAutoCloseMode(step * 1 * i);
    }

    private Vector3[] GetVectors()
    {
        Vector3[] v = new Vector3[path.Count];

        angles = new short[v.Length];

        for (int i = 0; i < v.Length; i++)
        {
            // x is always 0; only height and forward distance are replayed.
            v[i] = new Vector3(0f, path[i].y, path[i].z);
            angles[i] = path[i].a;
        }
        return v;
    }

    private void DisableTransforms()
    {
        if (SplineRoot != null) SplineRoot.SetActive(false);
    }

    public void FollowSpline()
    {
        if (mPos.Length > 0)
        {
            SetupSplineInterpolator(mSplineInterp, mPos);
            // Finish is registered as the end callback, so the ghost removes itself when
            // interpolation completes.
            mSplineInterp.StartInterpolation(new OnEndCallback(this.Finish), true, WrapMode);
        }
    }

    public void Finish()
    {
        Instantiate(Main.I.smoke_for_ghost, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
