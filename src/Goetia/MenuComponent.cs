/*
 * Provides the action bar menu as a single lazily built instance, which offers action, look and
 * possess entries for the selected object. OpenAction resets the click timer, shows the menu,
 * disables the player, and starts polling for the selected object. Each click handler waits until
 * the timer exceeds BufferClick, closes the menu, and then works on a component of the selected
 * object. CloseAction re-enables the player, tells the selected object to close its menu, and
 * hides the bar.
 */
using UnityEngine;
using System.Collections;

namespace Goetia
{
	public class MenuComponent : MonoBehaviour
	{
		private static MenuComponent instance;
		public float timer;
		public MenuButtonComponent mouseOver;
		private MouseComponent _selectedObject;
		/// <summary>
		/// Seconds after OpenAction before the click handlers act, so clicks within 0.1 s of
		/// opening are ignored.
		/// </summary>
		public float BufferClick = 0.1f;

		public static MenuComponent Instance
		{
			get
			{
				// The first access builds the menu from the ActionBar prefab under Canvas_UI, and
				// later accesses return the same one.
				if (instance == null)
				{
					GameObject canvas = GameObject.Find("Canvas_UI");
					GameObject actionBar = (GameObject)Instantiate(Resources.Load("Prefabs/ActionBar", typeof(GameObject)));
					actionBar.transform.SetParent(canvas.transform);
					instance = actionBar.GetComponent<MenuComponent>();
				}
				return instance;
			}
		}

		public static bool Created
		{
			get { return instance != null; }
		}

		public static bool Active
		{
			// Created is checked first so that asking Active never instantiates the menu.
			get { return Created && Instance.gameObject.activeInHierarchy; }
		}

		public static bool CanOpenNew
		{
			get { return !Active || Instance.MouseOver == null; }
		}

		void Update()
		{
			if (timer < BufferClick)
			{
				timer += Time.deltaTime;
			}
		}

		public MenuButtonComponent MouseOver
		{
			get { return mouseOver; }
		}

		public MouseComponent SelectedObject
		{
			set { _selectedObject = value; }
		}

		IEnumerator RefreshObject()
		{
			while (true)
			{
				yield return new WaitForSeconds(0.1f);
				// Polls every 0.1 s and closes the menu once the selected object is gone.
				// Deactivating the menu in CloseAction stops this coroutine in Unity, and
				// OpenAction starts a new one.
				if (_selectedObject == null)
				{
					CloseAction();
				}
			}
		}

		public void ActionClick()
		{
			if (timer > BufferClick)
			{
				CloseAction();
				// SelectedObject must be set before any click handler runs. The menu closes before
				// the action, so the action runs with player control restored.
				ActionComponent actionComponent = _selectedObject.gameObject.GetComponent<ActionComponent>();
				if (actionComponent != null)
				{
					actionComponent.doIt();
					GoetiaComponent goetia = actionComponent.gameObject.GetComponent<GoetiaComponent>();
					if (goetia != null)
					{
						goetia.isPossessible = true;
					}
				}
			}
		}

		public void LookClick()
		{
			if (timer > BufferClick)
			{
				CloseAction();
				MessageBoxComponent messageBox = _selectedObject.gameObject.GetComponent<MessageBoxComponent>();
				if (messageBox != null)
				{
					messageBox.Display();
				}
			}
		}

		public void PossesClick()
		{
			if (timer > BufferClick)
			{
				CloseAction();
				PosessibleComponent posessible = _selectedObject.gameObject.GetComponent<PosessibleComponent>();
				if (posessible != null)
				{
					// Toggles possession: a free object is possessed and a possessed one is
					// released.
					if (posessible.Possessor == null)
					{
						posessible.RunPosses();
					}
					else
					{
						posessible.RemovePossessor();
					}
				}
			}
		}

		public void OnHover(bool isOver)
		{
			Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 mousePosition = new Vector3(mouseWorld.x, mouseWorld.y, 0f);
			Vector3 menuPosition = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, 0f);
			float distance = Vector3.Distance(mousePosition, menuPosition);
			// The menu stays open while hovered or while the mouse is within 0.39 units in XY.
			// With the menu at (0,0), a mouse at (0.3,0.2) is 0.36 away and keeps it open, while
			// (0.3,0.3) is 0.42 away and closes it.
			bool keepOpen = isOver || distance < 0.39;
			if (!keepOpen)
			{
				CloseAction();
			}
		}

		public void OpenAction()
		{
			timer = 0f;
			this.gameObject.SetActive(true);
			mouseOver = null;
			GameObject.FindGameObjectWithTag("Player").GetComponent<GhostieComponent>().disabled = true;
			this.StartCoroutine("RefreshObject");
		}

		public void CloseAction()
		{
			GameObject.FindGameObjectWithTag("Player").GetComponent<GhostieComponent>().disabled = false;
			if (_selectedObject != null)
			{
				_selectedObject.CloseMenu();
			}
			this.gameObject.SetActive(false);
		}
	}
}
