/*
 * Lets a click on this object open its message box directly instead of through the action bar. A
 * press is recorded only when no ActionBar- or MessageBox-tagged object exists and the
 * MouseComponent is enabled. A release under the same conditions shows the box only if a recorded
 * press came before it.
 */
using UnityEngine;

namespace Goetia
{
	[RequireComponent(typeof(MessageBoxComponent))]
	public class InstantMessageComponent : MonoBehaviour 
	{
		/// <summary>
		/// Set on a valid press and cleared when the release shows the box.
		/// </summary>
		private bool buttonDown;
		MouseComponent mouseComponent;

		void Start()
		{
			mouseComponent = this.GetComponent<MouseComponent>();
		}

		void OnMouseDown()
		{
			GameObject actionBar = GameObject.FindGameObjectWithTag("ActionBar");
			GameObject dialogBox = GameObject.FindGameObjectWithTag("MessageBox");
			if (actionBar == null && dialogBox == null)
			{
				if (mouseComponent.isEnabled)
				{
					buttonDown = true;
				}
			}
		}
		
		void OnMouseUp()
		{
			GameObject actionBar = GameObject.FindGameObjectWithTag("ActionBar");
			GameObject dialogBox = GameObject.FindGameObjectWithTag("MessageBox");
			if (actionBar == null && dialogBox == null)
			{
				if (mouseComponent.isEnabled && buttonDown)
				{
					buttonDown = false;
					this.gameObject.GetComponent<MessageBoxComponent>().Display();
				}
			}
		}

	}
}
