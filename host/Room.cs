// Any level: one plain room with what GameSingleton and the level's scripts look up.
using UnityEngine;

public static partial class Scenes
{
    static void Room(string level)
    {
        Camera(new Vector3(0f, 0f, -10f));
        Obj("Canvas_UI", null, typeof(RectTransform), typeof(Canvas));
        Fader(null);
        RoomObjects(level); RoomEnigmas(level); RoomMiniGames(level); RoomJournal(level); RoomCutScenes(level); RoomSound(level);
    }
    // What each part of the game adds to a room, in its own file.
    static partial void RoomObjects(string level);
    static partial void RoomEnigmas(string level);
    static partial void RoomMiniGames(string level);
    static partial void RoomJournal(string level);
    static partial void RoomCutScenes(string level);
    static partial void RoomSound(string level);
}
