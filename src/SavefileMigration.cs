using System.IO;
using UnityEngine;

//classe permettant de gerer le concept de migration de version de savesFile. Notamment celle de steamSave en SteamName_Savefile
//gerer en un seul fichier.
public class SavefileMigration : MonoBehaviour
{
    public SavefileMigration()
    {
    }

    public void migrate(string steamName)
    {
        //migration des savefiles
        if (File.Exists(Path.Combine(Application.persistentDataPath, "saveFile.json")))
        {
            // Copies only when no per-player save exists, so an existing one is never overwritten.
            // The shared saveFile.json is kept.
            if (!File.Exists(Path.Combine(Application.persistentDataPath, steamName + "_saveFile.json")))
            {
                File.Copy(Path.Combine(Application.persistentDataPath, "saveFile.json"), Path.Combine(Application.persistentDataPath, steamName + "_saveFile.json"));
            }
        }
    }
}
