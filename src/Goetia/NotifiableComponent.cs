/*
 * Lets other code fire whatever listeners were assigned to OnNotify by calling NotifyEvent.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Goetia {


    public class NotifiableComponent : MonoBehaviour 
    {
        public UnityEvent OnNotify;

        public void NotifyEvent() 
        {
	        if(OnNotify != null)
            {
		        OnNotify.Invoke();
	        }
        }
    }

}
