/*
 * Each time the object is enabled, its first child is shown with a 30% chance, which also plays
 * the pass-by sound. Otherwise the child is hidden.
 */
using UnityEngine;

public class GhostDecorate : MonoBehaviour
{
    void Start()
    {
        
    }

    void OnEnable()
    {
        float rate = Random.Range(0f, 1f);
        if (rate < 0.3f)
        {
            transform.GetChild(0).gameObject.active = true;
            SoundManager.Instance.PlaySFX(SFX.ghostPassBy,0.7f);
        }
        else
        {
            transform.GetChild(0).gameObject.active = false;
        }
    }
    public void Deactive()
    {
        gameObject.active = false;
    }
}
