/*
 * Shows one level map at a time as a child of this object, instantiating each map prefab only when
 * first needed and caching it in a five-slot array indexed by zone. The player can cycle maps with
 * the arrow keys or the prev/next buttons. showMap or showMapSigil must run first, because Update,
 * activePortals, hideMap, nextMap and previousMap all index the cache with currentLvlId and expect
 * that slot to be filled. When cycling, maps whose MapManager reports no visited room are skipped.
 */
using UnityEngine;

namespace Goetia
{
	public class MapInstantiator : MonoBehaviour {

		/// <summary>
		/// Navigation buttons: showMap turns them on and hideMap turns them off; showMapSigil
		/// leaves them as they are.
		/// </summary>
		public GameObject prev;
		public GameObject next;

	    public GameObject[] maps;
	    public GameObject overlay;

	    /// <summary>
	    /// Gates the arrow-key handling in Update; set by both show methods and cleared by hideMap.
	    /// </summary>
	    bool mapIsShown;
	    /// <summary>
	    /// Zero-based index shared by maps and mapsInstanciate.
	    /// </summary>
	    int currentLvlId;

	    /// <summary>
	    /// Cache of instantiated maps; a null slot means that map has not been created yet.
	    /// </summary>
	    GameObject[] mapsInstanciate;
	    GameObject map;

		void Start () {

			// Five slots; nextMap and previousMap wrap at this length, so they only reach indices
			// 0 to 4.
			mapsInstanciate = new GameObject[5];
	        
		}

		void Update () {

			if (mapIsShown) {
				if (Input.GetKeyDown (KeyCode.LeftArrow)) {
					previousMap ();
				}
				else if (Input.GetKeyDown (KeyCode.RightArrow)) {
					nextMap ();
				}
			}
		}

		public void showMap() {
			mapIsShown = true;

			string levelName = GameObject.Find ("LevelHelper").GetComponent<GameSingleton> ().CurrentLevelName;
	        // The level name's prefix before the first underscore is a one-based zone number, e.g.
	        // a name starting "03_" gives index 2. int.Parse throws if that prefix is not numeric.
	        currentLvlId = int.Parse (levelName.Split ('_') [0]) - 1;

	        // A prefix of 00 (index -1) or 06 (index 5, outside the cache) falls back to the first
	        // map.
	        if(currentLvlId == -1 || currentLvlId == 5)
	        	currentLvlId = 0;

	        // On first use, instantiate the prefab, parent it here at zero local offset so it sits
	        // on this object, and store it; later calls only reactivate it.
	        if(mapsInstanciate[currentLvlId] == null) {
	            
	            GameObject map = Instantiate(maps[currentLvlId]);

	            map.transform.parent = transform;
	            map.transform.localPosition = new Vector3(0f, 0f, 0f);
	            // The title label is looked up by the name "mapTitle" on every call, so the scene
	            // must contain an object with that name and a Text component.
	            GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = map.GetComponent<MapManager>().title;
	            
	            mapsInstanciate[currentLvlId] = map;
	        
	        } else {

	            mapsInstanciate[currentLvlId].SetActive(true);
	            GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = mapsInstanciate[currentLvlId].GetComponent<MapManager>().title;

	        }
	        
	        overlay.SetActive(true);
	        prev.SetActive(true);
	    	next.SetActive(true);
			
		}

		/// <summary>
		/// zone is one-based with no range fallback, unlike showMap. The prev/next buttons are not
		/// enabled here, but the arrow keys still work because mapIsShown is set.
		/// </summary>
		public void showMapSigil(int zone) {
			mapIsShown = true;
			currentLvlId = zone - 1;

	        if(mapsInstanciate[zone - 1] == null) {
	            
	            GameObject map = Instantiate(maps[zone - 1]);

	            map.transform.parent = transform;
	            map.transform.localPosition = new Vector3(0f, 0f, 0f);
	            GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = map.GetComponent<MapManager>().title;
	            
	            mapsInstanciate[currentLvlId] = map;
	        
	        } else {

	            mapsInstanciate[currentLvlId].SetActive(true);
	            GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = mapsInstanciate[currentLvlId].GetComponent<MapManager>().title;

	        }
	        
	        overlay.SetActive(true);
			
		}

		public void activePortals() {
			// Enables the BoxCollider2D on every PortalComponent under the current map. hideMap
			// does not turn them off again.
			PortalComponent[] portals = mapsInstanciate[currentLvlId].GetComponentsInChildren<PortalComponent>();

			foreach (PortalComponent p in portals) {
				p.GetComponent<BoxCollider2D>().enabled = true;
			}
		}

		public void hideMap() {
			mapIsShown = false;

			// Only the current map needs deactivating, because nextMap and previousMap hide each
			// map before moving on.
			mapsInstanciate[currentLvlId].SetActive(false);
	        GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
	        
	        overlay.SetActive(false);
	        
	        prev.SetActive(false);
	    	next.SetActive(false);
			
		}

		public	void nextMap(){
			// Hide the map being left before the index moves.
			mapsInstanciate[currentLvlId].SetActive(false);
  			currentLvlId++;
  			// Wrap past the last slot, e.g. index 4 plus 1 goes back to 0.
  			if(currentLvlId == mapsInstanciate.Length) {
        		currentLvlId = 0;
        	}
        	if(mapsInstanciate[currentLvlId] != null) {
        		mapsInstanciate[currentLvlId].SetActive(true);

        		//Check s'il est visité, si pas tu next
				if (!mapsInstanciate [currentLvlId].GetComponent<MapManager> ().wasAlreadyVisited ()) {
					// The recursive call starts by deactivating this just-activated map, so only
					// the map it lands on stays visible and only that map's title is shown.
					this.nextMap ();
				} else {
	            	GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = mapsInstanciate[currentLvlId].GetComponent<MapManager>().title;
				}
			}
			else {
				// The slot is still empty, so the map is created here in the same way as in
				// showMap, before the visited check.
				GameObject map = Instantiate(maps[currentLvlId]);
	            map.transform.parent = transform;
	            map.transform.localPosition = new Vector3(0f, 0f, 0f);
	            mapsInstanciate[currentLvlId] = map;

				//Check s'il est visité, si pas tu next
				if (!mapsInstanciate [currentLvlId].GetComponent<MapManager> ().wasAlreadyVisited ()) {
					this.nextMap ();
				} else {
					GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = map.GetComponent<MapManager>().title;
				}
	        }
		}

		/// <summary>
		/// Mirrors nextMap in the other direction, wrapping from index 0 to the last slot.
		/// </summary>
		public void previousMap() {
			mapsInstanciate[currentLvlId].SetActive(false);
  			currentLvlId--;
  			if(currentLvlId < 0) {
        		currentLvlId = mapsInstanciate.Length - 1;
        	}
        	if(mapsInstanciate[currentLvlId] != null) {
        		mapsInstanciate[currentLvlId].SetActive(true);

				//Check s'il est visité, si pas tu next
				if (!mapsInstanciate [currentLvlId].GetComponent<MapManager> ().wasAlreadyVisited ()) {
					this.previousMap();
				}
				else {
	            	GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = mapsInstanciate[currentLvlId].GetComponent<MapManager>().title;
				}
			}
			else {
				GameObject map = Instantiate(maps[currentLvlId]);
	            map.transform.parent = transform;
	            map.transform.localPosition = new Vector3(0f, 0f, 0f);
	            mapsInstanciate[currentLvlId] = map;

				//Check s'il est visité, si pas tu next
				if (!mapsInstanciate [currentLvlId].GetComponent<MapManager> ().wasAlreadyVisited ()) {
					this.previousMap ();
				}
				else {
					GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = map.GetComponent<MapManager>().title;
				}
	        }
		}


	}
}
