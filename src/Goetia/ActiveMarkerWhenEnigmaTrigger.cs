/*
 * Clears mouse.disableMarker once the enigma named enigmaName is solved. If GameDataManager
 * already lists it, this happens in Start; otherwise it happens when OnEnigmaUpdated reports that
 * name. The component then destroys itself.
 */
using UnityEngine;

namespace Goetia {
  public class ActiveMarkerWhenEnigmaTrigger : MonoBehaviour
  {
    public MouseComponent mouse;
    public string enigmaName;

    // Use this for initialization
    void Start () {
      if (GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaName))
      {
        mouse.disableMarker = false;
        Destroy(this);
      }
      else
      {
        GameSingleton.Instance.GameDataManager.OnEnigmaUpdated.AddListener(checkEnigmaMarker);
      }
    }

    void checkEnigmaMarker(string enigma)
    {
      if (enigma.Equals(enigmaName))
      {
        mouse.disableMarker = false;
        Destroy(this);
      }
    }
  }
}
