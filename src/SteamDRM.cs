/*
 * Start does nothing unless the static isSteamVersion is set, and it handles DllNotFoundException
 * by logging and quitting. Outside the editor, DeleteSteamAppID removes steam_appid.txt from the
 * working directory and quits if the file remains.
 */
using UnityEngine;
using System.IO;

public class SteamDRM : MonoBehaviour
{
    public static bool isSteamVersion = false; 
    public SteamDRM()
    {
    }

    // Use this for initialization
    void Start () {
        if (!isSteamVersion)
            return;
        try
        {
        }
        catch (System.DllNotFoundException e)
        {
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
            Application.Quit();
        }
    }

    void DeleteSteamAppID()
    {
        if (Application.isEditor)
            return;
        if (File.Exists("steam_appid.txt"))
        {
            try
            {
                File.Delete("steam_appid.txt");
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }

            // A failed delete is only logged by the catch; this recheck is what quits when the
            // file is still there.
            if (File.Exists("steam_appid.txt"))
            {
                Debug.LogError("Cannot delete steam_appid.txt. Quitting...");
                Application.Quit();
            }
        }
    }

    public static string getUserName()
    {
        string nameTowrite = "testGoetia";
        return nameTowrite;
    }
}
