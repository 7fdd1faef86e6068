/*
 * Callers write the three texts with SetUp, switch on any extras with Connection, Mode1Tut,
 * MaxSliceTut or Congrat, and show it with Active; extras stay on until Close, which alone resets
 * texts and extras together.
 */
using UnityEngine;
using UnityEngine.UI;

// Message popup: three texts, plus the scene's connection tip, tutorials and congratulation.
public class MessagePanel : MonoBehaviour
{
    [SerializeField]
    Text titleText, bodyText, footerText, maxSliceText;
    [SerializeField]
    GameObject connectionTip, mode1Tutorial, maxSliceTutorial, congratulation;

    public void SetUp(string title, string body, string footer)
    {
        titleText.text = title;
        bodyText.text = body;
        footerText.text = footer;
    }

    public void Active()
    {
        gameObject.active = true;
    }

    // Hides the panel and empties it, so the next message starts clean.
    public void Close()
    {
        gameObject.active = false;
        SetUp(string.Empty, string.Empty, string.Empty);
        // Extras are switched off one by one here, so a new extra object needs its own line in
        // Close.
        connectionTip.active = false;
        mode1Tutorial.active = false;
        maxSliceTutorial.active = false;
        congratulation.active = false;
    }

    public void Connection()
    {
        connectionTip.active = true;
    }

    public void Mode1Tut()
    {
        mode1Tutorial.active = true;
    }

    public void MaxSliceTut(int current, int max)
    {
        maxSliceTutorial.active = true;
        // Shows the slice count against the limit, e.g. current 2 and max 2 give "2/2".
        maxSliceText.text = current + "/" + max;
    }

    public void Congrat()
    {
        congratulation.active = true;
    }
}
