// Saved objects: the stuff prefab that GameSingleton.LoadObjects makes again in the level where the
// player left the object, holding its id and the level it comes from as its prefab does.
using Goetia;
using UnityEngine;

public static partial class Scenes
{
    static partial void InstallSaves()
    {
        const string torch = "02_08_tour_OBJETS.drapeau-torche";
        Resources.RegisterPrefab("Prefabs/graphic/stuff/" + torch, () =>
        {
            var goetia = Sprite(torch, null, Color.white).AddComponent<GoetiaComponent>();
            goetia.objectId = goetia.prefabName = torch;
            goetia.originLevel = "02_08_TOUR";
            return goetia.gameObject;
        });
    }
}
