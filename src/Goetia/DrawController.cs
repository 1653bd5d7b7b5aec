/*
 * Passes drawEnding and wetEnding on to the assigned CreditController.
 */
using UnityEngine;

namespace Goetia
{
	public class DrawController : MonoBehaviour {

		public CreditController creditController;

		public void drawEnding(){
			creditController.drawEnding ();
		}

		public void wetEnding(){
			creditController.wetEnding ();
		}
	}
}
