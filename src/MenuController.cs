using UnityEngine;
using UnityEngine.UI;

// Main menu: the selected mode, its progress text and the level buttons.
public class MenuController : MonoBehaviour
{
    public static MenuController Instance;
    public GameMode currentSelectedMode = GameMode.normal;
    [SerializeField]
    public GameMode currentEvent = GameMode.halloween;
    [SerializeField]
    Text progressText;

    void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        gameObject.active = true;
    }

    public void Hide()
    {
        gameObject.active = false;
    }

    // SetUp rewrites everything the menu shows, so there is nothing else to undo.
    public void Clean()
    {
    }

    public void SetUp()
    {
        progressText.text = PrefInfo.GetTotalUnlockedLevel(currentSelectedMode) + "/" + Controller.GetTotalLevel(currentSelectedMode);
    }

    // The menu again after a lock message closes.
    public void HotStart()
    {
        Show();
        SetUp();
    }

    public void SelectMode(int mode)
    {
        currentSelectedMode = (GameMode)mode;
        SetUp();
    }

    public void SelectLevel(int level)
    {
        if (level <= PrefInfo.GetTotalUnlockedLevel(currentSelectedMode) + 1)
        {
            Controller.Instance.ActiveGame(new LevelData(level, currentSelectedMode));
        }
    }
}
