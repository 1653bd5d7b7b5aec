/*
 * Lights or dims one codex zone button. The zone choice lives in ScrollViewController's static
 * levelZone and currentZone, so every selector shares it. A click toggles the zone through sc, and
 * each frame a lit selector dims once currentZone names another zone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Goetia{
  public class CodexZoneSelector : MonoBehaviour{

    public string zoneId;

    public Sprite on;
    public Sprite off;

    public ScrollViewController sc;

    Image image;

    // Use this for initialization
    void Start()
    {
      image = GetComponent<Image>();
      // The zone is the level name before its first underscore. If the shared levelZone already
      // matches it, only the previously chosen currentZone lights up.
      if(ScrollViewController.levelZone == GameSingleton.Instance.CurrentLevelName.Split('_')[0]){
        if (ScrollViewController.currentZone == zoneId)
          image.sprite = on;
      }
      else if(GameSingleton.Instance.CurrentLevelName.Split('_')[0] == zoneId){
        image.sprite = on;
        if (ScrollViewController.levelZone != zoneId)
        {
          ScrollViewController.levelZone = zoneId;
          ScrollViewController.currentZone = zoneId;
        }
      }
    }

    public void click()
    {
      if (image.sprite == on){
        image.sprite = off;
        ScrollViewController.currentZone = string.Empty;
        sc.destroyZone();
      }
      else{
        image.sprite = on;
        sc.initZone(zoneId);
      }
    }

    void Update(){
      if(sc != null && ScrollViewController.currentZone != zoneId && image.sprite == on){
        image.sprite = off;
      }
    }
  }
}
