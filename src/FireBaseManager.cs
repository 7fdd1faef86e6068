/*
 * Reports analytics as Debug.Log lines, one per call, each prefixed with Firebase and the call's
 * name plus any level, mode or value. Awake sets Instance so other code can reach it.
 */
using UnityEngine;

/// <summary>Analytics events; not rebuilt, each is one log line.</summary>
public class FireBaseManager : MonoBehaviour
{
    public static FireBaseManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void LogLevel(int level, GameMode mode)
    {
        Debug.Log("Firebase: LogLevel " + level + " " + mode);
    }

    public void LogLevelPassed(int level, GameMode mode)
    {
        Debug.Log("Firebase: LogLevelPassed " + level + " " + mode);
    }

    public void LogEvent(CustomEvent customEvent, string value)
    {
        // The enum's name is printed; for example, LogEvent(CustomEvent.Share, "x") writes
        // "Firebase: LogEvent Share x".
        Debug.Log("Firebase: LogEvent " + customEvent + " " + value);
    }

    public void LogPressHint()
    {
        Debug.Log("Firebase: LogPressHint");
    }

    public void LogPressSkip()
    {
        Debug.Log("Firebase: LogPressSkip");
    }

    public void LogPressPremium()
    {
        Debug.Log("Firebase: LogPressPremium");
    }

    public void LogFreeHint()
    {
        Debug.Log("Firebase: LogFreeHint");
    }
}
