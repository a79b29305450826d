// Stand-in for the engine's cameras, colliders and hit tests: an orthographic Camera (ScreenToWorldPoint,
// ScreenPointToRay), box/sphere and box/circle 2D colliders, Physics.RaycastAll and Physics2D.LinecastAll
// as point and ray tests that skip disabled colliders and inactive objects. Nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox
    }

    public class Camera : Behaviour
    {
        // Always orthographic; the scripts set these, and nothing reads them back.
        public bool orthographic { get; set; }
        public float farClipPlane { get; set; }
        public int cullingMask { get; set; }
        public CameraClearFlags clearFlags { get; set; }

        public float orthographicSize { get; set; }
        public float aspect { get; set; }
        public float nearClipPlane { get; set; }
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }

        // The screen's, unless an aspect was set.
        float Aspect { get { return aspect > 0f ? aspect : (float)Screen.width / Screen.height; } }

        // Screen pixels (origin bottom-left) to world space through the orthographic view.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Aspect;
            Vector3 local = new Vector3(
                (p.x / Screen.width * 2f - 1f) * halfWidth,
                (p.y / Screen.height * 2f - 1f) * halfHeight,
                p.z);
            return transform.TransformPoint(Vector3.Scale(local, Inverse(transform.lossyScale)));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 local = Vector3.Scale(transform.InverseTransformPoint(w), transform.lossyScale);
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Aspect;
            return new Vector3((local.x / halfWidth + 1f) / 2f * Screen.width, (local.y / halfHeight + 1f) / 2f * Screen.height, local.z);
        }

        static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x == 0f ? 1f : 1f / s.x, s.y == 0f ? 1f : 1f / s.y, s.z == 0f ? 1f : 1f / s.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }

        // No rendering: the target texture is cleared to the background colour.
        public void Render()
        {
            if (targetTexture != null)
            {
                targetTexture.Fill(backgroundColor);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        // Distance along the ray to this collider, or -1 when it misses.
        internal virtual float Hit(Ray ray) { return -1f; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override float Hit(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = Quaternion.Inverse(transform.rotation) * ray.direction;
            Vector3 s = transform.lossyScale;
            d = new Vector3(s.x == 0f ? 0f : d.x / s.x, s.y == 0f ? 0f : d.y / s.y, s.z == 0f ? 0f : d.z / s.z);
            Vector3 min = center - size / 2f;
            Vector3 max = center + size / 2f;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] mins = { min.x, min.y, min.z };
            float[] maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i];
                float t2 = (maxs[i] - os[i]) / ds[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            if (tMax < tMin || tMax < 0f)
            {
                return -1f;
            }
            Vector3 local = d * Math.Max(tMin, 0f);
            return Vector3.Scale(local, s).magnitude;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override float Hit(Ray ray)
        {
            Vector3 c = transform.TransformPoint(center);
            // Only the x and y scale enlarge the radius in this stub; Unity scales a sphere
            // collider by the largest of all three axes, so z scale is ignored here.
            float r = radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
            Vector3 oc = ray.origin - c;
            Vector3 d = ray.direction;
            float a = d.sqrMagnitude;
            float b = 2f * (oc.x * d.x + oc.y * d.y + oc.z * d.z);
            float k = oc.sqrMagnitude - r * r;
            float disc = b * b - 4f * a * k;
            if (disc < 0f)
            {
                return -1f;
            }
            float t = (-b - (float)Math.Sqrt(disc)) / (2f * a);
            if (t < 0f)
            {
                t = (-b + (float)Math.Sqrt(disc)) / (2f * a);
            }
            return t < 0f ? -1f : t * d.magnitude;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        internal virtual bool Contains(Vector2 world) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Contains(Vector2 world)
        {
            Vector3 p = transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));
            return Math.Abs(p.x - offset.x) <= size.x / 2f && Math.Abs(p.y - offset.y) <= size.y / 2f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Contains(Vector2 world)
        {
            Vector3 p = transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));
            float dx = p.x - offset.x;
            float dy = p.y - offset.y;
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public class Rigidbody : Component
    {
    }

    public class Rigidbody2D : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        static IEnumerable<T> Live<T>() where T : Component
        {
            return Engine.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Live<Collider>())
            {
                if (!c.Live)
                {
                    continue;
                }
                float d = c.Hit(ray);
                if (d >= 0f && d <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = c, distance = d });
                }
            }
            return hits.ToArray();
        }

        internal static IEnumerable<Collider2D> Colliders2D() { return Live<Collider2D>().Where(c => c.Live); }
    }

    public static class Physics2D
    {
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            return LinecastAll(start, end, ~0, float.NegativeInfinity, float.PositiveInfinity);
        }

        // Points along the line (a single point when start equals end) tested against every live 2D collider
        // whose layer is in the mask and whose z lies within the depth range.
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask, float minDepth, float maxDepth)
        {
            // Unlike Unity, which tests the whole segment, this stub tests sample points no more
            // than 4 units apart. A 10-unit line gives 3 steps and 4 points, so a collider
            // narrower than the gap can be missed.
            int steps = Math.Max(1, (int)Math.Ceiling((end - start).magnitude / 4f));
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Physics.Colliders2D())
            {
                float z = c.transform.position.z;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || z < minDepth || z > maxDepth)
                {
                    continue;
                }
                for (int i = 0; i <= steps; i++)
                {
                    Vector2 p = start + (end - start) * ((float)i / steps);
                    if (c.Contains(p))
                    {
                        hits.Add(new RaycastHit2D { collider = c });
                        break;
                    }
                }
            }
            return hits.ToArray();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Physics.Colliders2D().Where(c => c.Contains(point)).ToArray();
        }
    }
}
