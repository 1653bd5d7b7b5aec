using UnityEngine;

namespace Goetia {
  /// <summary>
  /// The marker is hidden from the first enigma until the second one is solved. This Start and
  /// handler take the place of the base ones.
  /// </summary>
  public class DisableMarkerBetweenTwoEnigmas : ActiveMarkerWhenEnigmaTrigger
  {
    public string secondEnigma;

    // Use this for initialization
    void Start()
    {
      if (GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaName) && !GameSingleton.Instance.GameDataManager.Enigmas.Contains(secondEnigma))
      {
        mouse.disableMarker = true;
      }
      // Si on repasse par la meme porte en apres la premiere enigme sans avoir trigger la scene de fin
      else if (GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaName) && GameSingleton.Instance.GameDataManager.Enigmas.Contains(secondEnigma))
      {
        mouse.disableMarker = false;
        Destroy(this);
      }

      // Also subscribes when Start already destroyed this component.
      GameSingleton.Instance.GameDataManager.OnEnigmaUpdated.AddListener(checkEnigmaMarker);
    }

    void checkEnigmaMarker(string enigma)
    {
      // The first enigma being solved hides the marker. The second one, solved after the first,
      // shows it again and ends tracking.
      if (enigma.Equals(enigmaName) && !GameSingleton.Instance.GameDataManager.Enigmas.Contains(secondEnigma))
      {
        mouse.disableMarker = true;
      }
      else if (GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaName) && enigma.Equals(secondEnigma))
      {
        mouse.disableMarker = false;
        Destroy(this);
      }
    }
  }
}
