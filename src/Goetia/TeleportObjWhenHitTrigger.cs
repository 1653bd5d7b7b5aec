using UnityEngine;
using System.Collections.Generic;

namespace Goetia{
	/// <summary>
	/// Objects entering this trigger are saved into nextLvl at spawnLocation. Each one is offset
	/// another 0.2 on both axes.
	/// </summary>
	public class TeleportObjWhenHitTrigger : MonoBehaviour
	{	
	    public string nextLvl;
	    public Vector3 spawnLocation;

	    GameDataManager gdm;
	    GameSingleton singleton;
	    int NbObjectAlreadyTeleport;

	    void Start()
	    {
	        singleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
	        gdm = singleton.GameDataManager;

	        // Slot n covers [spawn + 0.2n, spawn + 0.2(n+1)) on x or on y. Any saved object in the
	        // current slot moves n on and restarts the scan. Example: spawn x 5 with an object at
	        // 5.1 starts at 5.2.
	        List<BaseObjectData> nextLvlObjects = gdm.GetObjectInLevel(nextLvl);

	        //On met en place le fait que si l'objet est à cette position, la prochaine position devra etre incrementé. On s'adapte aussi a la levelHauteur pour decaler les objets s'il en deja présent
	        for (int i = 0; i < nextLvlObjects.Count; i++)
	        {
	            if (nextLvlObjects[i].position.x >= spawnLocation.x + (0.2f * NbObjectAlreadyTeleport) && nextLvlObjects[i].position.x < spawnLocation.x + (0.2f * (NbObjectAlreadyTeleport + 1)) || nextLvlObjects[i].position.y >= spawnLocation.y + (0.2f * NbObjectAlreadyTeleport) && nextLvlObjects[i].position.y < spawnLocation.y + (0.2f * (NbObjectAlreadyTeleport + 1)))
	            {
	                NbObjectAlreadyTeleport++;
	                i = -1; // re init car on vient de faire un teleport sur une position qui n'etait pas prise
	            }
	        }
	    }


	    void OnTriggerEnter2D(Collider2D other)
	    {
	        // Only untagged colliders on layer 23 count. The object moved is the collider's
	        // parent, so one must exist.
	        if(other.tag == "Untagged" && other.gameObject.layer == 23)
	        {
	            // on recupere le gameobject principal
	            List<BaseObjectData> gameObjects = new List<BaseObjectData> ();
	            GameObject objToTeleport = other.transform.parent.gameObject;
	            GoetiaComponent goComp = objToTeleport.GetComponent<GoetiaComponent>();

	            // Level and position are set before conversion so the saved record carries them.
	            // The scene copy is destroyed, and the counter moves on to the next slot.
	            goComp.currentLevel = this.nextLvl;
	            objToTeleport.transform.position = new Vector3(spawnLocation.x + (0.2f * NbObjectAlreadyTeleport), spawnLocation.y + (0.2f * NbObjectAlreadyTeleport), objToTeleport.transform.position.z);

	            gameObjects.Add(singleton.GoetiaComponentToData(goComp));

	            Destroy(objToTeleport);

	            gdm.UpdateObjects(gameObjects);
	            NbObjectAlreadyTeleport++;

	        }
	    }
	}
}
