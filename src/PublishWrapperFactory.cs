/// <summary>
/// Lazily creates one SteamWrapper on first Instance access and returns that same object
/// afterwards.
/// </summary>
public class PublishWrapperFactory {
    public PublishWrapperFactory()
    {
    }

    static PublishWrapper instance = null;

	public static PublishWrapper Instance
	{
		get
		{
            if (instance == null)
            {
                instance = new SteamWrapper();
            }
            return instance;
		}
	}
}
