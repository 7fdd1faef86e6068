using UnityEngine;

// Rating prompt; nothing opens it (GAPS D.7).
public class Rate : MonoBehaviour
{
    public bool IsActive()
    {
        return gameObject.active;
    }
}
