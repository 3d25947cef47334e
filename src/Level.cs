/// <summary>
/// LevelLock keys of the lesson 4 scenes, as elrivexCCPermanentData sets them.
/// </summary>
public static class Level
{
    public const ushort elrivex_Scene421 = 421;
    public const ushort elrivex_Scene422 = 422;
}
