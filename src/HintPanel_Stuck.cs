using UnityEngine;

// Hint offer for a player who seems stuck; GameController restarts the level when it closes unless the hint was taken.
public class HintPanel_Stuck : MonoBehaviour
{
    public void Active()
    {
        gameObject.active = true;
    }

    public void Close()
    {
        GameController.Instance.ui.canPress = true;
        gameObject.active = false;
    }

    public void Hint()
    {
        GameController.Instance.StopWaitingForStuckHintPanel();
        GameController.Instance.ui.Hint();
        Close();
    }
}
