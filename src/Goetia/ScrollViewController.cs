/*
 * Lists the codex pages of one zone in a scrolling view and shows the selected page in mainImg.
 * initZone keeps the codex entries whose name, before the first underscore, matches the zone, and
 * sizes the scroll content. It then has loadItem build the first seven entries at once, and Update
 * adds one remaining entry per frame using the shared counter i that loadItem leaves behind. Each
 * entry's sprite is loaded from Resources under Books, with a language-suffixed fallback. The zone
 * is static, so Open reopens the last zone shown.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Goetia;

namespace Goetia {
public class ScrollViewController : MonoBehaviour {

		public GameObject prefabToInstanciate;
		public Image mainImg;
		public RectTransform viewportContent;
    public static string currentZone = "00";
		public static string levelZone = string.Empty;

		private float initY;
		public float initX = 75;
		/// <summary>
		/// Height of one entry in content units. It drives both the content size and each entry's
		/// offset.
		/// </summary>
		private int sizeItem = 150;
		public float step;
		public List<GameObject> codexItems;
		public List<string> codex;
		public CodexZoomComponent zoom;
		public Scrollbar scroll;
		/// <summary>
		/// Index of the next entry to build, shared by loadItem and Update.
		/// </summary>
		int i;
		List<Sprite> spriteList;
		List<string> codexCurrentZone;

    void Awake(){
			codexItems = new List<GameObject> ();
      codex = null;
			codexCurrentZone = new List<string> ();
      codex = GameSingleton.Instance.GameDataManager.Codex;
    }

    public void destroyZone(){
			// Destroys the built entries but keeps the list object; initZone replaces it
			// afterwards.
			mainImg.color = Color.clear;
			foreach (GameObject item in codexItems) {
				Destroy (item);
			}
		}

		public void Open(){
			Debug.Log(currentZone);
			initZone (currentZone);
		}

		public void Zoom(){
			// Zoom proceeds only when a page is shown in full white. initZone and destroyZone set
			// the colour to clear, so zoom stays blocked until something makes it white.
			if (mainImg.sprite != null && mainImg.color == Color.white) {
				zoom.gameObject.SetActive (true);
				zoom.Display(mainImg.sprite, spriteList);
        GameSingleton.Instance.IsZoomOn = true;
      }
		}

		public void initZone(string zone){
			// A value of 1 puts the scrollbar at the top.
			scroll.value = 1;
			currentZone = zone;
			destroyZone ();
			codexItems = new List<GameObject> ();
			codexCurrentZone = new List<string>();
			mainImg.color = Color.clear;
			for (int i = 0; i < codex.Count;i++) {
				if (codex [i].Split ('_') [0] == currentZone) {
					codexCurrentZone.Add (codex [i]);
				}
        //Edit for codex 01 to have page of zone 00
        if (currentZone == "01" && codex [i].Split ('_') [0] == "00") {
					codexCurrentZone.Add (codex [i]);
				}
			}
      // Content height is 150 per entry. initY and the offset in loadItem cancel that height, so
      // entry i sits at y = -75 - 150*i; three entries land at -75, -225 and -375.
      viewportContent.sizeDelta = new Vector2(0, sizeItem*codexCurrentZone.Count);
			initY = sizeItem * codexCurrentZone.Count - sizeItem/2;
			loadItem ();
		}

    public void loadItem(){
			spriteList = new List<Sprite>();
			// Builds at most seven entries now. The loop leaves i at the entry count or at 7,
			// where Update continues.
			for (i = 0; i < 7; i++) {
        if (i >= codexCurrentZone.Count)
        {
          break;
        }

				GameObject currentItem = Instantiate(prefabToInstanciate);
				currentItem.transform.parent = viewportContent.transform;
				currentItem.transform.localPosition = new Vector3(initX, initY-sizeItem*i-viewportContent.sizeDelta.y, 0);
				currentItem.transform.localScale = new Vector3(1,1,1);
				codexItems.Add (currentItem);
				Sprite spriteMenu = Resources.Load<Sprite>("Books/" + codexCurrentZone[i]);
				// A page is first looked up by its plain name; if that fails, the name plus an
				// underscore and the current language is tried.
				if(spriteMenu == null){
					spriteMenu = Resources.Load<Sprite>("Books/" + codexCurrentZone[i] + "_" + Localization.language);
				}
				spriteList.Add(spriteMenu);
        ItemCodexComponent codexComponent = currentItem.GetComponentInChildren<ItemCodexComponent>();
				codexComponent.myImg = codexComponent.GetComponent<Image>();
				codexComponent.myImg.sprite = spriteMenu;
				codexComponent.mainImg = mainImg;
				// The first entry becomes the initially selected page, though mainImg stays clear.
				if(i == 0)
				{
					mainImg.sprite = spriteMenu;
				}
			}
    }

		// Update is called once per frame
		void Update () {
			// Adds one more entry per frame until the zone is complete, built the same way as in
			// loadItem. Unlike loadItem, it never changes mainImg.
			if (i < codexCurrentZone.Count ) {

				GameObject currentItem = Instantiate(prefabToInstanciate);
				currentItem.transform.parent = viewportContent.transform;
				currentItem.transform.localPosition = new Vector3(initX, initY-sizeItem*i-viewportContent.sizeDelta.y, 0);
				currentItem.transform.localScale = new Vector3(1,1,1);
				codexItems.Add (currentItem);
				Sprite spriteMenu = Resources.Load<Sprite>("Books/" + codexCurrentZone[i]);
				if(spriteMenu == null){
					spriteMenu = Resources.Load<Sprite>("Books/" + codexCurrentZone[i] + "_" + Localization.language);
				}
				spriteList.Add(spriteMenu);
        ItemCodexComponent codexComponent = currentItem.GetComponentInChildren<ItemCodexComponent>();
				codexComponent.myImg = codexComponent.GetComponent<Image>();
				codexComponent.myImg.sprite = spriteMenu;
				codexComponent.mainImg = mainImg;
				i++;
			}
		}
}

}
