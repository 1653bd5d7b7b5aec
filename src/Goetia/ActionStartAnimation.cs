/*
 * Fires the Animator's "play" trigger on each doit_event of the sibling ActionComponent, and
 * enables that Animator 0.2 seconds after Start.
 */
using UnityEngine;
using System.Collections;

namespace Goetia
{
	public class ActionStartAnimation : MonoBehaviour
	{
		public Animator anim;

		void	Start()
		{
			GetComponent<ActionComponent>().doit_event.AddListener(startAnim);
			StartCoroutine("delayActiveAnimator");
		}

		private	IEnumerator	delayActiveAnimator()
		{
			yield return new WaitForSeconds(0.2f);
			anim.enabled = true;
		}
		private void	startAnim()
		{
			anim.SetTrigger("play");
		}
	}
}
