/*
 * Sets the Animator bool idTrigger and sends functionToCall with codeId to a named component;
 * Update clears the bool once state idStateAnim is reached.
 */
using UnityEngine;

namespace Goetia
{
	public class ActionStartAnimComponent : ActionComponent
	{
		public string	gameObjectToCall;
		public string	classToCall;
		public	string	functionToCall;
		public string	codeId;
		public	string	idTrigger;
		public	string	idStateAnim;

		private	Animator	anim;

		void	Start()
		{
			anim = GetComponent<Animator>();
		}

		void	Update()
		{
			if (anim.GetCurrentAnimatorStateInfo(0).IsName(idStateAnim) && anim.GetBool(idTrigger))
				anim.SetBool(idTrigger, false);
		}

		public override void	doIt()
		{
			anim.SetBool(idTrigger, true);
			GameObject.Find(gameObjectToCall).GetComponent(classToCall).SendMessage(functionToCall, codeId);
		}
	}
}
