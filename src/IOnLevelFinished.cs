/// <summary>Told by the level map when its requirement is met.</summary>
public interface IOnLevelFinished
{
    void OnFinished(LevelMap levelMap, int totalStar);
}
