using UnityEngine;
using UnityEngine.UI;

// Gift popup for free hints and skips; it shows itself in SetUp.
public class PresentBox : MonoBehaviour
{
    [SerializeField]
    Text hintText, skipText;

    public void SetUp(int hints, int skips)
    {
        hintText.text = "+" + hints;
        skipText.text = "+" + skips;
        gameObject.active = true;
    }

    public void Close()
    {
        gameObject.active = false;
    }
}
