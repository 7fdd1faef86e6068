public class LevelData
{
    public int level;
    public GameMode mode;

    public LevelData(int level, GameMode mode)
    {
        this.level = level;
        this.mode = mode;
    }

    /// <summary>The following level of the same mode.</summary>
    public LevelData next
    {
        get { return new LevelData(level + 1, mode); }
    }
}
