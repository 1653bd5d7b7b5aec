/*
 * Plays the messages in idMess in order while driving Spine animations on the speakers. Display
 * resets the message index and starts idle_to_talk. When that animation ends, loopSpeak switches
 * every speaker to a looping talk and sets goDisplay. Update then shows one box at a time and
 * fades its text in; a click either completes the fade or closes the box. After the last message
 * it restores control, fires the optional enigma or possession, and plays talk_to_idle, followed
 * by a held idle pose.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

namespace Goetia
{
	public class MultiMessageBoxHaborimComponent : MultiMessageBoxComponent 
	{
		/// <summary>
		/// speakers[0] drives the animation callbacks, and its tag is passed as the speaker of
		/// every message.
		/// </summary>
		public GameObject[] speakers;

		// Update is called once per frame
		void Update () 
		{
			//Test if we are displaying a messagebox 
			if(newCamBox!=null)
			{
				//Test if member skip the message
				if (Input.GetMouseButtonUp (0) && mNextAction > 1.0f && newCamBox != null && boxOn == true && GameSingleton.Instance.UiIsOn() == false )
				{
					//if there is still some char to be displayed
					if(pDialogMessage.color.a < 1.0f )
					{
						// A click on text that is not yet fully opaque makes it opaque at once and
						// stops the speaking sound; a click on fully shown text closes the box.
						// Clicks count only once mNextAction is above 1 second.
						lastSpeaker.stopSound();
						//display only one message
						Color colorTmp = pDialogMessage.color;
						{
							colorTmp.a = 1.0f; 
						}
						pDialogMessage.color = colorTmp;
						//set up a timeout for the message
						mTimeOut = Time.time + 5f;

					}
					//automatically go to next message if all chars are displayed
					else
					{
						//remove the messagebox
						Destroy(newCamBox.gameObject);
						// Clearing boxOn lets the goDisplay branch open the next message once no
						// object tagged MessageBox remains.
						boxOn = false;
						if(isLookingToObjEnableAction==true)
						{
							this.gameObject.GetComponent<ActionComponent>().actionDisabled = false;
						}
					}
				}
				//display message box only when the black square has finished to display
				if (timer > 0.0125f && boxOn==true)
				{
					pDialogMessage.enabled = true;
				}
				timer+=Time.deltaTime;
				mNextAction += Time.deltaTime;
				// Alpha rises by half the frame time, so the text fades in over about 2 seconds
				// unless a click finishes it.
				Color colorTmp2 = pDialogMessage.color;
				{
					colorTmp2.a += Time.deltaTime/2; 
				}
				pDialogMessage.color = colorTmp2;

			
            }
            if (goDisplay == true)
            {
                GameObject go = GameObject.FindGameObjectWithTag("MessageBox");
				// Called with true on every frame of the sequence, keyed by this object's hash,
				// and called with false and the same key after the last message.
				Utils.enableDisableScrolling(true, (gameObject.GetHashCode()).ToString());
				Utils.enableDisablePlayerControl (true, (gameObject.GetHashCode ()).ToString ());
				// Only one message is open at a time: the next opens only when no
				// MessageBox-tagged object exists and boxOn is false.
				if (go == null && boxOn == false && cpt < idMess.Length)
                {
                    boxOn = true;
                    base.Display(string.Empty, idMess[cpt], position, speakers[0].tag);
                    cpt++;
                }
                else if(go==null && cpt>=idMess.Length)
                {
                    boxOn = false;
                    if (cpt == idMess.Length)
                    {
						Utils.enableDisablePlayerControl (false, (gameObject.GetHashCode ()).ToString ());
						Utils.enableDisableScrolling(false, (gameObject.GetHashCode ()).ToString ());
						goDisplay = false;
                        if (isLookingTriggEnigma)
                        {
                            GetComponent<EnigmaComponent>().activTrigg();
                        }
						if(GetComponent<PosessibleComponent>()!=null && isLookingToObjEnablePossession && GetComponent<PosessibleComponent>().possesDisabled==false)
						{
							GetComponent<GoetiaComponent>().isPossessible = true;
						}

						foreach (GameObject speaker in speakers) {
							speaker.GetComponent<SkeletonAnimation> ().loop = false;
							speaker.GetComponent<SkeletonAnimation> ().AnimationName = "talk_to_idle";
						}
						if (speakers.Length > 0) {
							// The handler checks AnimationName, so it acts only when the animation
							// that ends is talk_to_idle.
							speakers [0].GetComponent<SkeletonAnimation> ().state.End += (Spine.AnimationState state, int n) => {

							if (speakers[0].GetComponent<SkeletonAnimation>().AnimationName == "talk_to_idle")
								{
									loopIdle ();
								}

							};
						}
                    }
                }
            }
		}
		//display message
		public override void Display() 
		{
			cpt = 0;
			// Display needs an object named LevelHelper that carries a GameSingleton, and uses the
			// mouse's world position as the box position.
			gameSingleton = GameObject.Find ("LevelHelper").GetComponent<GameSingleton>();
			player = GameObject.FindGameObjectWithTag("Player");


			position = (Camera.main).ScreenToWorldPoint(Input.mousePosition);  
			foreach (GameObject go in speakers) {
				go.GetComponent<SkeletonAnimation>().loop = false;
				go.GetComponent<SkeletonAnimation>().AnimationName = "idle_to_talk";
				go.GetComponent<SkeletonAnimation>().timeScale = 1f;
			}
			if (speakers.Length > 0) {
				speakers [0].GetComponent<SkeletonAnimation> ().state.End += (Spine.AnimationState state, int n) => {

					if (speakers[0].GetComponent<SkeletonAnimation>().AnimationName == "idle_to_talk")
					{
						loopSpeak();
					}

				};
			}
		
		}
		private void loopSpeak()
		{
			foreach (GameObject go in speakers) {
				go.GetComponent<SkeletonAnimation>().AnimationName = "talk";
				go.GetComponent<SkeletonAnimation>().loop = true;
				go.GetComponent<SkeletonAnimation>().Reset();
			}
			goDisplay = true;
		}
		private void loopIdle()
		{
			foreach (GameObject go in speakers) {
				go.GetComponent<SkeletonAnimation>().AnimationName = "idle";
				go.GetComponent<SkeletonAnimation>().loop = true;
				// timeScale 0 holds the idle pose; Display sets it back to 1 for the next
				// conversation.
				go.GetComponent<SkeletonAnimation>().timeScale = 0f;
				go.GetComponent<SkeletonAnimation>().Reset();
			}
		}
	}
}
