/*
 * PublishWrapper implementation whose UnlockAchievement returns at once unless
 * SteamManager.Initialized reports true.
 */
using UnityEngine;

public class SteamWrapper : PublishWrapper
{
    public SteamWrapper()
    {
    }

    public string GetLanguage()
    {
        return "";
    }

    public void UnlockAchievement(Achievement a)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
    }
}
