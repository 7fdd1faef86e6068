using UnityEngine;

public class GhostDecorate3 : MonoBehaviour
{
    /// <summary>
    /// Public parameterless methods such as these can be called as animation events.
    /// </summary>
    public void PlaySFX()
    {
        SoundManager.Instance.PlaySFX(SFX.ghostPassBy, 0.4f);
    }
    public void PlaySpriseSFX() { SoundManager.Instance.PlaySFX(SFX.suprise, 0.3f); }
    public void Deactive() { gameObject.active = false; }

    // Start is called before the first frame update
    void Start()
    {
        
    }
  
}
