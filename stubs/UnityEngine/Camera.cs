// Stand-in for the Unity engine: Camera, its projection and the rays through screen and viewport points.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;

        // The first enabled camera tagged MainCamera, or null when there is none.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.enabled && camera.gameObject.tag == "MainCamera") return camera;
                }
                return null;
            }
        }

        // Nothing is drawn.
        public void Render() { }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
        }

        // Viewport (0,0) is the bottom left, (1,1) the top right; the ray starts on the near plane.
        public Ray ViewportPointToRay(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float sx = position.x * 2f - 1f;
            float sy = position.y * 2f - 1f;
            Quaternion rotation = transform.rotation;
            if (orthographic)
            {
                Vector3 local = new Vector3(sx * orthographicSize * aspect, sy * orthographicSize, nearClipPlane);
                return new Ray(transform.position + rotation * local, rotation * Vector3.forward);
            }
            float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 direction = new Vector3(sx * tanHalf * aspect, sy * tanHalf, 1f);
            return new Ray(transform.position + rotation * (direction * nearClipPlane), rotation * direction);
        }
    }
}
