/*
 * Drives the main menu scene: it picks the first panel to show, offers Continue only when a save
 * file exists, and starts a new or saved game. The game and popup button handlers only set one of
 * three transition flags. Update applies that flag on the next frame, and the Transition property
 * makes those handlers ignore clicks while a flag is pending. Starting a game creates a persistent
 * LevelHelper holding GameSingleton and begins an asynchronous scene load held back from
 * activation; Update releases the load once the fader reports the scene end. The Show methods swap
 * a single visible panel through activePanel.
 */
using System.Collections;
using UnityEngine;
using System;
using System.IO;
using Goetia;

namespace Goetia {

public class MenuController : MonoBehaviour {

	public GameObject buttonContinue;
	public GameObject buttons;
	public GameObject popup;
	public GameObject errorPopup;
	public GameObject loading;
    public GameObject panelMenu;
    public GameObject panelResolution;
    public GameObject panelOption;
    public GameObject panelBrightness;
    public GameObject panelAudio;
    /// <summary>
    /// Panel currently shown. Every Show method deactivates it before replacing it, so Start must
    /// set it to panelMenu before the first swap.
    /// </summary>
    private GameObject activePanel;
	private string currentLevel;
	private bool islevelChanging;
	private bool saveExists;
	/// <summary>
	/// These three flags are pending popup and menu changes. Handlers set them and Update consumes
	/// them one frame later.
	/// </summary>
	bool transitionToPopup;
	bool transitionToErrorPopup;
	bool transitionToMenu;
	public float popupTransitionDuration = 0.6f;
    private bool Transition { get { return transitionToPopup || transitionToErrorPopup || transitionToMenu; } }

    Texture2D transparentTexture;
    AsyncOperation async;
    GameObject fader;
    /// <summary>
    /// Keeps StartGame from starting twice while a load is under way. Only a failed StartGame
    /// resets it.
    /// </summary>
    bool starting;

    void Start(){
    	Localization.InitLocalization ();
        activePanel = panelMenu;
        // A value of -1 means brightness was never saved, as on first launch or after resetPref.
        // In that case the brightness panel opens first, with its back button hidden.
        float bright = PlayerPrefs.GetFloat("brightness", -1);
        if (bright == -1)
        {
            ShowFirstBrightness();
        }
        else
            ShowMenu();
    	starting = false;
        fader = GameObject.FindGameObjectWithTag("Fader");
	    transparentTexture = new Texture2D(1, 1);
	    transparentTexture.SetPixel(1,1, new Color(0f, 0f, 0f, 0f));
	    buttons.gameObject.SetActive(true);
	    popup.gameObject.SetActive(false);
	    errorPopup.gameObject.SetActive(false);
	    transitionToErrorPopup = false;
	    transitionToPopup = false;
	    transitionToMenu = false;

		// A Player or LevelHelper still present here was carried over from a game session by
		// DontDestroyOnLoad. Removing them lets StartGame build a fresh LevelHelper.
		GameObject existingPlayer = GameObject.FindWithTag ("Player");
		GameObject existingLevelHelper = GameObject.Find("LevelHelper");
		if (existingPlayer != null){
			// During game loads.
			Destroy(existingPlayer);
		}
		if (existingLevelHelper != null){
			// During game loads.
			Destroy(existingLevelHelper);
		}

		// The save file is keyed by user name. Its existence alone decides whether Continue is
		// shown, and StartGame builds the same path.
		// An old shared saveFile.json becomes this player's save when they have none.
		new SavefileMigration().migrate(SteamDRM.getUserName());
		string fullPath = Path.Combine(Application.persistentDataPath, SteamDRM.getUserName()+"_saveFile.json");

		if (!File.Exists(fullPath)){
			//saveFile Doesn't exist, deactivate the continue Button
			buttonContinue.SetActive(false);
			saveExists = false;
		} else {
			saveExists = true;
		}

         //Changing the cursor
        string basePath = "Cursor/";
        string texturePath = basePath + "cursor_normal";
        // The cursor hotspot is the texture centre, so a 32x32 cursor clicks at (16,16).
        // ForceSoftware makes the cursor render in software.
        Texture2D myCursor = Resources.Load(texturePath, typeof(Texture2D)) as Texture2D;

        //Set the cursor
        Cursor.SetCursor(myCursor, new Vector2(myCursor.width / 2, myCursor.height / 2), CursorMode.ForceSoftware);
    }

	void Update() {
		// Only one flag is honoured per frame, in the order menu, popup, error. All three are then
		// cleared, so a lower-priority flag set in the same frame is dropped.
		if (transitionToMenu) {
			buttons.SetActive(true);
			popup.SetActive(false);
			errorPopup.SetActive(false);
			transitionToMenu = false;
			transitionToPopup = false;
			transitionToErrorPopup = false;
		}
		else if (transitionToPopup) {
			buttons.SetActive(false);
			popup.SetActive(true);
			errorPopup.SetActive(false);
			transitionToMenu = false;
			transitionToPopup = false;
			transitionToErrorPopup = false;
		}
		else if (transitionToErrorPopup) {
			buttons.SetActive(false);
			popup.SetActive(false);
			errorPopup.SetActive(true);
			transitionToMenu = false;
			transitionToPopup = false;
			transitionToErrorPopup = false;
		}
	
		// While a level loads, the menu stays hidden and the fader is polled every frame. Scene
		// activation is released only when EndScene returns true, so the new scene never appears
		// before the fade ends.
		if (islevelChanging) {
			buttons.SetActive(false);
			popup.SetActive(false);
			errorPopup.SetActive(false);
            FaderComponent faderComponent = fader.GetComponent<FaderComponent>();
            if (faderComponent.EndScene())
			{
				islevelChanging = false;
				async.allowSceneActivation = true;
			}
		}
	}

	/// <summary>
	/// Activation is held back, so the scene loads in the background and waits for Update to set
	/// allowSceneActivation. Until then isDone stays false and the loop yields once per frame.
	/// </summary>
	IEnumerator load() { 
		async = Application.LoadLevelAsync (currentLevel);
		async.allowSceneActivation = false;
	    while (!async.isDone) {
	        yield return async.isDone;
	    }
	}

    public void RunNewGame(){
		if (Transition)
		{
			return;
		}

		// With an existing save the confirmation popup comes first; with no save the game starts
		// at once.
		if (saveExists){
			//Opening Popup
			popup.gameObject.SetActive(true);
			transitionToPopup = true;
		} else {
			StartNewGame();
		}

    }

	public void CancelPopup (){
		if (Transition)
		{
			return;
		}

		buttons.gameObject.SetActive (true);
		transitionToMenu = true;
	}

	public void StartNewGame(){
		if (Transition)
		{
			return;
		}

		StartGame(true);
	}

	public void LoadGame (){
		if (Transition)
		{
			return;
		}

		StartGame(false);
	}
	
	private void StartGame(bool newGame)
    {
	    if (starting)
        {
            return;
        }

	    starting = true;
		GameObject goGameSingleton = null;
        try
        {
            goGameSingleton = new GameObject();
            goGameSingleton.name = "LevelHelper";
            goGameSingleton.AddComponent<GameSingleton>();
            // Keeps the LevelHelper alive through the scene change. Start destroys it when the
            // menu scene is loaded again.
            DontDestroyOnLoad(goGameSingleton);
            string fullPath = Path.Combine(Application.persistentDataPath, SteamDRM.getUserName() + "_saveFile.json");
            // LoadGame returns the scene to resume. For a new game that result is replaced, so
            // play always begins at SoundDisclaimer.
            currentLevel = GameSingleton.Instance.LoadGame(fullPath, newGame);

            if (newGame)
            {
                GameSingleton.Instance.NextLevelName = "SoundDisclaimer";
                currentLevel = "SoundDisclaimer";
            }
            else
            {
                GameSingleton.Instance.NextLevelName = currentLevel;
            }

            // The coroutine is started by name, so the string must match the load method. It runs
            // to its first yield right here, which means async is assigned before Update reads it
            // once islevelChanging is set.
            StartCoroutine("load");
            islevelChanging = true;
        }
        catch (Exception exception)
        {
            // Any failure undoes the start: the guard is lowered, the half-built LevelHelper is
            // destroyed, and the error popup shows on the next frame.
            Debug.Log("exception caught" + exception);
            starting = false;
            Destroy(goGameSingleton);
            transitionToErrorPopup = true;
        }
    }

	public void ExitGame(){
		if (Transition)
		{
			return;
		}
		Application.Quit ();
	}

    public void ShowMenu()
    {
        activePanel.SetActive(false);
        activePanel = panelMenu;
        activePanel.SetActive(true);
    }

    public void ShowOption()
    {
        activePanel.SetActive(false);
        activePanel = panelOption;
        activePanel.SetActive(true);
    }

    public void ShowBrightness()
    {
        activePanel.SetActive(false);
        activePanel = panelBrightness;
        // When opened from options, the brightness panel hides its continue button.
        // ShowFirstBrightness hides back instead, so first-time setup can only continue.
        panelBrightness.transform.FindChild("continue").gameObject.SetActive(false);
        activePanel.SetActive(true);
    }

    public void ShowResolution()
    {
        activePanel.SetActive(false);
        activePanel = panelResolution;
        activePanel.SetActive(true);
    }

    public void ShowFirstBrightness()
    {
        activePanel.SetActive(false);
        activePanel = panelBrightness;
        panelBrightness.transform.FindChild("back").gameObject.SetActive(false);
        activePanel.SetActive(true);
    }

    public void ShowMenuAfterBright()
    {
        // Restores the back button that ShowFirstBrightness hid, so later visits from options can
        // go back.
        panelBrightness.transform.FindChild("back").gameObject.SetActive(true);
        activePanel.SetActive(false);
        activePanel = panelMenu;
        activePanel.SetActive(true);
    }

    public void ShowAudio()
    {
        activePanel.SetActive(false);
        activePanel = panelAudio;
        activePanel.SetActive(true);
    }

    public void resetPref()
    {
        // Clears every saved preference, so the next menu Start treats the player as new and shows
        // the first-time brightness panel again.
        PlayerPrefs.DeleteAll();
    }
}

}
