using System.Collections.Generic;
using UnityEngine;
using static PolygonGenerator2D;

/// <summary>A sliceable block: its polygon comes from its 2D collider, its mass is the polygon's area.</summary>
public class Block : MonoBehaviour
{
    public BlockType type;
    public float mass;
    Polygon polygon;

    void Awake()
    {
        polygon = Polygon.CreateFromCollider(gameObject);
        Rebuild();
    }

    void Rebuild()
    {
        GenerateMesh(gameObject, polygon, new Vector2(1, 1), Vector2.zero);
        mass = polygon.Area();
    }

    /// <summary>
    /// Cuts the block along the line through the world points a and b when the segment a-b crosses
    /// its outline at least twice; this block keeps one side, a copy gets the other.
    /// </summary>
    public bool Split(Vector2 a, Vector2 b)
    {
        Vector2 origin = transform.position;
        a -= origin;
        b -= origin;
        List<Vector2> pts = polygon.points;
        List<Vector2> left = new List<Vector2>();
        List<Vector2> right = new List<Vector2>();
        int crossings = 0;
        for (int i = 0; i < pts.Count; i++)
        {
            Vector2 p = pts[i], q = pts[(i + 1) % pts.Count];
            float sp = Cross(b - a, p - a), sq = Cross(b - a, q - a);
            // The segment a-b crosses the edge p-q.
            if (sp * sq <= 0f && sp != sq && Cross(q - p, a - p) * Cross(q - p, b - p) < 0f)
                crossings++;
            // Each vertex goes to its side of the line, an edge's crossing point to both.
            if (sp >= 0f)
                left.Add(p);
            if (sp <= 0f)
                right.Add(p);
            if (sp * sq < 0f)
            {
                Vector2 x = p + (q - p) * (sp / (sp - sq));
                left.Add(x);
                right.Add(x);
            }
        }
        if (crossings < 2 || left.Count < 3 || right.Count < 3)
            return false;
        Block other = Instantiate(gameObject, transform.parent).GetComponent<Block>();
        SetPolygon(left);
        other.SetPolygon(right);
        return true;
    }

    void SetPolygon(List<Vector2> points)
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if (box != null)
            Destroy(box);
        PolygonCollider2D polygonCollider = GetComponent<PolygonCollider2D>();
        if (polygonCollider == null)
            polygonCollider = gameObject.AddComponent<PolygonCollider2D>();
        polygonCollider.points = points.ToArray();
        polygon = new Polygon(points);
        Rebuild();
    }
}
