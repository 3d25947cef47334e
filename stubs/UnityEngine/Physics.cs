// Stand-in for Unity's 2D physics: no bodies move by themselves. Colliders have world bounds
// (box, circle, polygon), RaycastAll with a zero direction finds the enabled colliders under a
// point front to back, and World sends OnTriggerEnter2D when a trigger starts to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal struct Box
    {
        public Vector2 min, max;
        public bool Contains(Vector2 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        public bool Overlaps(Box o) => min.x <= o.max.x && o.min.x <= max.x && min.y <= o.max.y && o.min.y <= max.y;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual Vector2 LocalSize => new Vector2(1, 1);

        internal Box Bounds()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0));
            Vector2 local = LocalSize;
            float hx = Mathf.Abs(local.x * s.x) / 2, hy = Mathf.Abs(local.y * s.y) / 2;
            float a = transform.rotation.eulerAngles.z * (float)System.Math.PI / 180f;
            float cos = Mathf.Abs((float)System.Math.Cos(a)), sin = Mathf.Abs((float)System.Math.Sin(a));
            float ex = hx * cos + hy * sin, ey = hx * sin + hy * cos;
            return new Box { min = new Vector2(c.x - ex, c.y - ey), max = new Vector2(c.x + ex, c.y + ey) };
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 LocalSize => size;
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2 LocalSize
        {
            get
            {
                // A polygon counts as its bounding rectangle here, so a point inside the box but
                // outside the outline still hits; Unity's PolygonCollider2D tests the polygon's
                // own outline.
                float w = points.Max(p => p.x) - points.Min(p => p.x), h = points.Max(p => p.y) - points.Min(p => p.y);
                return new Vector2(w, h);
            }
        }
    }

    /// <summary>
    /// Empty in this stub: it never moves and only marks the body that attachedRigidbody and the
    /// trigger check look for, whereas Unity's Rigidbody2D carries velocity and mass and is
    /// simulated.
    /// </summary>
    public sealed class Rigidbody2D : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal static IEnumerable<Collider2D> Enabled() =>
            World.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed);

        /// <summary>With a zero direction, a point test: colliders under the point, nearest the camera first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) =>
            Enabled().Where(c => c.Bounds().Contains(origin))
                     .OrderBy(c => c.transform.position.z)
                     .ThenByDescending(c => c.GetComponent<SpriteRenderer>()?.sortingOrder ?? 0)
                     .Select(c => new RaycastHit2D { collider = c }).ToArray();
    }
}
