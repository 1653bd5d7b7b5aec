/*
 * Shows the ids in idMess one after another as separate boxes at the player's position captured
 * when the sequence starts. Display() resets the index and starts a coroutine that takes the
 * scrolling and control locks and then sets goDisplay. Update shows the next id whenever the
 * previous box is gone. Once all ids are shown, Update releases both locks and runs the enigma and
 * possession follow-ups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Goetia
{
	public class MultiMessageBoxComponent : MessageBoxComponent 
	{
		public string[] idMess ;
		public bool goDisplay = false;
		/// <summary>
		/// Index of the next id in idMess; reaching idMess.Length ends the sequence.
		/// </summary>
		public int cpt = 0;

		protected GameSingleton gameSingleton;
		protected GameObject player;
		protected Vector3 position;

		void Update ()
		{
			if (newCamBox != null)
			{
				// A click while the text is still fading finishes the fade at once and stops the
				// speaker's sound, and a click on fully shown text closes the box.
				if (Input.GetMouseButtonUp(0) && mNextAction > 1 && newCamBox !=null && boxOn && !GameSingleton.Instance.UiIsOn())
				{
					if (pDialogMessage.color.a < 1.0f)
					{
						lastSpeaker.stopSound ();
						Color color = pDialogMessage.color;
						color.a = 1.0f;
						pDialogMessage.color = color;
						mTimeOut = Time.time + 5.0f;
					}
                    else
                    {
						Destroy(newCamBox.gameObject);
						boxOn = false;
						if (isLookingToObjEnableAction)
						{
							gameObject.GetComponent<ActionComponent>().actionDisabled = false;
						}
					}
				}
				if (timer > 0.0125f && boxOn)
				{
					pDialogMessage.enabled = true;
				}
				timer += Time.deltaTime;
				mNextAction += Time.deltaTime;
				Color FX = pDialogMessage.color;
				// The fade here is slower than in the base: alpha rises by 0.5 per second, taking
				// two seconds from 0 to 1.
				FX.a += Time.deltaTime / 2;
				pDialogMessage.color = FX;
			}

			if (goDisplay)
			{
				GameObject dialogBox = GameObject.FindGameObjectWithTag("MessageBox");
				// The next id is shown only when no MessageBox-tagged object exists and the
				// previous box is closed. With three ids, cpt goes 0, 1, 2, and then 3 ends the
				// sequence.
				if(dialogBox == null && boxOn == false && cpt < idMess.Length)
				{
					boxOn = true;
					base.Display(string.Empty, idMess[cpt], position);
					cpt += 1;
				}
				else if(dialogBox == null && cpt >= idMess.Length)
				{
					boxOn = false;

                    if (cpt == idMess.Length)
					{
						// Both locks taken by the coroutine are released under this object's hash
						// key. The enigma and possession follow-ups then run once as goDisplay is
						// cleared.
						Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
						Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
						goDisplay = false;

						if (isLookingTriggEnigma)
						{
							this.GetComponent<EnigmaComponent>().activTrigg();
						}
						
						if (this.GetComponent<PosessibleComponent>() != null && isLookingToObjEnablePossession && !this.GetComponent<PosessibleComponent>().possesDisabled)
						{
							GetComponent<GoetiaComponent>().isPossessible = true;
						}
					}
				}
			}
		}
		
		void OnDestroy()
		{
			if (newCamBox != null)
			{
				Destroy(newCamBox.gameObject);
			}
		}
		
		public override void Display()
		{
			cpt = 0;
			gameSingleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
			
			player = GameObject.FindGameObjectWithTag("Player");
			this.StartCoroutine("coroutineGoDisplay");
			position = player.transform.position;

			if (journalEnigma != null)
			{
				journalEnigma.activTrigg();
			}
		}

		IEnumerator coroutineGoDisplay()
		{ 
			Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
			// Retries taking the control lock until the call returns true, and only then lets
			// Update start the sequence.
			while(Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString()) == false)
			{
			}
			goDisplay = true;
			yield return null;
		}

        public override void Display(string message, string id)
		{
			// Setting cpt to the end skips the sequence. The single message shows now, and the
			// coroutine still runs so the finishing branch releases the locks once the box closes.
			cpt = idMess.Length;
			gameSingleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
			
			player = GameObject.FindGameObjectWithTag("Player");
			position = player.transform.position;
			base.Display(message, id, position);
			this.StartCoroutine("coroutineGoDisplay");
		}
	}
}
