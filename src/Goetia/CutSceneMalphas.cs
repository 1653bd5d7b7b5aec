/*
 * Plays the Malphas introduction once an enigma picked by name is solved and no message box is
 * open, unless a recorded cutscene name already contains this object's name. To arm it, Update
 * borrows the Animator on animatorObject, locks scrolling, calls enableDisable(0) and starts the
 * black bars. From then on it calls doCutscene every frame. doCutscene glides the camera toward a
 * clamped initPositionCam. Once the player and camera are in place, or directLaunch is set, it
 * walks the 23 states and places Malphas's lines at his DialogPosition child. Past the last state
 * it records the cutscene, releases the player and destroys animatorObject.
 */
using System.Collections.Generic;
using UnityEngine;
using Goetia;

namespace Goetia
{
// Cutscene – Introduction Malphas
public class CutSceneMalphas : CutSceneComponent
{
	public RuntimeAnimatorController animCutScene;

	public Vector3 initPosition;
	public Vector3 initPositionCam;

	public string enigmaPrereq;

	public GameObject animatorObject;
	public bool replaceAnimator;
    public bool directLaunch;
	public Vector3 AnimatorStartPosition;

    public float speed = 1f;

	protected bool go;
	protected bool isTrigger;
	protected EnigmaComponent enigma;
	protected GameDataManager manager;
    protected bool isInitPosition = false;

	protected GameObject Malphas;

	private void Start()
	{
		manager = GameSingleton.Instance.GameDataManager;

		Malphas = GameObject.FindWithTag("Malphas");

		// Matching is by substring, so a recorded name that merely contains this object's name
		// also counts as played.
		foreach (string d in manager.CutScenes) {
			if(d.Contains(this.name))
				isTrigger = true;
		}
	   
		indiceEtatCour = -1;
		portalToEnable = new List<BoxCollider2D>();

		if (!isTrigger) {
			// The states alternate between Malphas's lines and the player's, each keyed to an
			// Animator state name; Intro and Outro carry no messages.
			states = new CutSceneObject[23];
			
			// Intro
			states[0] =  new CutSceneObject("Intro", null, null);

			// Malphas1
			states[1] = new CutSceneObject("Malphas1", "OkMalphas1",  new string[1]{"01_05_cage-escalier_IntroMalphas2"});

			// Text1
			states[2] = new CutSceneObject("Text1", "OkText1",  new string[1]{"01_05_cage-escalier_IntroMalphas3"});

			// Malphas2
			states[3] = new CutSceneObject("Malphas2", "OkMalphas2",  new string[2]{"01_05_cage-escalier_IntroMalphas4", "01_05_cage-escalier_IntroMalphas4.1"});
			
			// Text2
			states[4] = new CutSceneObject("Text2", "OkText2",  new string[1]{"01_05_cage-escalier_IntroMalphas5"});

			// Malphas3
			states[5] = new CutSceneObject("Malphas3", "OkMalphas3", new string[2]{"01_05_cage-escalier_IntroMalphas6","01_05_cage-escalier_IntroMalphas6.1"});
			
			// Text3
			states[6] = new CutSceneObject("Text3", "OkText3",  new string[1]{"01_05_cage-escalier_IntroMalphas7"});

			// Malphas4
			states[7] = new CutSceneObject("MalphasLaugh4", "OkMalphas4",  new string[2]{"01_05_cage-escalier_IntroMalphas8", "01_05_cage-escalier_IntroMalphas8.1"});
			
			// Text4
			states[8] = new CutSceneObject("Text4", "OkText4",  new string[1]{"01_05_cage-escalier_IntroMalphas9"});

			// Malphas5
			states[9] = new CutSceneObject("Malphas5", "OkMalphas5", new string[1]{"01_05_cage-escalier_IntroMalphas10"});
			
			// Text5
			states[10] = new CutSceneObject("Text5", "OkText5",  new string[1]{"01_05_cage-escalier_IntroMalphas11"});

			// Malphas6
			states[11] = new CutSceneObject("Malphas6", "OkMalphas6",  new string[2]{"01_05_cage-escalier_IntroMalphas12", "01_05_cage-escalier_IntroMalphas12.1"});
			
			// Text6
			states[12] = new CutSceneObject("Text6", "OkText6",  new string[1]{"01_05_cage-escalier_IntroMalphas13"});

			// Malphas7
			states[13] = new CutSceneObject("Malphas7", "OkMalphas7", new string[1]{"01_05_cage-escalier_IntroMalphas14"});
			
			// Text7
			states[14] = new CutSceneObject("Text7", "OkText7",  new string[1]{"01_05_cage-escalier_IntroMalphas15"});

			// Malphas8
			states[15] = new CutSceneObject("Malphas8", "OkMalphas8",  new string[2]{"01_05_cage-escalier_IntroMalphas16", "01_05_cage-escalier_IntroMalphas16.1"});
			
			// Text8
			states[16] = new CutSceneObject("Text8", "OkText8",  new string[1]{"01_05_cage-escalier_IntroMalphas17"});

			// Malphas9
			states[17] = new CutSceneObject("Malphas9", "OkMalphas9",  new string[3]{"01_05_cage-escalier_IntroMalphas18", "01_05_cage-escalier_IntroMalphas18.1", "01_05_cage-escalier_IntroMalphas18.2"});
			
			// Text9
			states[18] = new CutSceneObject("Text9", "OkText9",  new string[1]{"01_05_cage-escalier_IntroMalphas19"});

			// Malphas10
			states[19] = new CutSceneObject("MalphasLaugh10", "OkMalphas10",  new string[1]{"01_05_cage-escalier_IntroMalphas20"});

			// Outro
			states[20] =  new CutSceneObject("Outro", null, null);
			
			// Text10
			states[21] = new CutSceneObject("Text10", "OkText10",  new string[2]{"01_05_cage-escalier_IntroMalphas21", "01_05_cage-escalier_IntroMalphas22"});

			// Malphas11
			states[22] = new CutSceneObject("Malphas11", "END",  new string[1]{"01_05_cage-escalier_IntroMalphas23"});
			player = GameObject.FindGameObjectWithTag("Player");
		}

		// When several Enigma-tagged objects match, the last one found is kept.
		GameObject[] enigmas = GameObject.FindGameObjectsWithTag("Enigma");
		for (int i = 0; i < enigmas.Length; i++)
		{
			if (enigmas[i].name.Contains(enigmaPrereq))
			{
				enigma = enigmas[i].GetComponent<EnigmaComponent>();
			}
		}
	}

    /// <summary>
    /// Being virtual, this per-frame logic can be replaced by a subclass that reuses the protected
    /// fields set up here.
    /// </summary>
    protected virtual void doCutscene()
    {
        // directLaunch lets the states start while the camera is still travelling; both blocks
        // then run in the same frame.
        if (isInitPosition || directLaunch)
        {
			CheckUiIsOn();
            GhostieComponent ghostie = player.GetComponent<GhostieComponent>();
			// This repeats on each frame the player sits within 0.01 of the Ghostie target,
			// keeping control and unpossessing locked.
			if (Vector3.Distance(player.transform.position, ghostie.Target) <= 0.01f) {
				Utils.enableDisablePlayerControl(true, gameObject.GetHashCode().ToString());
				player.GetComponent<PossessorComponent>().unpossessDisabled = true;
				ghostie.Astar = true;
				ghostie.isTargetLocked = false;
			}
            if (indiceEtatCour == -1)
            {
                anim.runtimeAnimatorController =  animCutScene; 

                indiceEtatCour++;
            }
			else if (indiceEtatCour >= states.Length)
			{
				indiceMessCour = 0;
				// The player is detached from any parent before its position is read, and that
				// position is written back after the teardown.
				player.transform.parent = null;
				Vector3 position = player.transform.position;

				Utils.enableDisablePlayerControl(false, gameObject.GetHashCode().ToString());
				player.GetComponent<PossessorComponent>().unpossessDisabled = false;
				isTrigger = true;
				
				manager.UpdateCutScene(this.name);

				Utils.enableDisableScrolling(false, gameObject.GetHashCode().ToString());

				// The whole GameObject that lent the Animator is destroyed, not just the
				// component.
				Destroy(animatorObject);
				enableDisable(1);

				stopBlackBar();

				player.transform.position = position;
			}
			else if (states[indiceEtatCour] != null && anim.GetCurrentAnimatorStateInfo(0).IsName(states[indiceEtatCour].NomEtat)) {
				// SI la state est utilisée par le Laugh de Malphas
				if (states[indiceEtatCour].NomEtat.Contains("MalphasLaugh")) {
					// Laugh states are tested first because their names also contain Malphas; they
					// pass mode 1, while ordinary Malphas states pass 0.
					afficheDial(Malphas.transform.FindChild("DialogPosition").position, Malphas.tag, 1);
				} else if (states[indiceEtatCour].NomEtat.Contains("Malphas")) { // SI la state est utilisée par le flux normal de Malphas
					afficheDial(Malphas.transform.FindChild("DialogPosition").position, Malphas.tag, 0);
				} else { // Sinon affiche normal, state liée au joueur
					afficheDial();
				}
			} else if (indiceEtatCour < states.Length) {
				// Reached once the Animator is not in the current state's name; it advances and
				// restarts messages at 0.
				indiceEtatCour++;
				indiceMessCour = 0;
			}
        }

        if (!isInitPosition)
        {
            Vector3 distance = initPosition - player.transform.position;
            float distMagnitude = 0f;
            distMagnitude = distance.magnitude;
            distance.Normalize();

            distance = initPositionCam - Camera.main.transform.position;
            float distMagnitudeCam = distance.magnitude;
            distance.Normalize();
            var camStartPosition = Camera.main.transform.position;
            // Each step is speed/40 of the remaining gap: with speed 1 and 4 units left it moves
            // 0.1, and a speed of 40 covers the gap in one frame.
            var camDestination = camStartPosition + distance * distMagnitudeCam * speed / 40f;
            // ReboundCamera may pull the destination back on either axis, and that axis of
            // initPositionCam is then replaced so the travel ends at a reachable point: a target x
            // of 10 clamped to 8 makes 8 the new target.
            var reboundPosition = ReboundCameraTravelling.ReboundCamera(camDestination);
            if (reboundPosition.x != camDestination.x) {
                camDestination.x = reboundPosition.x;
                initPositionCam.x = reboundPosition.x;
            }
            if (reboundPosition.y != camDestination.y) {
                camDestination.y = reboundPosition.y;
                initPositionCam.y = reboundPosition.y;
            }
            Camera.main.transform.position = camDestination;

            // The distance is measured again after the move, so the check uses where the camera
            // now is.
            distance = initPositionCam - Camera.main.transform.position;
            distMagnitudeCam = distance.magnitude;
            // Both the player and the camera must be within 0.05 before the states start, unless
            // directLaunch already started them.
            if (distMagnitude < 0.05f && distMagnitudeCam < 0.05f) {
                isInitPosition = true;
            }
        }
    }

	private void Update()
	{
		if (!isTrigger) 
		{
			if (go)
			{
                doCutscene();
			}
			else
			{
				GameObject messageBox = GameObject.FindGameObjectWithTag("MessageBox");
				// Any open MessageBox-tagged object holds the start back, so an earlier message
				// finishes first.
				if (enigma.trigger && messageBox == null)
				{
					go = true;
					anim = animatorObject.GetComponent<Animator>();
					DisabledPlayer(initPosition);
					// Only when replaceAnimator is set is animatorObject moved to
					// AnimatorStartPosition before the animation begins.
					if (replaceAnimator) {
						animatorObject.transform.position = AnimatorStartPosition;
					}
					Utils.enableDisableScrolling(true, gameObject.GetHashCode().ToString());
					
					messBox = gameObject.GetComponent<MessageBoxComponent>();
					portalToEnable = new List<BoxCollider2D>();
					objectsToEnable = new List<Collider2D>();
					enableDisable(0);
					startBlackBar();
				}
			}
		}
	}
}
}
