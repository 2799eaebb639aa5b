// Stand-in for Unity's 2D physics queries: Collider2D, BoxCollider2D, PolygonCollider2D and Physics2D.OverlapPoint.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        // Whether the world point is inside, worked out in the collider's local space (its transform undone).
        public bool OverlapPoint(Vector2 point)
        {
            Vector2 local = transform.InverseTransformPoint(point);
            return Contains(local - offset);
        }

        internal abstract bool Contains(Vector2 local);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override bool Contains(Vector2 p)
        {
            return System.Math.Abs(p.x) <= size.x / 2f && System.Math.Abs(p.y) <= size.y / 2f;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]>();

        public int pathCount
        {
            get { return paths.Count; }
            set
            {
                while (paths.Count > value) paths.RemoveAt(paths.Count - 1);
                while (paths.Count < value) paths.Add(new Vector2[0]);
            }
        }

        // Points relative to the transform.
        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }

        public void SetPath(int index, Vector2[] points)
        {
            if (index >= paths.Count) pathCount = index + 1;
            paths[index] = (Vector2[])points.Clone();
        }

        // Even-odd over every path's edges, so an inner path makes a hole.
        internal override bool Contains(Vector2 p)
        {
            bool inside = false;
            foreach (Vector2[] path in paths)
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 a = path[i], b = path[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                        inside = !inside;
                }
            }
            return inside;
        }
    }

    public static class Physics2D
    {
        // Enabled colliders of active objects; of several, the one with the lowest z (as Unity), then the newest.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D best = null;
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider2D c in go.components.OfType<Collider2D>())
                {
                    if (!c.enabled || !c.OverlapPoint(point)) continue;
                    if (best == null || c.transform.position.z <= best.transform.position.z) best = c;
                }
            }
            return best;
        }
    }
}
