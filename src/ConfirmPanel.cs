using UnityEngine;
using UnityEngine.UI;

// Notice that a hardest-mode chapter is unlocked: phase i unlocks chapter i + 1.
public class ConfirmPanel : MonoBehaviour
{
    [SerializeField]
    Text chapterText;

    public void SetUp(int phase)
    {
        chapterText.text = (phase + 1).ToString();
    }

    public void Active()
    {
        gameObject.active = true;
    }

    public bool IsActive()
    {
        return gameObject.active;
    }

    public void Close()
    {
        gameObject.active = false;
    }
}
