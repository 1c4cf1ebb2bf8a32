// A plain stand-in for the Unity engine's 2D physics, not Unity: no simulation, only the members that
// the scripts call. Contacts are reported by the host.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public abstract class Collider2D : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public override Bounds bounds => new Bounds(transform.position, size);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (points.Length == 0)
                {
                    return new Bounds(transform.position, Vector2.zero);
                }
                var min = new Vector2(points.Min(p => p.x), points.Min(p => p.y));
                var max = new Vector2(points.Max(p => p.x), points.Max(p => p.y));
                return new Bounds(transform.position + (Vector3)((min + max) * 0.5f), max - min);
            }
        }
    }

    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // With a zero direction the cast is a point test; else the nearest collider whose bounds the
        // ray meets within the distance.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var colliders = Host.scene
                .Where(g => g.activeSelf && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>());
            Collider2D nearest = null;
            float nearestDistance = distance;
            foreach (Collider2D collider in colliders)
            {
                if (direction.x == 0f && direction.y == 0f)
                {
                    if (collider.bounds.Contains(origin))
                    {
                        return new RaycastHit2D { collider = collider };
                    }
                }
                else if (Enters(collider.bounds, origin, direction) is float entry && entry <= nearestDistance)
                {
                    nearest = collider;
                    nearestDistance = entry;
                }
            }
            return new RaycastHit2D { collider = nearest };
        }

        // Where the ray first meets the box, or null when it misses it.
        private static float? Enters(Bounds box, Vector2 origin, Vector2 direction)
        {
            var (nearX, farX) = Slab(origin.x, direction.x, box.min.x, box.max.x);
            var (nearY, farY) = Slab(origin.y, direction.y, box.min.y, box.max.y);
            float near = Math.Max(0f, Math.Max(nearX, nearY));
            return near <= Math.Min(farX, farY) ? near : null;
        }

        // The stretch of the ray, in steps of its direction, that lies between low and high on one axis.
        private static (float, float) Slab(float start, float step, float low, float high)
        {
            if (step == 0f)
            {
                return start >= low && start <= high ? (float.NegativeInfinity, float.PositiveInfinity) : (1f, 0f);
            }
            float a = (low - start) / step;
            float b = (high - start) / step;
            return (Math.Min(a, b), Math.Max(a, b));
        }
    }
}
