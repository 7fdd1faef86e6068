using UnityEngine;

// Hint offer for a player who seems stuck; GameController restarts the level when it closes unless the hint was taken.
// It registers with BackButton while shown, so the back key closes it.
public class HintPanel_Stuck : MonoBehaviour, OnBack
{
    public void Active()
    {
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
    }

    public void Close()
    {
        BackButton.Instance.Back(false);
        BackButton.Instance.Done();
        GameController.Instance.ui.canPress = true;
        gameObject.active = false;
    }

    public void OnBack()
    {
        Close();
    }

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
