// Stand-in for Unity's Camera: orthographic (or perspective) projection maths through its transform and viewport rect on the Screen; Render draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        // Used when the camera is not orthographic.
        private const float PerspectiveFieldOfView = 60f;

        /// <summary>
        /// Cameras start orthographic here, while a Camera added in Unity starts with a perspective
        /// projection.
        /// </summary>
        private bool ortho = true;
        private float orthoSize = 5f;
        private float fixedAspect = -1f;
        private Rect viewport = new Rect(0f, 0f, 1f, 1f);
        private float drawDepth;

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera, else null.</summary>
        public static Camera main
        {
            get
            {
                List<Camera> cameras = EnabledCameras();
                foreach (Camera cam in cameras)
                {
                    if (cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                // Falls back to the first enabled camera when none is tagged MainCamera; Unity's
                // Camera.main gives null in that case.
                return cameras.Count > 0 ? cameras[0] : null;
            }
        }

        /// <summary>Enabled cameras on active scene objects, in creation order.</summary>
        internal static List<Camera> EnabledCameras()
        {
            var list = new List<Camera>();
            foreach (Camera cam in FindObjectsOfType<Camera>())
            {
                if (cam != null && cam.isActiveAndEnabled)
                {
                    list.Add(cam);
                }
            }
            return list;
        }

        public bool orthographic
        {
            get { return ortho; }
            set { ortho = value; }
        }

        /// <summary>Half the view height in world units.</summary>
        public float orthographicSize
        {
            get { return orthoSize; }
            set { orthoSize = value; }
        }

        /// <summary>Width over height of the pixel rect, unless set.</summary>
        public float aspect
        {
            get
            {
                if (fixedAspect > 0f)
                {
                    return fixedAspect;
                }
                Rect pixels = pixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
            set { fixedAspect = value; }
        }

        public void ResetAspect()
        {
            fixedAspect = -1f;
        }

        /// <summary>Viewport rect in normalised screen coordinates (clamped to 0..1 as Unity does).</summary>
        public Rect rect
        {
            get { return viewport; }
            set
            {
                float xMin = Mathf.Clamp01(value.xMin);
                float yMin = Mathf.Clamp01(value.yMin);
                float xMax = Mathf.Clamp01(value.xMax);
                float yMax = Mathf.Clamp01(value.yMax);
                viewport = new Rect(xMin, yMin, Mathf.Max(0f, xMax - xMin), Mathf.Max(0f, yMax - yMin));
            }
        }

        /// <summary>The viewport rect in pixels of the Screen.</summary>
        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth();
                float h = TargetHeight();
                return new Rect(viewport.x * w, viewport.y * h, viewport.width * w, viewport.height * h);
            }
            set
            {
                float w = TargetWidth();
                float h = TargetHeight();
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth
        {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight
        {
            get { return (int)pixelRect.height; }
        }

        public float depth
        {
            get { return drawDepth; }
            set { drawDepth = value; }
        }

        /// <summary>Draws nothing: there is no renderer here.</summary>
        public void Render()
        {
        }

        // ---- conversions: viewport (0..1 over the rect, z = distance in front) <-> world <-> screen pixels ----

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            float halfWidth = halfHeight * aspect;
            if (halfHeight == 0f || halfWidth == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = pixels.width != 0f ? (position.x - pixels.x) / pixels.width : 0f;
            float y = pixels.height != 0f ? (position.y - pixels.y) / pixels.height : 0f;
            return new Vector3(x, y, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        private float HalfHeightAt(float distance)
        {
            if (ortho)
            {
                return orthoSize;
            }
            // Perspective maths always uses a fixed 60-degree vertical field of view here, whereas
            // Unity's camera uses its settable fieldOfView.
            return Mathf.Abs(distance) * (float)System.Math.Tan(PerspectiveFieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        private float TargetWidth()
        {
            float w = Screen.width;
            float h = Screen.height;
            TargetSize(ref w, ref h);
            return w;
        }

        private float TargetHeight()
        {
            float w = Screen.width;
            float h = Screen.height;
            TargetSize(ref w, ref h);
            return h;
        }

        // The render target's size when the camera draws into a texture (see CameraTarget.cs).
        partial void TargetSize(ref float width, ref float height);

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            Camera other = source as Camera;
            if (other != null)
            {
                ortho = other.ortho;
                orthoSize = other.orthoSize;
                fixedAspect = other.fixedAspect;
                viewport = other.viewport;
                drawDepth = other.drawDepth;
                CopyTargetFrom(other);
            }
        }

        partial void CopyTargetFrom(Camera other);
    }
}
