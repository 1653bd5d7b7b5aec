// Any level: one plain room with what GameSingleton and the level's scripts look up.
using UnityEngine;

public static partial class Scenes
{
    static void Room(string level)
    {
        Camera(new Vector3(0f, 0f, -10f));
        Obj("Canvas_UI", null, typeof(RectTransform), typeof(Canvas));
        Fader(null);
    }
}
