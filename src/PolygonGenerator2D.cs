/*
 * Builds a flat mesh from a GameObject's 2D collider. The points come from a PolygonCollider2D,
 * else from the four corners of a BoxCollider2D, else an empty list is used. GenerateMesh scales
 * and offsets the points into vertices, ear-clips them into triangles and puts the mesh on the
 * object's MeshFilter, adding one if it is missing. The sign of the shoelace area decides the
 * winding, so the clipping always walks counter-clockwise.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Reads a 2D collider into a polygon and triangulates it into the object's mesh.</summary>
public static class PolygonGenerator2D
{
    public class Polygon
    {
        public enum ColliderType { None, Box, Polygon }

        public List<Vector2> points;

        public Polygon(List<Vector2> points)
        {
            this.points = points;
        }

        public static ColliderType GetColliderType(GameObject go)
        {
            // The polygon collider is checked first, so an object with both colliders uses its
            // points.
            return go.GetComponent<PolygonCollider2D>() != null ? ColliderType.Polygon
                : go.GetComponent<BoxCollider2D>() != null ? ColliderType.Box : ColliderType.None;
        }

        /// <summary>The PolygonCollider2D's points, or the four corners of the BoxCollider2D.</summary>
        public static List<Vector2> GetListFromCollider(GameObject go)
        {
            ColliderType colliderType = GetColliderType(go);
            if (colliderType == ColliderType.Polygon)
                return new List<Vector2>(go.GetComponent<PolygonCollider2D>().points);
            List<Vector2> list = new List<Vector2>();
            if (colliderType == ColliderType.Box)
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                // Half extents: a size of 2 by 1 at offset zero gives (-1,-0.5), (1,-0.5),
                // (1,0.5), (-1,0.5), which winds counter-clockwise.
                float x = box.size.x / 2f, y = box.size.y / 2f;
                list.Add(box.offset + new Vector2(-x, -y));
                list.Add(box.offset + new Vector2(x, -y));
                list.Add(box.offset + new Vector2(x, y));
                list.Add(box.offset + new Vector2(-x, y));
            }
            return list;
        }

        public static Polygon CreateFromCollider(GameObject go)
        {
            return new Polygon(GetListFromCollider(go));
        }

        /// <summary>Shoelace area, positive for counter-clockwise points.</summary>
        public float SignedArea()
        {
            float sum = 0f;
            for (int i = 0; i < points.Count; i++)
                sum += Cross(points[i], points[(i + 1) % points.Count]);
            return sum / 2f;
        }

        public float Area()
        {
            return Mathf.Abs(SignedArea());
        }
    }

    public static float Cross(Vector2 u, Vector2 v)
    {
        return u.x * v.y - u.y * v.x;
    }

    /// <summary>Ear clipping into the MeshFilter's new mesh; triangles clockwise, as Unity's front faces.</summary>
    public static Mesh GenerateMesh(GameObject go, Polygon polygon, Vector2 scale, Vector2 offset)
    {
        List<Vector2> pts = polygon.points;
        Vector3[] vertices = new Vector3[pts.Count];
        List<int> idx = new List<int>();
        for (int i = 0; i < pts.Count; i++)
        {
            // Scale is applied per axis before the offset, so (1,2) at scale (2,2) and offset
            // (1,0) becomes (3,4,0).
            vertices[i] = new Vector3(pts[i].x * scale.x + offset.x, pts[i].y * scale.y + offset.y, 0f);
            idx.Add(i);
        }
        // Clips in counter-clockwise order whichever way the points wind.
        if (polygon.SignedArea() < 0f)
            idx.Reverse();
        List<int> triangles = new List<int>();
        // Each pass removes one index, so n points give n - 2 triangles, and fewer than three
        // points give none.
        while (idx.Count > 2)
        {
            // With no clean ear left (degenerate input) the first vertex is clipped anyway.
            int ear = 0;
            for (int i = 0; i < idx.Count; i++)
            {
                if (IsEar(pts, idx, i))
                {
                    ear = i;
                    break;
                }
            }
            int n = idx.Count;
            triangles.Add(idx[(ear + n - 1) % n]);
            triangles.Add(idx[(ear + 1) % n]);
            // Previous, next, then the ear: for a counter-clockwise corner this order is
            // clockwise.
            triangles.Add(idx[ear]);
            idx.RemoveAt(ear);
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles.ToArray();
        MeshFilter filter = go.GetComponent<MeshFilter>();
        if (filter == null)
            filter = go.AddComponent<MeshFilter>();
        filter.mesh = mesh;
        return mesh;
    }

    /// <summary>A convex corner with no other point inside or on its triangle.</summary>
    static bool IsEar(List<Vector2> pts, List<int> idx, int i)
    {
        int n = idx.Count;
        Vector2 a = pts[idx[(i + n - 1) % n]], b = pts[idx[i]], c = pts[idx[(i + 1) % n]];
        // A cross of zero or less rejects reflex and collinear corners.
        if (Cross(b - a, c - b) <= 0f)
            return false;
        for (int j = 0; j < n; j++)
        {
            Vector2 p = pts[idx[j]];
            // Points equal in value to a corner are skipped, and so are repeated copies of that
            // corner.
            if (Same(p, a) || Same(p, b) || Same(p, c))
                continue;
            // All three crosses non-negative means p lies inside the counter-clockwise triangle or
            // on one of its edges.
            if (Cross(b - a, p - a) >= 0f && Cross(c - b, p - b) >= 0f && Cross(a - c, p - c) >= 0f)
                return false;
        }
        return true;
    }

    static bool Same(Vector2 p, Vector2 q)
    {
        return p.x == q.x && p.y == q.y;
    }
}
