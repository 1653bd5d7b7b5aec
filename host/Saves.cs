// Saved objects: a stuff prefab that GameSingleton.LoadObjects makes again in the level where the
// player left the object, holding the level it comes from as the prefab does.
using Goetia;
using UnityEngine;

public static partial class Scenes
{
    static partial void InstallSaves()
    {
        const string torch = "02_08_tour_OBJETS.drapeau-torche";
        Resources.RegisterPrefab("Prefabs/graphic/stuff/" + torch, () =>
        {
            var goetia = Stuff<PosessibleComponent>(torch, Vector3.zero, null).GetComponent<GoetiaComponent>();
            goetia.originLevel = "02_08_TOUR";
            return goetia.gameObject;
        });
    }
}
