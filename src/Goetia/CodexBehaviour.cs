/*
 * Forwards Open calls to the assigned ScrollViewController.
 */
using UnityEngine;

namespace Goetia {
  public class CodexBehaviour : MonoBehaviour {

    public ScrollViewController scroll;

    public void Open()
    {
      scroll.Open();
    }
  }
}
