/*
 * Shows a zoomed sprite together with the other sprites of the same group, and lets the player
 * page through them with next and previous buttons. Display must run first, because it fills the
 * sprite list and the current index that Next and Previous read. Update does the fades from two
 * flags: fadeIn raises the alpha of the image and buttons, and fadeOut, set by Quit, lowers it.
 * When the fade-out ends, Update hides foregroundZoom and this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Goetia
{
	public class CodexZoomComponent : MonoBehaviour
	{
		public Image exitButton;
		public Image img;
		public Image nextButton;
		public Image previousButton;
		public GameObject foregroundZoom;
		/// <summary>
		/// The group built by RegroupSameBookImages. currentIndex is the position of the shown
		/// sprite in this list.
		/// </summary>
		private List<Sprite> imgs;
		private int currentIndex;
		private bool fadeIn = false;
		private bool fadeOut = false;
		private bool fadeInNextprevButtons = false;

		void Start()
		{
			// Replaces any Image assigned in the inspector with the Image on this object.
			img = GetComponent<Image>();
		}

		void Update()
		{
			if (fadeIn)
			{
				Color c = img.color;
				// Alpha rises by the frame time, so a fade from alpha 0 to 1 takes about one
				// second.
				c.a += Time.deltaTime;
				img.color = c;

				if (fadeInNextprevButtons)
				{
					if (currentIndex < imgs.Count - 1)
					{
						c = nextButton.color;
						c.a += Time.deltaTime;
						nextButton.color = c;
					}
					else
					{
						// At the first or last sprite, the matching button is hidden rather than
						// faded, and is reset to opaque white.
						nextButton.gameObject.SetActive(false);
						nextButton.color = Color.white;
					}

					if (currentIndex > 0)
					{
						c = previousButton.color;
						c.a += Time.deltaTime;
						previousButton.color = c;
					}
					else
					{
						previousButton.gameObject.SetActive(false);
						previousButton.color = Color.white;
					}
				}

				c = exitButton.color;
				c.a += Time.deltaTime;
				exitButton.color = c;

				// The exit button's alpha decides when the fade-in stops, so the image and the
				// other buttons stop with it.
				if (c.a >= 1.0F)
				{
					fadeIn = false;
				}
			}
			else if (fadeOut)
			{
				Color c = img.color;
				c.a -= Time.deltaTime;
				img.color = c;

				if (nextButton.gameObject.activeInHierarchy && nextButton.color.a > 0.0F)
				{
					c = nextButton.color;
					c.a -= Time.deltaTime;
					nextButton.color = c;
				}
				else
				{
					// A button that is hidden or already transparent is set to fully transparent
					// and turned back on, so the next fade-in starts it from alpha 0.
					nextButton.color = new Color(1.0F, 1.0F, 1.0F, 0.0F);
					nextButton.gameObject.SetActive(true);
				}

				if (previousButton.gameObject.activeInHierarchy && previousButton.color.a > 0.0F)
				{
					c = previousButton.color;
					c.a -= Time.deltaTime;
					previousButton.color = c;
				}
				else
				{
					previousButton.color = new Color(1.0F, 1.0F, 1.0F, 0.0F);
					previousButton.gameObject.SetActive(true);
				}

				c = exitButton.color;
				c.a -= Time.deltaTime;
				exitButton.color = c;

				// The fade-out ends once the exit button's alpha reaches zero.
				if (c.a <= 0.0F)
				{
					fadeOut = false;
					foregroundZoom.SetActive(false);
					gameObject.SetActive(false);
				}
			}
		}

		public void Display(Sprite sprite, List<Sprite> spriteList)
		{
			imgs = new List<Sprite>();
			currentIndex = 0;
			foregroundZoom.SetActive(true);
			imgs = RegroupSameBookImages(sprite, spriteList);

			// currentIndex counts up until a name matches. Example: with ["3_a_1","3_a_2"] and
			// sprite "3_a_2" the index is 1. If no name matches, the loop leaves it at imgs.Count.
			for (int i = 0; i < imgs.Count; i++)
			{
				if (imgs[i].name.Equals(sprite.name))
					break;

				currentIndex++;
			}

			img.sprite = sprite;
			fadeIn = true;

			// With a single sprite there is nothing to page through, so both buttons are hidden.
			if (imgs.Count > 1)
				fadeInNextprevButtons = true;
			else
			{
				fadeInNextprevButtons = false;
				nextButton.gameObject.SetActive(false);
				previousButton.gameObject.SetActive(false);
			}
		}

		public List<Sprite> RegroupSameBookImages(Sprite refImg, List<Sprite> spriteList)
		{
			List<Sprite> toReturn = new List<Sprite>();
			// The prefix is the leading numeric underscore parts plus the first non-numeric part.
			// Example: "01_05_cage_2" gives "01_", then "01_05_", then "01_05_cage", and the loop
			// breaks before adding another underscore.
			string[] parts = refImg.name.Split('_');
			string prefix = string.Empty;

			for (int i = 0; i < parts.Length; i++)
			{
				int number;

				if (int.TryParse(parts[i], out number))
				{
					prefix += parts[i];
				}
				else
				{
					prefix += parts[i];
					break;
				}

				if (i < parts.Length - 1)
					prefix += "_";
			}

			foreach (Sprite img in spriteList)
			{
				// Contains matches the prefix anywhere in the name, and the reference sprite
				// matches itself when it is in the list.
				if (img.name.Contains(prefix))
					toReturn.Add(img);
			}

			return toReturn;
		}

		public void Quit()
		{
			// Clears the zoom flag on GameSingleton at once, while the fade-out still runs over
			// the next frames.
			GameSingleton.Instance.IsZoomOn = false;
			fadeOut = true;
		}

		public void Next()
		{
			// Reads the next entry with no bounds check. Next relies on the next button being
			// hidden at the last index.
			currentIndex++;
			img.sprite = imgs[currentIndex];

			if (currentIndex == imgs.Count - 1)
				nextButton.gameObject.SetActive(false);

			if (!previousButton.gameObject.activeInHierarchy)
				previousButton.gameObject.SetActive(true);
		}

		public void Previous()
		{
			currentIndex--;
			// Reads the previous entry the same way, and relies on the previous button being
			// hidden at index 0.
			img.sprite = imgs[currentIndex];

			if (currentIndex == 0)
				previousButton.gameObject.SetActive(false);

			if (!nextButton.gameObject.activeInHierarchy)
				nextButton.gameObject.SetActive(true);
		}
	}
}
