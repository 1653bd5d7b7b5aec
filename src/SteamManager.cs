#if !UNITY_STANDALONE_OSX
using UnityEngine;


[DisallowMultipleComponent]
class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get
        {
            return false;
        }
    }
}
#endif
