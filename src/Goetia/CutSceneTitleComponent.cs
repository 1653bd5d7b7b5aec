/*
 * Fades the ZoneName text in and then out the first time this object loads, recording its name at
 * once so later loads skip it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Goetia
{
	public class CutSceneTitleComponent : MonoBehaviour {
		
		private bool isTrigger;
		private GameDataManager manager;
		private Text ZoneName;
		private bool zoneNameFadeIn;
		private bool zoneNameFadeOut;
		private float timerZoneName;

				
		// Use this for initialization
		void Start () {

			ZoneName = GameObject.Find("ZoneName").GetComponent<Text>();
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			// pour testou si la cutscene n'as pas déjà était vu
			foreach(string cutScene in cutScenes)
			{
				if(cutScene.Contains (name))
					isTrigger = true;
			}

			if(!isTrigger)
			{
				zoneNameFadeIn = true;
				manager.UpdateCutScene(name);
			}

		}
		
		// Update is called once per frame
		void Update () {


			if(!isTrigger)		
			{
				if(zoneNameFadeIn)
				{
					
					Color colorZone = ZoneName.color;
					// Alpha rises by 1 per second. Once it reaches 1 the timer runs, and the
					// fade-out begins on the first frame where the timer already exceeds 2, so the
					// text stays fully visible for just over 2 seconds.
					colorZone.a += Time.deltaTime;
					ZoneName.color = colorZone;
					
					if(ZoneName.color.a >= 1)
					{
						if(timerZoneName > 2)
						{
							zoneNameFadeOut = true;
							zoneNameFadeIn = false;
						}
						timerZoneName += Time.deltaTime;
					}
				}
				if(zoneNameFadeOut)
				{
					Color colorZone = ZoneName.color;
					colorZone.a -= Time.deltaTime;
					ZoneName.color = colorZone;
					
					if(ZoneName.color.a <= 0)
						zoneNameFadeOut = false;
				}
					
			}
		}
	}
}
