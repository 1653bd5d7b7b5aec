/*
 * Acts as a page button for an image view. A close button shuts the view and removes the
 * subtitles; any other button turns the page forward or back and resets the subtitles.
 */
using UnityEngine;

namespace Goetia
{
	public class ChangePageButton : MonoBehaviour {

		public bool close;
		public bool next = true;
		public SubtitleController subtitle;
		[HideInInspector]
		public ActionShowImageComponent asic;

		private SpriteRenderer sprite;
		private bool active;

		// Use this for initialization
		void Start () {
			active = true;
			sprite = GetComponent<SpriteRenderer>();
		}

		void OnMouseDown() {
			if(close) {
				asic.Close();
				subtitle.DestroySubtitles();
			} else if(active) {
				asic.ChangePage(next);
				subtitle.InitSubtitles();
			}
		}

		// Update is called once per frame
		void Update () {
			if(!close) {
				// The button is hidden and ignores clicks when there is no page in its direction.
				active = !((next && asic.IsLastPage) || (!next && asic.IsFirstPage));
				sprite.enabled = active;
			}
		}
	}
}
