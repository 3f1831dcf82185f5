// Stand-in for the Unity engine, host side: renderer visibility. At the end of each frame every enabled
// renderer's bounds are tested against Camera.main's view; OnBecameVisible and OnBecameInvisible are
// sent to the renderer's object when that changes.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class RendererVisibility
    {
        // The renderers in view at the end of the last frame, in the order they came into it.
        static List<Renderer> seen = new List<Renderer>();

        // Runs when the engine assembly loads, before the host steps or resets anything.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            EngineHost.FrameEnded += Check;
            EngineHost.Resetting += Reset;
        }

        static void Reset()
        {
            seen = new List<Renderer>();
        }

        static void Check()
        {
            Camera camera = Camera.main;
            List<Renderer> now = new List<Renderer>();
            if (camera != null)
            {
                foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
                {
                    if (renderer.enabled && InView(camera, renderer.bounds)) now.Add(renderer);
                }
            }
            HashSet<Renderer> before = new HashSet<Renderer>(seen);
            HashSet<Renderer> after = new HashSet<Renderer>(now);
            foreach (Renderer renderer in seen)
            {
                if (renderer != null && !after.Contains(renderer))
                    renderer.gameObject.SendMessage("OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
            }
            foreach (Renderer renderer in now)
            {
                if (!before.Contains(renderer))
                    renderer.gameObject.SendMessage("OnBecameVisible", null, SendMessageOptions.DontRequireReceiver);
            }
            seen = now;
        }

        // The box is in view when the viewport rectangle around its corners in front of the camera
        // overlaps the screen.
        static bool InView(Camera camera, Bounds bounds)
        {
            Transform t = camera.transform;
            Quaternion inverse = Quaternion.Inverse(t.rotation);
            float aspect = (float)Screen.width / Screen.height;
            float tanHalf = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 min = bounds.min, max = bounds.max;
            float left = float.MaxValue, right = float.MinValue, bottom = float.MaxValue, top = float.MinValue;
            bool inFront = false;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                Vector3 local = inverse * (corner - t.position);
                if (local.z < camera.nearClipPlane) continue;
                inFront = true;
                float halfWidth = camera.orthographic ? camera.orthographicSize * aspect : local.z * tanHalf * aspect;
                float halfHeight = camera.orthographic ? camera.orthographicSize : local.z * tanHalf;
                float x = (local.x / halfWidth + 1f) * 0.5f;
                float y = (local.y / halfHeight + 1f) * 0.5f;
                left = Math.Min(left, x);
                right = Math.Max(right, x);
                bottom = Math.Min(bottom, y);
                top = Math.Max(top, y);
            }
            return inFront && left <= 1f && right >= 0f && bottom <= 1f && top >= 0f;
        }
    }
}
