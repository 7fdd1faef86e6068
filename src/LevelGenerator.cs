/*
 * Replaces the level on screen: SetUp destroys the previous instance, then instantiates the new
 * prefab under this object and sets up its LevelMap.
 */
using UnityEngine;

/// <summary>Instantiates the selected level's prefab and hands it the level data.</summary>
public class LevelGenerator : MonoBehaviour
{
    public LevelMap selectedLevelMap;
    GameObject level;

    public void SetUp(IOnLevelFinished listener, LevelData data)
    {
        Clean();
        // Level 3 of hardest loads Levels/hardest/3.
        level = Instantiate(Resources.Load<GameObject>("Levels/" + data.mode + "/" + data.level), transform);
        selectedLevelMap = level.GetComponent<LevelMap>();
        selectedLevelMap.SetUp(listener, data);
    }

    public void Clean()
    {
        if (level != null)
            Destroy(level);
    }
}
