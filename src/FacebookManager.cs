/*
 * Stands in for the Facebook service. The level calls only write log lines. Share and Invite pass
 * the store link to Services.Social and, when the callback reports it done, tell
 * FacebookPanel.Instance that the offer was acted on.
 */
using UnityEngine;

/// <summary>Level analytics (log lines) and the share and invite requests.</summary>
public class FacebookManager : MonoBehaviour
{
    public static FacebookManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void LogLevel(int level, GameMode mode)
    {
        Debug.Log("Facebook: LogLevel " + level + " " + mode);
    }

    public void LogLevelEnd(int level, GameMode mode)
    {
        Debug.Log("Facebook: LogLevelEnd " + level + " " + mode);
    }

    public void Share()
    {
        Services.Social.Share(Controller.storeLink, done => { if (done) FacebookPanel.Instance.OnAction(); });
    }

    public void Invite()
    {
        Services.Social.Invite(Controller.storeLink, done => { if (done) FacebookPanel.Instance.OnAction(); });
    }
}
