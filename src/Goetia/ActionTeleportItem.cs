/*
 * Links this spot to a one-item store for the level TeleportName. Possessing one of
 * objectsToTeleport lets doIt put it in, and possessing nothing lets doIt take the stored item
 * out. Update enables the action only for a listed object or, when the player possesses nothing,
 * only if the store holds something. Both directions run PutGetObjectInRoutine: it blocks objects
 * and portals, walks the ghost to this transform, animates the object, saves its data through
 * GameDataManager and unblocks. A stored object is destroyed by Update once unpossessing finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
	public class ActionTeleportItem : ActionComponent
	{
		public string		TeleportName;
		public Vector3		spawnLocation;

		public string		idMessageFull;
		public string[]		objectsToTeleport;

		/// <summary>
		/// Set after storing; Update then destroys obj the first frame Possessed becomes null.
		/// </summary>
		private bool				unpossesLaunch;
		private GameObject			player;
		private GameSingleton		singleton;
		private GameDataManager		gameData;
		private GameObject			obj;

		void	Start()
		{
			singleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
			gameData = singleton.GameDataManager;
			player = GameObject.FindGameObjectWithTag("Player");
			possessor = player.GetComponent<PossessorComponent>();
		}

		void	Update()
		{
			if (unpossesLaunch && possessor.Possessed == null)
			{
				Destroy(obj);
				unpossesLaunch = false;
			}
			if (possessor.Possessed != null)
			{
				bool isContain = false;
				foreach (string s in objectsToTeleport)
				{
					// Names must match exactly; for example, "Vase" does not match "Vase(Clone)".
					if (s == possessor.Possessed.name)
						isContain = true;
				}
				actionDisabled = !(isContain);
			}
			else
			{
				if (gameData.GetObjectInLevel(TeleportName).Count == 0)
					actionDisabled = true;
				else
					actionDisabled = false;
			}
		}

		public override void doIt()
		{
			if (possessor.Possessed != null)
			{
				bool isContain = false;
				{
					foreach (string s in objectsToTeleport)
					{
						if (s == possessor.Possessed.name)
							isContain = true;
					}
				}
				if (isContain)
				{ 
					// The store takes only one kind of object: it refuses when it already holds an
					// entry whose prefabName differs from the possessed object's name.
					if (gameData.GetObjectInLevel(TeleportName).Count > 0
						&& gameData.GetObjectInLevel(TeleportName)[0].prefabName != player.GetComponent<PossessorComponent>().Possessed.gameObject.name)
						GetComponent<MessageBoxComponent>().Display(string.Empty, idMessageFull);
					else
						PutObjectIn();
				}
				else
					GetComponent<MessageBoxComponent>().Display(string.Empty, idMessageFull);
			}
			else
				GetObject();
		}


		private void	PutObjectIn()
		{
			StartCoroutine(PutGetObjectInRoutine(true));
		}

		private void	GetObject()
		{
			StartCoroutine(PutGetObjectInRoutine(false));
		}

		IEnumerator PutGetObjectInRoutine(bool putIn)
		{
			GhostieComponent	ghostie = player.GetComponent<GhostieComponent>();
			// Blocks objects and portals under this object's hash-code key; the routine's last
			// lines release the same key.
			Utils.enableDisableObject(0, gameObject.GetHashCode().ToString());
			Utils.enableDisablePortal(0, gameObject.GetHashCode().ToString());
			// The object to store stays possessed until it is in.
			if (putIn)
				possessor.unpossessDisabled = true;
			GameObject retrieveObject = null;

			if (!putIn)
			{
				ghostie.disabled = true;
				// This local shadows the obj field; the spawned item is laid on its side, lifted
				// 0.2 units, and given 0.75 seconds before the ghost moves.
				GameObject obj = GetObjectOut();
				obj.transform.rotation = Quaternion.Euler(0, 0, 90);
				obj.transform.position += new Vector3(0, 0.2f, 0);
				float	time = 0;
				while (time <= 0.75f)
				{
					time += Time.deltaTime;
					yield return null;
				}
				retrieveObject = obj;
				ghostie.disabled = false;
			}
			// Pathfinding is switched off and the stop distance set to 0, so the ghost heads
			// straight for this transform until it is within 0.05 units.
			Vector2	target = transform.position;
			ghostie.Astar = false;
			ghostie.isTargetLocked = true;
			ghostie.Target = target;
			ghostie.distArret = 0.0f;
			float	d = 10000.0f;
			while (d > 0.05f)
			{
				yield return null;
				d = Vector2.Distance(player.transform.position, target);
			}
			if (putIn)
			{
				float	t = 0;
				float	duration = 0.65f;
				this.obj = possessor.Possessed.gameObject;
				Quaternion	from = this.obj.transform.rotation;
				Quaternion	to = Quaternion.Euler(0, 0, 90);
				// t grows by deltaTime / 0.65 each frame, so the turn to 90 degrees takes about
				// 0.65 seconds, roughly 39 frames at 60 fps.
				while (t <= 1.0)
				{
					this.obj.transform.rotation = Quaternion.Lerp(from, to, t);				
					yield return null;
					t += Time.deltaTime / duration;
				}
				List<BaseObjectData> objUpdates = new List<BaseObjectData>();
				possessor.Possessed.RemovePossessor();
				// currentLevel is set to TeleportName before conversion, so the saved record
				// places the object in the store.
				this.obj.GetComponent<GoetiaComponent>().currentLevel = TeleportName;
				objUpdates.Add(singleton.GoetiaComponentToData(this.obj.GetComponent<GoetiaComponent>()));
				unpossesLaunch = true;
				// Read from the object itself, as Possessed is null once unpossessing has finished.
				while (unpossesLaunch && this.obj.GetComponent<PosessibleComponent>().animUnPossess)
				{
					this.obj.transform.rotation = to;
					yield return null;
				}
				// Saved only after the unpossess animation has ended or Update has destroyed the
				// object.
				gameData.UpdateObjects(objUpdates);
				possessor.unpossessDisabled = false;
			}
			else
			{
				if (null != possessor)
				{
					// The retrieved object is possessed again, and the routine waits out the
					// possess animation before restoring pathfinding.
					PosessibleComponent goetiaPosessible = retrieveObject.GetComponent<PosessibleComponent>();
					goetiaPosessible.RunPosses();
					while (goetiaPosessible.animPossess)
						yield return null;
				}
			}
			ghostie.Astar = true;
			ghostie.isTargetLocked = false;
			Utils.enableDisableObject(1, gameObject.GetHashCode().ToString());
			Utils.enableDisablePortal(1, gameObject.GetHashCode().ToString());
		}

		private GameObject GetObjectOut()
		{
			List<BaseObjectData> data = gameData.GetObjectInLevel(TeleportName);
			// Takes the first stored entry and instantiates it from "Prefabs/graphic/stuff/",
			// renaming it to prefabName so the exact-name checks against objectsToTeleport still
			// match.
			GameObject object_ = Instantiate(Resources.Load("Prefabs/graphic/stuff/" + data[0].prefabName)) as GameObject;
			object_.name = data[0].prefabName;
			object_.transform.position = spawnLocation;
			object_.transform.rotation = data[0].rotation;
			GoetiaComponent goetiaComponent = object_.GetComponent<GoetiaComponent>();
			// The stored flag is a string, and only "1" counts as possessible.
			goetiaComponent.isPossessible = (data[0].isPossessible.Equals("1") ? true : false);
			goetiaComponent.isKinematic = true;
			List<BaseObjectData> objectSave = new List<BaseObjectData>();
			objectSave.Add(GameSingleton.Instance.GoetiaComponentToData(goetiaComponent));
			gameData.UpdateObjects(objectSave);
			return (object_);
		}
	}
}
