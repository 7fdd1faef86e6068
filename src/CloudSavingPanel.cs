using UnityEngine;

// Cloud saving panel; only referenced by Controller.
public class CloudSavingPanel : MonoBehaviour
{
}
