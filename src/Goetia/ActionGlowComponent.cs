/*
 * Pulses the object's sprite alpha and forwards a code id. doIt either fades the sprite up to full
 * alpha and back to zero, or with onlyFadeOut jumps straight to full and fades down. In both cases
 * it then sends codeId to a component found by name.
 */
using UnityEngine;

namespace Goetia
{
	public class ActionGlowComponent : ActionComponent
	{
		public string gameObjectToCall;
		public string classToCall;
		public string functionToCall;
		public string codeId;
		public bool onlyFadeOut = false;

		bool fadeIn;
		bool fadeOut;
		
		protected SpriteRenderer sprite;	

		public override void Start()
		{
			base.Start();

			sprite = GetComponent<SpriteRenderer>();
			
		}

		// Update is called once per frame
		void Update()
		{
			if (fadeIn)
			{
				if (sprite.color.a < 1.0f)
				{
					Color c = sprite.color;
					c.a += Time.deltaTime;
					sprite.color = c;
				} else {
					fadeIn = false;
					fadeOut = true;
				}
			}

			if (fadeOut)
			{
				if (sprite.color.a > 0.0f)
				{
					Color c = sprite.color;
					c.a -= Time.deltaTime;
					sprite.color = c;
				} else {
					fadeOut = false;
				}
			}
		}

		public override void doIt()
		{
			if (onlyFadeOut)
			{
				Color c = sprite.color;
				c.a = 1.0f;
				sprite.color = c;
				
				fadeOut = true;
				fadeIn = false;
			}
			else
			{
				fadeOut = false;
				fadeIn = true;
			}

			// gameObjectToCall must name an active object that has a component named classToCall,
			// or Find or GetComponent returns null here.
			GameObject.Find(gameObjectToCall).GetComponent(classToCall).SendMessage(functionToCall, codeId);
		}
	}
}
