/// <summary>Music and sound effects; indexes SoundManager.clips (medal1..3 = 8, 9, 10).</summary>
public enum SFX
{
    theme, halloweenTheme, jinglebell, openGame, button2, popUpOpen, popUpClose, clickSFX,
    medal1, medal2, medal3,
    slice, nextLevel, restart, backhome, ghost, ghostPassBy, suprise, win
}
