/*
 * Reveals a map's sigils once a named enigma is solved but its cutscene is not yet seen, disabling
 * child portal colliders meanwhile. When both are recorded and dontDestroySigils is unset, the
 * sigils are destroyed instead. Either outcome removes the component.
 */
using UnityEngine;

namespace Goetia
{
  public class SigilMapController : MonoBehaviour
  {
    public string enigmaName;
    public string cutsceneName;

    public GameObject[] sigils;

    public bool dontDestroySigils;

    private GameObject enigma;

    void Awake(){
      // Update acts only if a GameObject named enigmaName exists when Awake runs.
      enigma = GameObject.Find(enigmaName);
      if(!dontDestroySigils && 
        //If enigma already solved.
        GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaName) &&
        //If cutscene already seen.
        GameSingleton.Instance.GameDataManager.CutScenes.Contains(cutsceneName)){
        foreach(GameObject sigil in sigils){
          Destroy(sigil);
        }
        Destroy(this);
      }
    }

    void Update()
    {
      if (enigma != null && GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaName) && 
        !GameSingleton.Instance.GameDataManager.CutScenes.Contains(cutsceneName))
      {
        PortalComponent[] portals = GetComponentsInChildren<PortalComponent>();
        foreach(PortalComponent portal in portals){
          portal.GetComponent<BoxCollider2D>().enabled = false;
        }

        foreach (GameObject sigil in sigils)
        {
          sigil.transform.SetParent(this.transform);
          sigil.SetActive(true);
          sigil.GetComponent<MapSigilAnimation>().startAnim();
        }
        Destroy(this);
      }
    }
  }
}
