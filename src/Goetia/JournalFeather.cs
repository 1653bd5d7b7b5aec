/*
 * Feather icon that announces new journal entries. It subscribes to GameDataManager's enigma
 * updates and then hides itself. For an update whose id is a journal enigma, it shows the journal
 * tutorial once, recorded as a cutscene, then becomes visible and flashes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace Goetia
{
	public class JournalFeather : MonoBehaviour {
		GameDataManager m_GameDataManager;
		Image m_Image;

		private string cutsceneTutoJournal = "cutsceneTutoJournal";
		private Vector3 positionTuto = new Vector3(-1500f, 3000f, 0);
		private string idTutoJournal = "tuto_journal1";

		void Awake()
		{
			m_Image = GetComponent<Image>();
			InitListener();
		}

		private void InitListener()
		{
			GameObject levelHelper = GameObject.Find("LevelHelper");
			if (levelHelper != null)
			{
				GameSingleton gameSingleton = levelHelper.GetComponent<GameSingleton>();
				if (gameSingleton != null)
				{
					m_GameDataManager = gameSingleton.GameDataManager;
					if (m_GameDataManager != null)
					{
						m_GameDataManager.OnEnigmaUpdated.AddListener(NewEntry);
						// Hidden until the first entry arrives; the listener stays registered
						// while the object is inactive.
						gameObject.SetActive(false);
					}
					else
					{
						Debug.LogError("No game data manager");
					}
				}
				else
				{
					Debug.LogError("No game singleton in the current scene");
				}
			}
			else
			{
				Debug.LogError("No level helper in the current scene");
			}
		}

		void Start()
		{
			// Retries only if Awake found no GameDataManager.
			if (m_GameDataManager == null)
			{
				InitListener();
			}
		}

		void NewEntry(string enigma)
		{
			if (JournalController.IsJournalEnigma(enigma))
			{
				if (GameSingleton.Instance.GameDataManager.CutScenes.Contains(cutsceneTutoJournal) == false) {
					// Affichage du tuto (on déplace de la position locale du journal)
					Transform t = gameObject.transform.FindChild("positionTuto");
					// The tutorial box x is the feather's x plus its positionTuto child's x; y
					// stays 3000.
					positionTuto.x = transform.localPosition.x +
						t.localPosition.x;
					GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().Display("",idTutoJournal, positionTuto, cutsceneTutoJournal);
					// Recording the cutscene keeps the tutorial from showing again.
					GameSingleton.Instance.GameDataManager.UpdateCutScene(cutsceneTutoJournal);
				}

				gameObject.SetActive(true);
				// A repeated entry restarts the flash rather than running a second one over it.
				StopCoroutine("Animation");
				StartCoroutine("Animation");
			}
		}

		/// <summary>
		/// Three flashes, each fading in over about duration seconds and out again. The first
		/// starts from alpha 0, the middle one fades out to 0.3 and the last to 0. Every flash ends
		/// by snapping to alpha 0.
		/// </summary>
		IEnumerator Animation()
		{
			int n = 3;
			float duration = 0.5f;
			
			Color from1 = new Color(1f, 1f, 1f, 0f);
			Color from2 = new Color(1f, 1f, 1f, 0.3f);
			Color to = Color.white;
			
			for (int i = 0; i < n; i++)
			{
				for (float t = 0f; t <= 1f; t += Time.deltaTime / duration)
				{
					m_Image.color = Color.Lerp((i == 0) ? from1 : from2, to, t);
					yield return null;
				}
				
				for (float t = 0f; t <= 1f; t += Time.deltaTime / duration)
				{
					m_Image.color = Color.Lerp(to, (i == (n- 1)) ? from1 : from2, t);
					yield return null;
				}
				
				yield return null;
				
				m_Image.color = from1;
			}
		}
		
		void OnDestroy()
		{
			if (m_GameDataManager != null)
			{
				m_GameDataManager.OnEnigmaUpdated.RemoveListener(NewEntry);
			}
		}
	}
}
