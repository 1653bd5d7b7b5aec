using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
	/// <summary>
	/// Black cover on the object tagged "Fader". EndScene is polled each frame before a scene
	/// load: each call raises the alpha of the sprite or image by Time.deltaTime, so the fade to
	/// black takes about one second, and it returns true once the cover is opaque.
	/// </summary>
	public class FaderComponent : MonoBehaviour
	{
		public bool EndScene()
		{
			SpriteRenderer sprite = GetComponent<SpriteRenderer>();
			Image image = GetComponent<Image>();
			// Nothing to darken: the scene can load right away.
			if (sprite == null && image == null)
				return true;

			float alpha = (sprite != null) ? sprite.color.a : image.color.a;
			Color c = new Color(0f, 0f, 0f, Mathf.Min(1f, alpha + Time.deltaTime));
			if (sprite != null)
				sprite.color = c;
			else
				image.color = c;

			return c.a >= 1f;
		}
	}
}
