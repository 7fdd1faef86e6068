using UnityEngine;

// Hint popup; closing it gives back the canPress that GameUI.ShowHintPanel took.
public class HintPanel : MonoBehaviour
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
