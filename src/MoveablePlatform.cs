using UnityEngine;

/// <summary>Moves back and forth between its start and start + offset while running; a door button starts it.</summary>
public class MoveablePlatform : MonoBehaviour, IOnButtonActivated
{
    [SerializeField] Vector3 offset;
    [SerializeField] float speed = 1f;
    [SerializeField] bool isRunning;
    Vector3 startPosition;
    float timer;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    void Update()
    {
        if (isRunning)
        {
            timer += Time.deltaTime;
            transform.localPosition = startPosition + offset * Mathf.PingPong(timer * speed, 1f);
        }
    }

    public void Active()
    {
        isRunning = true;
    }

    public void Stop()
    {
        isRunning = false;
    }
}
