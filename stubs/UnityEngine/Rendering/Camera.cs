// Stand-in for UnityEngine.Camera, Plane, GeometryUtility, DepthTextureMode (Unity engine): state and plain perspective maths.
using System;

namespace UnityEngine
{
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        float? aspect_;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public bool usePhysicalProperties { get; set; }
        public Vector2 lensShift { get; set; }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }
        public float aspect { get { Rect p = pixelRect; return aspect_ ?? (p.height > 0 ? p.width / p.height : 1f); } set => aspect_ = value; }

        /// <summary>
        /// lensShift and usePhysicalProperties are not used in this projection; in Unity a physical
        /// camera's lens shift moves the projected points.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3(0.5f + v.x / (v.z * tan * aspect) / 2, 0.5f + v.y / (v.z * tan) / 2, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }
    }

    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
    }

    public sealed class GeometryUtility
    {
        // left, right, bottom, top, near, far; normals point inwards (as in Unity)
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
            float ty = (float)Math.Tan(camera.fieldOfView * Math.PI / 360), tx = ty * camera.aspect;
            return new[]
            {
                new Plane(Vector3.Cross(u, f - r * tx), p), new Plane(Vector3.Cross(f + r * tx, u), p),
                new Plane(Vector3.Cross(f - u * ty, r), p), new Plane(Vector3.Cross(r, f + u * ty), p),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var pl in planes)
            {
                Vector3 n = pl.normal, e = bounds.extents;
                if (pl.GetDistanceToPoint(bounds.center) + Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z < 0) return false;
            }
            return true;
        }
    }
}
