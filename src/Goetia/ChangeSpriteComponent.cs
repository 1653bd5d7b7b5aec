/*
 * Waits until the named enigma is recorded by the game data manager, then swaps to spriteOk, turns
 * off the collider, moves the object to the default layer, rescans the pathfinding graph and
 * removes this component.
 */
using UnityEngine;

namespace Goetia
{
	public class ChangeSpriteComponent : MonoBehaviour {

		public string enigmaName;
		public Sprite spriteOk;
		
		private GameDataManager gdm;
		private bool triggered;
		private SpriteRenderer sprite;
		private Collider2D collider2d;

		// Use this for initialization
		void Start () {
			triggered = false;
			GameObject helper = GameObject.Find("LevelHelper");
			if (helper != null)
				{
					GameSingleton gs = helper.GetComponent<GameSingleton>();
					if (gs != null)
						gdm = gs.GameDataManager;
				}
			
			sprite = gameObject.GetComponent<SpriteRenderer>();
			collider2d = gameObject.GetComponent<Collider2D>();
		}
		
		// Update is called once per frame
		void Update () {
			// Without a LevelHelper that has a GameSingleton, gdm stays null and the swap never
			// happens.
			if(!triggered && gdm != null && gdm.Enigmas.Contains(enigmaName))
				ChangeSprite();
		}

		private void ChangeSprite() {
			sprite.sprite = spriteOk;
			if(collider2d != null) {
				collider2d.enabled = false;
			}
			gameObject.layer = 0;
			if (gameObject.tag == "Ground") {
				
				gameObject.tag = "Untagged";
				if(collider2d != null) {
					collider2d.enabled = false;
				}
			}
			// The rescan comes after the collider, layer and tag changes so the graph sees them.
			AstarPath.active.Scan();
			triggered = true;
			Destroy(this);
		}
	}
}
