// Stand-in for Unity's physics queries: LayerMask (names from one table: Unity's built-in layers
// plus the project's), Ray, RaycastHit, Collider/BoxCollider and Physics.Raycast against
// the boxes of active BoxColliders, filtered by layer mask.
using System;
using System.Linq;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        // Unity's built-in layers and the project's own (Consts.LAYER_*_NAME).
        private static readonly string[] Names = new string[32];

        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
            Names[6] = "Figures";
            Names[7] = "Board";
        }

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public partial struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => _direction;
            set => _direction = value.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + _direction * distance;
    }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// Unity returns the transform of the hit collider's attached Rigidbody when there is one;
        /// this stub always returns the collider's own transform.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // Distance along the ray to the collider, or null when it is missed.
        internal virtual float? Intersect(Ray ray, float maxDistance)
        {
            // Unity tests each collider shape; in this stub every collider that does not override
            // this method, so anything but a BoxCollider, is never hit.
            return null;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        // Slab test in the box's local space (rotation and scale of its transform).
        internal override float? Intersect(Ray ray, float maxDistance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 p2 = transform.InverseTransformPoint(ray.origin + ray.direction);
            Vector3 d = p2 - o;
            Vector3 min = center - size * 0.5f;
            Vector3 max = center + size * 0.5f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis])
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / d[axis];
                float t2 = (max[axis] - o[axis]) / d[axis];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return null;
                }
            }
            // When the ray starts inside the box, tMin is negative and the exit point tMax counts
            // as a hit here, while Unity's raycasts do not detect colliders that contain the ray's
            // origin.
            float t = tMin >= 0f ? tMin : tMax;
            if (t < 0f)
            {
                return null;
            }
            // The local parameter t is in world units, because d maps one world unit of the ray.
            if (t > maxDistance)
            {
                return null;
            }
            return t;
        }
    }

    public static partial class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float? t = c.Intersect(ray, maxDistance);
                if (t.HasValue && t.Value < best)
                {
                    best = t.Value;
                    hitInfo = new RaycastHit { point = ray.GetPoint(t.Value), distance = t.Value, collider = c };
                }
            }
            return best < float.PositiveInfinity;
        }
    }

    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float aspect => Screen.height == 0 ? 1f : (float) Screen.width / Screen.height;

        /// <summary>
        /// Unity scales these by the camera's viewport rect; this stub always gives the whole
        /// screen size.
        /// </summary>
        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float) Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * pos.x / pixelWidth - 1f) * tan * aspect;
            float y = (2f * pos.y / pixelHeight - 1f) * tan;
            Vector3 dir = transform.rotation * new Vector3(x, y, 1f);
            Vector3 origin = transform.position + dir * nearClipPlane;
            return new Ray(origin, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float) Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Math.Abs(local.z) < 1e-6f)
            {
                return new Vector3(0f, 0f, local.z);
            }
            float x = local.x / (local.z * tan * aspect);
            float y = local.y / (local.z * tan);
            return new Vector3((x + 1f) * 0.5f * pixelWidth, (y + 1f) * 0.5f * pixelHeight, local.z);
        }
    }
}
