/*
 * Deactivates and reactivates its own GameObject once at Start, so its components' OnDisable and
 * OnEnable callbacks both run.
 */
using UnityEngine;

namespace Goetia
{
    public class DisableEnable : MonoBehaviour
    {
        void Start()
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }
}
