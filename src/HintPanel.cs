using UnityEngine;

// Hint popup; closing it gives back the canPress that GameUI.ShowHintPanel took. It registers with
// BackButton while shown, so the back key closes it.
public class HintPanel : MonoBehaviour, OnBack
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
}
