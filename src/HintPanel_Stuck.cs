using UnityEngine;

// Hint offer for a player who seems stuck: the hint popup with the same close and back key;
// GameController restarts the level when it closes unless the hint was taken.
public class HintPanel_Stuck : HintPanel
{
    public void Hint()
    {
        if (PrefInfo.GetTotalHint() > 0)
        {
            GameController.Instance.StopWaitingForStuckHintPanel();
        }
        GameController.Instance.ui.Hint();
        Close();
    }
}
