/*
 * Builds and shows the in-game journal. Enigma definitions are parsed once from the Data/enigmas
 * JSON resource into a static node. The player's known enigmas are folded into zoneProgress, keyed
 * by sub-zone ("01_main", "01_secondary"), then by enigma name, then by a list whose slot k holds
 * step k+1, or null or empty for a gap. Selecting a zone selector calls ChangeZone, which rebuilds
 * one tab per enigma, main tabs first and secondary tabs after them; selecting a tab renders that
 * enigma's steps and marks them read in GameDataManager. The static last* fields outlive each
 * controller and decide which zone and tab open selected, and every enigma update from
 * GameDataManager flags zones unread and rebuilds progress.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;

namespace Goetia
{
	public class JournalController : MonoBehaviour {
		/// <summary>
		/// Zero-padded key of the zone on screen, as built by ChangeZone; it is parsed back to a
		/// number when the player leaves that zone.
		/// </summary>
		private string currentZone = "00";
		
		public GameObject textZone;
		public Text title;
		public TextConfig stepFont;
		public TextConfig stepFontRead;
		public Sprite separatorSprite;
		public GameObject tabPrefab;
		public GameObject tabsZone;
		/// <summary>
		/// Running x position for the next tab. ClearTabs resets it, each tab adds its own width,
		/// and ChangeZone adds a 100 gap between the main and secondary tabs.
		/// </summary>
		private float tabOffset;
		private JournalTab activeTab;

		public float appearanceDuration = 1f;
		public JournalZoneSelector[] zoneSelectors;
		private JournalZoneSelector activeZoneSelector;

		public GameObject enigmaDisplay;

		public GameObject journalEntryPrefab;
		
		/// <summary>
		/// True from Awake until InitProgress processes at least one step.
		/// </summary>
		public static bool EMPTY = false;
		
		/// <summary>
		/// Zone index (0-based) and enigma name from the latest enigma update. Open consumes the
		/// zone once, and AddEnigma clears the name after selecting its tab.
		/// </summary>
		private static int? lastUpdatedZone;
		private static string lastAddedEnigma;
		
		/// <summary>
		/// Zone index (0-based) and enigma the player last picked; the enigma is reset whenever a
		/// different zone is chosen.
		/// </summary>
		private static int? lastSelectedZone;
		private static string lastSelectedEnigma;

		public static SimpleJSON.JSONNode EnigmaData
		{
			get
			{
				if (enigmaData == null)
				{
					Init();
				}
				
				return enigmaData;
			}
		}

		private static void Init()
		{
			TextAsset textAsset = Resources.Load("Data/enigmas") as TextAsset;
			enigmaData = JSON.Parse(textAsset.text);
		}
		
		private void Awake()
		{
			EMPTY = true;
			InitListener();
		}

		/// <summary>
		/// Reaches GameDataManager through the LevelHelper object. Any missing link leaves
		/// gameDataManager null so Start can retry. On success, progress is built from the current
		/// enigmas and rebuilt on every enigma update.
		/// </summary>
		private void InitListener()
		{
			GameObject levelHelper = GameObject.Find("LevelHelper");
			if (levelHelper != null)
			{
				gameSingleton = levelHelper.GetComponent<GameSingleton>();
				if (gameSingleton != null)
				{
					gameDataManager = gameSingleton.GameDataManager;
					if (gameDataManager != null)
					{
						InitProgress(gameDataManager.Enigmas);
						gameDataManager.OnEnigmaUpdated.AddListener(UpdateEnigmas);
					}
				}
			}
		}

		private void Start()
		{
			if (enigmaData == null)
			{
				Init();
			}
			displayed = false;
			tabOffset = 0;
			if (gameDataManager == null)
			{
				InitListener();
			}
			// select is false here, so every selector starts unselected, but each still gets its
			// listener and its read and empty state.
			for (int i = 0; i < zoneSelectors.Length; i++)
			{
				InitZoneSelector(i, false);
			}
		}

		private void InitZoneSelector(int n, bool select)
		{
			zoneSelectors[n].OnSelect.AddListener(delegate()
			{
				// Reset selected enigma
				if (!lastSelectedZone.HasValue || lastSelectedZone.Value != n)
				{
					lastSelectedZone = n;
					lastSelectedEnigma = null;
				}
				// Selectors are 0-based and zones 1-based, so selector 0 shows zone "01".
				ChangeZone(n + 1);
			});
			
			if (!select || !zoneSelectors[n].TrySelect())
			{
				zoneSelectors[n].UnSelect();
			}
			
			CheckZoneRead(n+1);
		}
		
		private void CheckZoneRead(int zone)
		{
			// Zones are padded by prefixing "0": zone 2 checks "02_main" and "02_secondary".
			string zoneNum = "0" + zone;
			// A zone with no enigmas in either sub-zone is shown as empty and counts as read,
			// which hides its asterisk.
			if (ZoneEmpty(zoneNum + "_main") && ZoneEmpty(zoneNum + "_secondary"))
			{
				zoneSelectors[zone - 1].Empty = true;
				zoneSelectors[zone - 1].Read = true;
			}
			else
			{
				bool mainUnread = EnigmasUnread(zoneNum + "_main");
				bool secondaryUnread = EnigmasUnread(zoneNum + "_secondary");
				zoneSelectors[zone - 1].Empty = false;
				zoneSelectors[zone - 1].Read = !(mainUnread || secondaryUnread);
			}
		}
		
		private bool ZoneEmpty(string zoneName)
		{
			if (!zoneProgress.ContainsKey(zoneName))
				return true;
			
			Dictionary<string, List<string>> zone = zoneProgress[zoneName];
			return zone.Count == 0;
		}
		
		private bool EnigmasUnread(string zoneName)
		{
			if (!zoneProgress.ContainsKey(zoneName))
				return false;
			
			Dictionary<string, List<string>> zone = zoneProgress[zoneName];
			foreach (KeyValuePair<string, List<string>> element in zone)
			{
				string enigma = element.Key;
				List<string> steps = element.Value;
				for (int i = 0; i < steps.Count; i++)
				{
					string stepName = "journal_" + enigma + "_step" + steps[i];
					// Null or empty slots are gaps for steps not reached. A filled slot is unread
					// when GameDataManager has no read mark for journal_<enigma>_step<n>.
					if (steps[i] != string.Empty && steps[i] != null && !gameDataManager.IsJournalEntryRead(stepName))
					{
						return true;
					}
				}
			}
			
			return false;
		}

		private Dictionary<string, Dictionary<string, List<string>>> zoneProgress = new Dictionary<string, Dictionary<string, List<string>>>();
		private Dictionary<string, Dictionary<string, int>> zoneMaxSteps;

		/// <summary>
		/// Rebuilds both dictionaries from scratch, clearing tabs and text first because the
		/// existing tab listeners capture the old step lists.
		/// </summary>
		private void InitProgress(List<string> enigmas)
		{
			ClearTabs();
			ClearTextZone();

			zoneProgress = new Dictionary<string, Dictionary<string, List<string>>>();
			zoneMaxSteps = new Dictionary<string, Dictionary<string, int>>();
			
			if (enigmaData == null)
			{
				Init();
			}

			foreach (string s in enigmas)
			{
				JSONNode enigma = enigmaData[s];
				
				if (enigma == null)
				{
					continue;
				}

				foreach (JSONNode step in enigma.AsArray)
				{
					string zone = step["zone"].Value;
					int num = step["step"].AsInt;
					string name = step["enigma"].Value;
					bool main = step["main"].AsBool;
					int maxStep = step["maxStep"].AsInt;

					Dictionary<string, List<string>> zoneDict;
					Dictionary<string, int> enigmaMaxStep;
					
					// The step's "main" flag picks the sub-zone. Both dictionaries get the key
					// together, so zoneMaxSteps always has an entry wherever zoneProgress does.
					string subZoneString = zone + (main ? "_main" : "_secondary");
					if (!zoneProgress.ContainsKey(subZoneString))
					{
						zoneDict = new Dictionary<string, List<string>>();
						enigmaMaxStep = new Dictionary<string, int>();
						zoneProgress[subZoneString] = zoneDict;
						zoneMaxSteps[subZoneString] = enigmaMaxStep;
					}
					else
					{
						zoneDict = zoneProgress[subZoneString];
						enigmaMaxStep = zoneMaxSteps[subZoneString];
					}
					
					List<string> stepList;
					if (zoneDict.ContainsKey(name))
					{
						stepList = zoneDict[name];
					}
					else
					{
						stepList = new List<string>();
						zoneDict[name] = stepList;
						// maxStep comes from the first step seen for that enigma.
						enigmaMaxStep[name] = maxStep;
					}
					
					int count = stepList.Count;
					
					// Pads with nulls so that slot num-1 exists: a first step 3 in an empty list
					// adds three nulls, then slot 2 gets "3".
					if (num > count) 
					{
						if (num > stepList.Capacity) 
						{
							stepList.Capacity = num;
						}
						stepList.AddRange(Enumerable.Repeat((string)null, num - count));
					}
					
					// An ifPreviousAbsent step is recorded only while the preceding slot is still
					// a gap, so the result depends on the order of steps in the enigma's array.
					if (num > 1 && step["ifPreviousAbsent"] != null && step["ifPreviousAbsent"].AsBool)
					{
						if (stepList[num - 2] == null || stepList[num - 2] == string.Empty)
						{
							stepList[num - 1] = step["step"].Value;
						}
					}
					else
					{
						stepList[num - 1] = step["step"].Value;
					}
					
					
					// Force flags fill the earlier slots with their own numbers, so step 4 with
					// forceTwoPrevious also shows steps 2 and 3.
					if (num > 2 && step["forceTwoPrevious"] != null && step["forceTwoPrevious"].AsBool)
					{
						stepList[num - 2] = string.Empty + (num - 1);
						stepList[num - 3] = string.Empty + (num - 2);
					}
					else if (num > 1 && step["forcePrevious"] != null && step["forcePrevious"].AsBool)
					{
						stepList[num - 2] = string.Empty + (num - 1);
					}
					
					EMPTY = false;
				}
			}
		}

		/// <summary>
		/// Zone 0 is treated as zone 1. Before switching, the outgoing zone's read flag is
		/// recomputed and its selector is unselected.
		/// </summary>
		public void ChangeZone(int zoneIndex)
		{
			if (zoneIndex == 0)
				zoneIndex = 1;
			if (activeZoneSelector != null && activeZoneSelector != zoneSelectors[zoneIndex - 1])
			{
				CheckZoneRead(int.Parse(currentZone));
				activeZoneSelector.UnSelect();
			}
			string numZone = "0" + zoneIndex;
			currentZone = numZone;
			activeZoneSelector = zoneSelectors[zoneIndex - 1];
			ClearTabs();
			ClearTextZone();
			AddTabs(zoneIndex - 1, currentZone, true);
			tabOffset += 100;
			AddTabs(zoneIndex - 1, currentZone, false);
		}
		
		private void AddTabs(int zoneIdx, string zone, bool main)
		{
			string subZoneString = zone + (main ? "_main" : "_secondary");
			if (zoneProgress.ContainsKey(subZoneString))
			{
				int n = 0;
				Dictionary<string, List<string>> zoneDic = zoneProgress[subZoneString];
				foreach (var entry in zoneDic)
				{
					// n is the tab's position within its sub-zone and becomes its label.
					AddEnigma(zoneIdx, zone, n, main, entry.Key, entry.Value, zoneMaxSteps[subZoneString][entry.Key]);
					n++;
				}
			}
		}

		private void AddEnigma(int zoneIdx, string zone, int n, bool main, string name, List<string> steps, int maxStep)
		{
			bool read = true;
			GameObject tabObj = Instantiate(tabPrefab);
			// The list length is the highest step number recorded. When it equals maxStep, the tab
			// counts as complete and gets a visible tick and a 0.4 alpha background.
			if (maxStep == steps.Count)
			{
				tabObj.GetComponent<JournalTab>().isComplete = true;
				tabObj.transform.FindChild("Tick").GetComponent<Image>().color = Color.white;
				Color c = tabObj.GetComponent<Image>().color;
				c.a = 0.4f;
				tabObj.GetComponent<Image>().color = c;
			}
			tabObj.transform.SetParent(tabsZone.transform, false);
			RectTransform rectTab = tabObj.GetComponent<RectTransform>();
			Vector2 pos = rectTab.anchoredPosition;
			pos.x += tabOffset;
			rectTab.anchoredPosition = pos;
			tabOffset += rectTab.sizeDelta.x;
			
			JournalTab jt = tabObj.GetComponent<JournalTab>();
			jt.index = n;
			jt.isMain = main;
			
			int zoneIndex = int.Parse(zone);
			
			// The previous tab is marked read only while the journal is displayed. The zone's read
			// flag is refreshed before the new enigma is remembered and rendered.
			jt.OnSelect.AddListener(delegate()
			                        {
				if (activeTab != null)
				{
					if (displayed)
					{
						activeTab.Read = true;
					}
					activeTab.UnSelect();
				}
				CheckZoneRead(zoneIndex);
				lastSelectedEnigma = name;
				activeTab = jt;
				ClearTextZone();
				DisplayEnigma(name, steps);
			});
			
			for (int i = 0; i < steps.Count; i++)
			{
				string stepName = "journal_" + name + "_step" + steps[i];
				if (steps[i] != string.Empty && steps[i] != null && !gameDataManager.IsJournalEntryRead(stepName))
				{
					read = false;
				}
			}
			
			jt.Read = read;
			
			// The tab is selected in three cases: it is the enigma just added; nothing was just
			// added and it was the last pick; or there is no just-added enigma for this zone, no
			// remembered pick and no active tab, which picks the first tab. Select fires OnSelect,
			// so the enigma is also rendered.
			if (lastAddedEnigma == name || (lastAddedEnigma == null && lastSelectedEnigma == name)
				|| !((lastUpdatedZone == zoneIdx && lastAddedEnigma != null)
				    || lastSelectedEnigma != null
				    || activeTab != null))
			{
				if (lastAddedEnigma == name)
				{
					// Cleared so the focus on a new entry applies only once.
					lastAddedEnigma = null;
				}
				jt.Select();
				activeTab = jt;
			}
			else
			{
				jt.UnSelect();
			}
		}
		
		private void ClearTextZone()
		{
			foreach(Transform t in textZone.transform)
			{
				Destroy(t.gameObject);
			}
			title.text = string.Empty;
		}
		
		private void ClearTabs()
		{
			tabOffset = 0;
			activeTab = null;
			foreach(Transform t in tabsZone.transform)
			{
				Destroy(t.gameObject);
			}
		}
		
		/// <summary>
		/// Lays the steps out top-down, with oy as the next y. Each text starts 911.12 wide and 5
		/// high, then grows to its preferred height. oy drops by that height plus 12, and a 184x17
		/// separator drops it a further 68.
		/// </summary>
		private void DisplayEnigma(string name, List<string> steps)
		{
			float oy = 0;
			
			title.text = TextUtils.GetLocalization("journal_" + name + "-title");
			
			for (int i = 0; i < steps.Count; i++)
			{
				string s = steps[i];
				if (s == null || s == string.Empty)
					continue;
				string stepName = "journal_" + name + "_step" + s;
				
				
				GameObject stepZone = new GameObject();
				stepZone.name = "Enigma Step";
				stepZone.transform.SetParent(textZone.transform, false);
				RectTransform tZone = stepZone.AddComponent<RectTransform>();
				tZone.anchorMin = new Vector2(0.5f, 1);
				tZone.anchorMax = new Vector2(0.5f, 1);
				tZone.pivot = new Vector2(0.5f, 1);
				
				tZone.anchoredPosition = new Vector2(0, oy);
				tZone.sizeDelta = new Vector2(911.12f, 5f);
				Text t = stepZone.AddComponent<Text>();
				t.text = TextUtils.GetLocalization(stepName);
				// Unread steps use stepFont and are marked read as they are shown, so the next
				// display uses stepFontRead.
				if (gameDataManager.IsJournalEntryRead(stepName))
				{
					ApplyFontConfig(t, stepFontRead);
				}
				else
				{
					ApplyFontConfig(t, stepFont);
					gameDataManager.JournalEntryRead(stepName);
				}
				AdaptText(t);
				
				oy -= tZone.sizeDelta.y + 12;
				if (i < steps.Count - 1)
				{
					GameObject separator = new GameObject();
					separator.name = "Separator";
					separator.transform.SetParent(textZone.transform, false);
					RectTransform sTrans = separator.AddComponent<RectTransform>();
					sTrans.anchorMin = new Vector2(0.5f, 1);
					sTrans.anchorMax = new Vector2(0.5f, 1);
					sTrans.pivot = new Vector2(0.5f, 1);
					sTrans.sizeDelta = new Vector2(184, 17);
					sTrans.anchoredPosition = new Vector2(0, oy - sTrans.sizeDelta.y * 1);
					oy -= sTrans.sizeDelta.y * 4;
					Image sImg = separator.AddComponent<Image>();
					sImg.sprite = separatorSprite;
				}
			}
			RectTransform parentTrans = textZone.transform.parent.gameObject.GetComponent<RectTransform>();
			RectTransform textTrans = textZone.GetComponent<RectTransform>();
			Vector2 szTextTrans = textTrans.sizeDelta;
			
			// -oy is the total laid-out height, and the content is never shorter than its parent.
			szTextTrans.y = Mathf.Max(-oy, Mathf.Abs(parentTrans.sizeDelta.y));
			
			textTrans.sizeDelta = szTextTrans;
			textZone.transform.localPosition = new Vector2(0f, 50000f);
		}
		
		private void ApplyFontConfig(Text t, TextConfig cfg)
		{
			t.font = cfg.font;
			t.color = cfg.color;
			t.fontSize = cfg.fontSize;
		}
		
		/// <summary>
		/// Only grows the height to the preferred height; it never shrinks it.
		/// </summary>
		private void AdaptText(Text t)
		{
			GameObject g = t.gameObject;
			RectTransform trans = g.transform.GetComponent<RectTransform>();
			float h = LayoutUtility.GetPreferredHeight(trans);
			if (h > trans.rect.height)
			{
				trans.sizeDelta = new Vector2(trans.sizeDelta.x, h);
			}
		}
		
		
		/// <summary>
		/// If the enigma's steps span zones, the last step's zone wins; zone "02" gives selector
		/// index 1.
		/// </summary>
		private void UpdateEnigmas(string enigmaId)
		{
			JSONNode enigma = enigmaData[enigmaId];
			if (enigma != null)
			{
				foreach (JSONNode step in enigma.AsArray)
				{
					string zone = step["zone"].Value;
					int zoneIdx = int.Parse(zone) - 1;
					zoneSelectors[zoneIdx].Read = false;
					zoneSelectors[zoneIdx].Empty = false;
					lastUpdatedZone = zoneIdx;
					lastAddedEnigma = step["enigma"];
				}
				InitProgress(gameDataManager.Enigmas);
			}
		}

		private void OnDestroy()
		{	
			if (gameDataManager != null)
			{
				gameDataManager.OnEnigmaUpdated.RemoveListener(UpdateEnigmas);
			}
		}

		/// <summary>
		/// Loads the JSON if needed and reports whether the id has an entry.
		/// </summary>
		public static bool IsJournalEnigma(string id)
		{
			if (enigmaData == null)
			{
				Init();
			}
			JSONNode enigma = enigmaData[id];
			return enigma != null;
		}

		/// <summary>
		/// Opens the zone of the latest update if it isn't empty, otherwise the last picked zone,
		/// otherwise the number before the first underscore of the level name, with 0 mapped to 1:
		/// a level named "03_x" selects selector 2.
		/// </summary>
		private void Open()
		{
			if (lastUpdatedZone.HasValue && zoneSelectors[lastUpdatedZone.Value].TrySelect())
			{
				lastUpdatedZone = null;
			}
			else if (lastSelectedZone.HasValue && zoneSelectors[lastSelectedZone.Value].TrySelect())
			{
			}
			else
			{
				var currentLevel = gameSingleton.CurrentLevelName;
				var levelZone = int.Parse(currentLevel.Split(new char[] { '_' })[0]);
				if (levelZone == 0)
				{
					levelZone = 1;
				}
				zoneSelectors[levelZone-1].TrySelect();
			}
			displayed = true;
		}
		
		private void Close()
		{
			displayed = false;
		}

		protected static SimpleJSON.JSONNode enigmaData;

		private GameDataManager gameDataManager;
		private GameSingleton gameSingleton;

		private bool displayed;
	}
}
