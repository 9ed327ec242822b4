// A plain stand-in for the Unity engine's physics, which can't run here: real geometry on the
// objects' positions, without rotation or scale, over the colliders of active objects only.
using System;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        /// <summary>
        /// How far the point lies outside the shape; 0 inside it.
        /// </summary>
        internal abstract float DistanceTo(Vector3 point);

        /// <summary>
        /// Whether the segment from the ray's origin along its direction up to the length meets the
        /// shape; it does when the shape holds the origin.
        /// </summary>
        internal abstract bool Meets(Ray ray, float length);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float DistanceTo(Vector3 point)
        {
            return Math.Max(0, (point - transform.position).magnitude - radius);
        }

        internal override bool Meets(Ray ray, float length)
        {
            Vector3 toCentre = transform.position - ray.origin;
            float along = toCentre.x * ray.direction.x + toCentre.y * ray.direction.y + toCentre.z * ray.direction.z;
            return DistanceTo(ray.origin + ray.direction * Math.Clamp(along, 0, length)) == 0;
        }
    }

    /// <summary>
    /// An axis-aligned box of the size around the object.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override float DistanceTo(Vector3 point)
        {
            Vector3 offset = point - transform.position;
            return new Vector3(Math.Max(Math.Abs(offset.x) - size.x / 2, 0), Math.Max(Math.Abs(offset.y) - size.y / 2, 0),
                Math.Max(Math.Abs(offset.z) - size.z / 2, 0)).magnitude;
        }

        internal override bool Meets(Ray ray, float length)
        {
            float near = 0;
            float far = length;
            for (int axis = 0; axis < 3; axis++)
            {
                float low = transform.position[axis] - size[axis] / 2 - ray.origin[axis];
                float high = low + size[axis];
                if (ray.direction[axis] == 0)
                {
                    if (low > 0 || high < 0)
                        return false;
                    continue;
                }
                float t1 = low / ray.direction[axis];
                float t2 = high / ray.direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The colliders whose shape meets the sphere.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.DistanceTo(position) <= radius).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.Meets(ray, maxDistance))
                .Select(c => new RaycastHit { collider = c }).ToArray();
        }
    }
}
