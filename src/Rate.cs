using UnityEngine;

// Rating prompt; nothing opens it.
public class Rate : MonoBehaviour
{
    public bool IsActive()
    {
        return gameObject.active;
    }
}
