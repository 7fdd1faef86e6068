using UnityEngine;

/// <summary>
/// Enables the next decoration in turn when the timer runs out: first after the serialized delay,
/// then every 300 to 599 s.
/// </summary>
public class GhostDecorate2 : MonoBehaviour
{
    [SerializeField] GameObject[] objs;
    int index = 0;
    [SerializeField] float timer = 20f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            // The int overload of Random.Range is used, so the upper bound 600 is excluded.
            timer = Random.Range(300, 600);
            // Only enables; turning them off is left to the objects themselves, and an empty objs
            // array would throw here.
            objs[index].active = true;
            index++;
            if (index >= objs.Length)
            {
                index = 0;
            }
        }
    }
}
