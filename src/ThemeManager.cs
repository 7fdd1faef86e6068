using UnityEngine;

public class ThemeManager : MonoBehaviour
{
    public static ThemeManager Instance;
    [SerializeField]
    GameObject[] themes;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Shows the theme of that mode and hides the others.</summary>
    public void ChangeTheme(GameMode mode)
    {
        for (int i = 0; i < themes.Length; i++)
        {
            themes[i].active = i == (int)mode;
        }
    }
}
