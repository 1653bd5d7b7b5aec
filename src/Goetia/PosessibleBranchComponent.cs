/*
 * Runs a possessable branch that, while the player holds it, is pinned in place, tilts toward a
 * pointer to its right, and is freed once it is carried out of its start level or far enough from
 * its start point. EndAnimPossess pins the branch and starts a one-second coroutine that sets
 * goDistance. PreUpdateRoutine then checks each frame for release: carried away or out of level
 * records the enigma, and the pointer straying too far fires the enigma's trigger. Both unpossess
 * paths restore the surrounding objects and portals through CheckDisableStuffAround.
 */
using UnityEngine;
using System.Collections;


namespace Goetia
{
	public class PosessibleBranchComponent : BigPosessibleComponent
	{
		public string enigmaBranchOut;
		/// <summary>
		/// Used twice: as the branch's distance from originPosition that counts as carried away,
		/// and as the pointer's distance from the branch that drops it.
		/// </summary>
		public float removeBranchDistance = 6.9f;
		public Vector3 originPosition = new Vector3(-4.187f, 1.665f, -4f); 
		
		/// <summary>
		/// Stays false for the first second after possession ends (DelayGoDistance), so no release
		/// check runs while the ghost is still settling on the branch.
		/// </summary>
		private bool goDistance = false;
		private bool disableStuffAround = false;
		private GoetiaComponent goetia;


		public override void Start()
		{
			base.Start();
			this.disableStuffAround = false;
			this.goetia = this.GetComponent<GoetiaComponent>();
		}

		/// <summary>
		/// Acts only when the state changes, so repeated calls in one direction toggle nothing
		/// twice. True passes mode 0 to both toggles under the shared "BranchComponent" key, and
		/// false passes mode 1, the mode the base class passes to reactivate things when possession
		/// ends.
		/// </summary>
		private void CheckDisableStuffAround(bool state)
		{
			if (this.disableStuffAround != state)
			{
				Utils.enableDisablePortal(state ? 0 : 1, "BranchComponent");
				Utils.enableDisableObject(state ? 0 : 1, "BranchComponent");
				
				this.disableStuffAround = state;
			}
		}

		protected override void PreUpdateRoutine()
		{
			if(!GhostieIsStrong || possessor == null || movementBlocked)
				return;

			// Once the branch enigma is recorded this block is skipped for good, leaving the
			// branch to behave as a plain possessable.
			if (!gameSingleton.GameDataManager.Enigmas.Contains(this.enigmaBranchOut) && goDistance )
			{
				// Either leaving the origin level or reaching removeBranchDistance from
				// originPosition (e.g. 6.9 or more with the default) frees the branch and records
				// the enigma, so a later unpossess makes it dynamic.
				if (GameSingleton.Instance.CurrentLevelName != this.goetia.originLevel || (Vector3.Distance(this.transform.position, this.originPosition) >= this.removeBranchDistance)) 
				{
					Debug.Log("Koin koin what"+this.goetia.currentLevel+"/"+this.goetia.originLevel+" - "+Vector3.Distance(this.transform.position, this.originPosition)+"/"+this.removeBranchDistance);

					this.goDistance = false;
					this.ghostie.disabled = false;
					this.goetia.isKinematic = false;
					ghostie.disableWandering = false;
					this.gameSingleton.GameDataManager.UpdateEnigma(this.enigmaBranchOut);
					this.CheckDisableStuffAround(false);
				}
				else
				{
					// Still near its origin, the branch is steered by the pointer projected into
					// world space instead of being moved.
					Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

					if(Vector3.Distance(transform.position, mousePos) > removeBranchDistance)
					{
						this.goDistance = false;
						this.ghostie.disabled = false;
						this.goetia.isKinematic = false;
						ghostie.disableWandering = false;
						// Unlike the carried-away case, the enigma is not recorded here; the scene
						// object named by enigmaBranchOut must exist and carry an EnigmaComponent.
						GameObject.Find(this.enigmaBranchOut).GetComponent<EnigmaComponent>().activTrigg();
					}
					else if(this.transform.position.x < mousePos.x)
					{
						Vector2 gotoMouse = mousePos - this.transform.position;
						// With the pointer to the right,
						// atan2 is within -90..90, so only directions more than 13 degrees below
						// horizontal give an angle under 32. For example, a pointer down-right at
						// -45 degrees gives 0.
						float angle = Mathf.Atan2(gotoMouse.y, gotoMouse.x) * Mathf.Rad2Deg + 45f;
						if(angle > 329f || angle < 32f)
						{
							this.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
						}
					}
				}
			}
		}

		protected override void EndAnimPossess()
		{
			this.possessor.transform.position = this.gameObject.transform.position;
			this.isFadeInPossesEffect = false;
			this.enableDisable(1);
			gameSingleton.disableScrolling = false;
			this.ghostie.Astar = true;
			
			
			// Kept kinematic while possessed; only the GoetiaComponent flag differs below
			// depending on whether the enigma is solved.
			this.GetComponent<Rigidbody2D>().isKinematic = true;

			if (this.gameSingleton.GameDataManager.Enigmas.Contains(this.enigmaBranchOut))
			{
				this.goetia.isKinematic = false;
			}
			else
			{
				this.goetia.isKinematic = true;
				this.ghostie.disabled = true;
				ghostie.disableWandering = true;
				// Locks the ghost in place and hides the surroundings until PreUpdateRoutine frees
				// the branch.
				StartCoroutine("DelayGoDistance");
				CheckDisableStuffAround(true);
			}
			
			this.glowObject.layer = 18;
			this.ghostie.isTargetLocked = false;
			this.ghostie.Astar = true;
			this.finAnimPossess = false;
			if (this.idMess != string.Empty)
			{
				this.gameObject.GetComponent<MessageBoxComponent>().Display(string.Empty, this.idMess);
			}
		}
		
		private IEnumerator DelayGoDistance()
		{
			yield return new WaitForSeconds(1f);
			this.goDistance = true;
		}
		
		
		protected override void EndAnimUnpossess()
		{
			this.CheckDisableStuffAround(false);
			this.enableDisable(1);
			this.ghostie.disableWandering = false;
			this.objSprite.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
			this.glowObject.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
			this.gameObject.transform.parent = GameObject.Find("Stuff").transform;
			this.gameSingleton.disableScrolling = false;
			this.glowObject.layer = 23;

			this.ghostie.disabled = false;
			this.finAnimUnPossess = false;
			this.possessor.Unpossess();
			this.possessor = null;
			this.goDistance = false;

			Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString() );

			// Same release test as PreUpdateRoutine: solved, or carried out of range or level,
			// makes the body dynamic; otherwise it stays kinematic where it was dropped.
			if (this.gameSingleton.GameDataManager.Enigmas.Contains(this.enigmaBranchOut))
			{
				this.GetComponent<Rigidbody2D>().isKinematic = false;
			}
			else if (GameSingleton.Instance.CurrentLevelName != this.goetia.originLevel || (Vector3.Distance(this.transform.position, this.originPosition) >= this.removeBranchDistance)) 
			{
				this.gameSingleton.GameDataManager.UpdateEnigma(this.enigmaBranchOut);
				this.GetComponent<Rigidbody2D>().isKinematic = false;
			}
			else
			{
				this.GetComponent<Rigidbody2D>().isKinematic = true;
			}
		}

		public override void directUnpossess()
		{
			// Restores the surroundings before the base unpossess runs, then sets the body back to
			// kinematic after the base call.
			this.CheckDisableStuffAround(false);
			base.directUnpossess();
			this.body.isKinematic = true;
		}
	}
}
