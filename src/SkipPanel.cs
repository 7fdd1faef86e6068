using UnityEngine;

// Skip popup; closing it gives back the canPress that GameUI.ShowSkipPanel took.
public class SkipPanel : MonoBehaviour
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
}
