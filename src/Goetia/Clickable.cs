/*
 * Invokes the inspector-set onClick event when OnClick is called, skipping a null event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Goetia{
  public class Clickable : MonoBehaviour {

    public UnityEvent onClick;

    void OnClick(){
      if (onClick != null){
        onClick.Invoke();
      }
    }
  }
}
