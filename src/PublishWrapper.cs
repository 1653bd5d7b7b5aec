/// <summary>
/// Store platform seen by the game: its language and its achievements. PublishWrapperFactory
/// returns the one in use.
/// </summary>
public interface PublishWrapper
{
    string GetLanguage();

    void UnlockAchievement(Achievement a);
}
