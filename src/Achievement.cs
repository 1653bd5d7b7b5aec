/// <summary>
/// Achievements handed to PublishWrapper.UnlockAchievement.
/// </summary>
public enum Achievement
{
    Freed,
    Eldwitch,
    Catacombs,
    Oakmarsh,
    Labyrinth,
    Family,
    Curiosity,
    Explorator,
    Reader
}
