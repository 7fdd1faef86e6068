using UnityEngine;

/// <summary>A star of the level: collected when a block touches it, then the level map checks for the win.</summary>
public class Star : MonoBehaviour
{
    public bool isActivated;
    public BlockType type;
    protected Transform _transform;

    void Awake()
    {
        _transform = transform;
    }

    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isActivated && collision.CompareTag("Block"))
        {
            isActivated = true;
            // Found before Pop, which deactivates the star.
            LevelMap map = GetComponentInParent<LevelMap>();
            Pop();
            map.Check();
        }
    }

    public virtual void Pop()
    {
        EffectManager.Instance.GetEffect(EffectType.StarPopUp).Active(_transform.position);
        Deactive();
    }

    protected void Deactive()
    {
        gameObject.active = false;
    }
}
