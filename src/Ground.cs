/*
 * Makes the object's own 2D collider visible at Start. It reads the collider type, builds a
 * polygon from the collider, generates a mesh from it and assigns the material.
 */
using UnityEngine;
using static PolygonGenerator2D;

public class Ground : MonoBehaviour
{
    private Polygon.ColliderType colliderType;
    public Material material;

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        colliderType = Polygon.GetColliderType(gameObject);
        GenerateMesh(gameObject, Polygon.CreateFromCollider(gameObject), new Vector2(1, 1), Vector2.zero);
        GetComponent<MeshRenderer>().material = material;
    }
}
