using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Goetia
{
	public class JournalTab : MonoBehaviour {
		
		public UnityEvent OnSelect;
		
		public Sprite activeTexture_Main;
		public Sprite inactiveTexture_Main;
		public Sprite activeTexture_Secondary;
		public Sprite inactiveTexture_Secondary;
		
		public GameObject asterisque;
		
		public Color activeColor_Main;
		public Color inactiveColor_Main;
		public Color activeColor_Secondary;
		public Color inactiveColor_Secondary;
		
		public bool isMain;
		public int index;
		
		/// <summary>
		/// The asterisk is visible while the tab is unread.
		/// </summary>
		private bool read = true;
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
		
		public bool isComplete;
		
		private Image image;
		void Awake()
		{
			image = GetComponent<Image>();
			text = GetComponentInChildren<Text>();
		}
		
		private Text text;
		
		// Use this for initialization
		void Start () {
			if (isMain)
			{
				switch(index)
				{
				case 0:
					// A main tab with index 6 or more keeps its prefab text.
					text.text = "I";
					break;
				case 1:
					text.text = "II";
					break;
				case 2:
					text.text = "III";
					break;
				case 3:
					text.text = "IV";
					break;
				case 4:
					text.text = "V";
					break;
				case 5:
					text.text = "VI";
					break;
				}
			}
			else
			{
				text.text = string.Empty + (index + 1);
			}
		}
		
		public void Select() {
			// Listeners run before the visuals change.
			OnSelect.Invoke();
			
			if (isMain)
			{
				image.sprite = activeTexture_Main;
				text.color = activeColor_Main;
			}
			else
			{
				image.sprite = activeTexture_Secondary;
				text.color = activeColor_Secondary;
			}
			
			if (isComplete)
			{
				Color c = text.color;
				c.a = 0.4f;
				text.color = c;
			}
		}
		
		public void UnSelect() {
			if (isMain)
			{
				image.sprite = inactiveTexture_Main;
				text.color = inactiveColor_Main;
			}
			else
			{
				image.sprite = inactiveTexture_Secondary;
				text.color = inactiveColor_Secondary;
			}
			
			if (isComplete)
			{
				Color c = text.color;
				c.a = 0.4f;
				text.color = c;
			}
		}
		
		private void UpdateReadIcon()
		{
			asterisque.SetActive(!read);
		}
	}
}
