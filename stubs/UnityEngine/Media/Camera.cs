// Stand-in for Unity's Camera: keeps its values and maps points by plain projection math; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        float mAspect = -1f;
        Matrix4x4 mProjection;
        bool mCustomProjection;

        public float aspect
        {
            get { return mAspect > 0f ? mAspect : Screen.width / (float)Screen.height; }
            set { mAspect = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            // Still a perspective matrix when orthographic is set, where Unity's would be an
            // orthographic projection.
            get { return mCustomProjection ? mProjection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { mProjection = value; mCustomProjection = true; }
        }

        public void ResetProjectionMatrix() { mCustomProjection = false; }

        // The world-to-camera matrix always follows the transform here, so there is nothing to reset.
        public void ResetWorldToCameraMatrix() { }

        static List<Camera> Live()
        {
            List<Camera> live = new List<Camera>();
            foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                if (c.enabled) live.Add(c);
            return live;
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Live())
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera[] allCameras { get { return Live().ToArray(); } }
        public static int allCamerasCount { get { return Live().Count; } }

        public static int GetAllCameras(Camera[] cameras)
        {
            List<Camera> live = Live();
            int n = Mathf.Min(cameras.Length, live.Count);
            live.CopyTo(0, cameras, 0, n);
            return n;
        }

        // Half the view's height at distance z in front of the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(l.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / (2f * h * aspect) + 0.5f, l.y / (2f * h) + 0.5f, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(p, orthographic ? transform.rotation * Vector3.forward : p - transform.position);
        }
    }
}
