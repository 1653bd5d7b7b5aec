/*
 * Adds the shared exit step for code panels: quit starts the fade-out, stops accepting clicks and
 * turns the HUD back on, and Active reads false while the fade-out runs.
 */
using UnityEngine;

namespace Goetia
{
    public class ActionCodeComponentBase : ActionShowImageComponent
    {
        public bool Active
        {
            get
            {
                return !fadeOut;
            }
        }

        public virtual void quit()
        {
            fadeOut = true;
            textOn = false;
            GameSingleton.Instance.disableHUD = false;
        }

    }
}
