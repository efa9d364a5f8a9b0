// Stand-in for UnityEngine.Camera and GeometryUtility (Unity cannot run here): a camera that looks along its
// transform's forward (+z) with a perspective (vertical fieldOfView) or orthographic projection over its
// viewport rect of the screen; screen points are pixels from the bottom-left corner. Nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly SceneComponents<Camera> made = new SceneComponents<Camera>();

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Camera()
        {
            made.Add(this);
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in made.Active())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return made.Active().FindAll(c => c.enabled).ToArray(); }
        }

        /// <summary>The viewport rect in screen pixels.</summary>
        internal Rect pixelRect
        {
            // This is internal and read-only here, and is worked out from rect on every call;
            // Unity's Camera.pixelRect is public and can also be set.
            get
            {
                float xMin = Mathf.Clamp01(rect.xMin), yMin = Mathf.Clamp01(rect.yMin);
                float xMax = Mathf.Clamp01(rect.xMax), yMax = Mathf.Clamp01(rect.yMax);
                return new Rect(xMin * Screen.width, yMin * Screen.height, (xMax - xMin) * Screen.width, (yMax - yMin) * Screen.height);
            }
        }

        public int pixelWidth
        {
            get { return (int)Math.Round(pixelRect.width); }
        }

        public int pixelHeight
        {
            get { return (int)Math.Round(pixelRect.height); }
        }

        /// <summary>
        /// Unity exposes this as the public, settable aspect property. Here it is private and
        /// always follows the pixel rect, falling back to 1 when the rect has no height.
        /// </summary>
        private float Aspect
        {
            get
            {
                Rect pixels = pixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
        }

        private float TanHalfFov
        {
            get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : local.z * TanHalfFov;
            float halfWidth = halfHeight * Aspect;
            return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
        }

        /// <summary>The ray from the near plane through a screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = pixels.width > 0f ? 2f * (position.x - pixels.x) / pixels.width - 1f : 0f;
            float y = pixels.height > 0f ? 2f * (position.y - pixels.y) / pixels.height - 1f : 0f;
            Quaternion rotation = transform.rotation;
            if (orthographic)
            {
                Vector3 offset = new Vector3(x * orthographicSize * Aspect, y * orthographicSize, nearClipPlane);
                return new Ray(transform.position + rotation * offset, rotation * Vector3.forward);
            }
            Vector3 direction = new Vector3(x * TanHalfFov * Aspect, y * TanHalfFov, 1f);
            return new Ray(transform.position + rotation * (direction * nearClipPlane), rotation * direction);
        }

        internal Plane[] FrustumPlanes()
        {
            Quaternion rotation = transform.rotation;
            Vector3 position = transform.position;
            Vector3 forward = rotation * Vector3.forward;
            Plane[] planes = new Plane[6];
            if (orthographic)
            {
                Vector3 right = rotation * Vector3.right, up = rotation * Vector3.up;
                float halfWidth = orthographicSize * Aspect;
                planes[0] = new Plane(right, position - right * halfWidth);
                planes[1] = new Plane(-right, position + right * halfWidth);
                planes[2] = new Plane(up, position - up * orthographicSize);
                planes[3] = new Plane(-up, position + up * orthographicSize);
            }
            else
            {
                float tan = TanHalfFov, tanX = tan * Aspect;
                planes[0] = new Plane(rotation * new Vector3(1f, 0f, tanX), position);
                planes[1] = new Plane(rotation * new Vector3(-1f, 0f, tanX), position);
                planes[2] = new Plane(rotation * new Vector3(0f, 1f, tan), position);
                planes[3] = new Plane(rotation * new Vector3(0f, -1f, tan), position);
            }
            planes[4] = new Plane(forward, position + forward * nearClipPlane);
            planes[5] = new Plane(-forward, position + forward * farClipPlane);
            return planes;
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class GeometryUtility
    {
        /// <summary>The six planes around what the camera sees (left, right, bottom, top, near, far), normals inward.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            return camera.FrustumPlanes();
        }

        /// <summary>True when the box is inside or crosses every plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 center = bounds.center, extents = bounds.extents;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                float reach = extents.x * Math.Abs(n.x) + extents.y * Math.Abs(n.y) + extents.z * Math.Abs(n.z);
                if (plane.GetDistanceToPoint(center) + reach < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
