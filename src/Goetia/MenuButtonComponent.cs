/*
 * Colors a menu button's Image as disabled, normal or hovered, and fires OnClick on a mouse press
 * while interactable. On hover the button registers itself as the parent menu's mouseOver, and on
 * exit it clears that only if it is still the one registered. Setting interactable recolors at
 * once once Awake has fetched the Image.
 */
using Goetia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Goetia
{
	public class MenuButtonComponent : MonoBehaviour
	{
		public bool interactable
		{
			get {
				return _interactable;
			}
			set {
				_interactable = value;
				// The image is null before Awake, so only the flag is stored then; Start applies
				// the color later.
				if (image) {
					ChangeColor();
				}
			}
		}

		private Image image;
		public Color disabledColor;
		public Color normalColor;
		public Color selectedColor;

		public UnityEvent OnClick;

		public MenuComponent parentMenu;

		private bool over;
		private bool _interactable = false;
		private void Awake()
		{
			this.image = GetComponent<Image>();
			over = false;
		}

		void Start()
		{
			ChangeColor();
		}

		void ChangeColor()
		{
			if (!_interactable) {
				image.color = disabledColor;
			}
			else if (over) {
				image.color = selectedColor;
			}
			else {
				image.color = normalColor;
			}
		}

		private void OnMouseEnter()
		{
			this.over = true;
			if (_interactable) {
				image.color = selectedColor;
				this.parentMenu.mouseOver = this;
			}
		}
		private void OnMouseExit()
		{
			this.over = false;
			if (_interactable) {
				image.color = normalColor;

				if (parentMenu.mouseOver == this) {
					parentMenu.mouseOver = null;
				}
			}
		}
		private void OnMouseDown()
		{
			if (_interactable) {
				// Resets the hover look before the click handler runs.
				over = false;
				image.color = normalColor;
				OnClick.Invoke();
			}
		}
	}
}
