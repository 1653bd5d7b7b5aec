/*
 * Zone button for the journal. TrySelect shows the active sprite and fires OnSelect unless the
 * zone is empty, and returns whether it did. Read shows the asterisk when false, and Empty dims
 * the image to 0.4 alpha.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Goetia
{
	public class JournalZoneSelector : MonoBehaviour {
		
		public UnityEvent OnSelect;
		
		public Sprite spriteActive;
		public Sprite spriteInactive;
		public GameObject asterisque;
		
		private bool empty;

		void Awake()
		{
			image = GetComponent<Image>();
		}
		
		private Image image;

		public bool Read
		{
			get
			{
				return read; 
			}
			set
			{
				read = value;
				UpdateReadIcon();
			}
		}
		
		public bool Empty
		{
			get
			{
				return empty; 
			}
			set
			{
				empty = value;
				UpdateReadIcon();
			}
		}

		private bool read = true;
		
		// Use this for initialization
		void Start () {
		}
		
		public void Select() {
			TrySelect();
		}

		public bool TrySelect()
		{
			if (!empty)
			{
				image.sprite = spriteActive;
				OnSelect.Invoke();
				return true;
			}
			return false;
		}
		
		public void UnSelect() {
			image.sprite = spriteInactive;
		}
		
		private void UpdateReadIcon()
		{
			asterisque.SetActive(!read);
			image.color = empty ? new Color(1f, 1f, 1f, 0.4f) : Color.white;
		}
	}
}
