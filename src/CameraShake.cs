/*
 * Shakes the object it sits on by moving its local position by a random offset every frame for the
 * given time, then puts it back. Awake sets Instance for callers.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Shake(float duration, float magnitude)
    {
        StartCoroutine(DoShake(duration, magnitude));
    }

    IEnumerator DoShake(float duration, float magnitude)
    {
        Vector3 origin = transform.localPosition;
        float timer = duration;
        while (timer > 0f)
        {
            // Offsets x and y within plus or minus magnitude and keeps z.
            transform.localPosition = origin + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0f);
            timer -= Time.deltaTime;
            yield return null;
        }
        transform.localPosition = origin;
    }
}
