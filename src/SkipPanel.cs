using UnityEngine;

// Skip popup; closing it gives back the canPress that GameUI.ShowSkipPanel took. It registers with
// BackButton while shown, so the back key closes it.
public class SkipPanel : MonoBehaviour, OnBack
{
    public void Active()
    {
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
    }

    public void Close()
    {
        Hide();
        GameController.Instance.ui.canPress = true;
    }

    // A used skip closes the panel without giving canPress back: the result holds it.
    public void Hide()
    {
        BackButton.Instance.Back(false);
        BackButton.Instance.Done();
        gameObject.active = false;
    }

    public void OnBack()
    {
        Close();
    }
}
