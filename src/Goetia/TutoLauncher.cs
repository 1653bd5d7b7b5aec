/*
 * Shows the map tutorial box once, when the player sprite enters this trigger. The cutscene id
 * recorded in GameDataManager marks it as seen, so the trigger removes itself at Start on later
 * visits and right after showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
public class TutoLauncher : MonoBehaviour
{
	public string cutsceneTutoMap = "cutsceneTutoMap";
	private Vector3 positionTuto = new Vector3(-3000, 3000);
	public string idTutoMap = "tuto_map1";
	
	private void Start()
	{
		if(GameSingleton.Instance.GameDataManager.CutScenes.Contains(cutsceneTutoMap))
			Destroy(gameObject);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "PlayerSprite" && !GameSingleton.Instance.GameDataManager.CutScenes.Contains(cutsceneTutoMap))
		{ 
            GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().Display(string.Empty, idTutoMap, positionTuto, cutsceneTutoMap);
			GameSingleton.Instance.GameDataManager.UpdateCutScene(cutsceneTutoMap);
			Destroy(gameObject);
        }
	}
}
}
