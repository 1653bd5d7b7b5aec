using UnityEngine;

namespace Goetia
{
	/// <summary>
	/// Tutorial box for a "TUTO" entry in a cut scene's messages. Like GameSingleton.closeMapSigil,
	/// it is shown once, centred and closed by a click, through the DisplayTutoBox of "Canvas_UI",
	/// and then recorded in the saved cut scenes.
	/// </summary>
	public class tutoBoxComponent : MonoBehaviour
	{
		public string idMessage;
		public string cutsceneTutoName;

		public void Display()
		{
			if (cutsceneTutoName != string.Empty && !GameSingleton.Instance.GameDataManager.CutScenes.Contains(cutsceneTutoName))
			{
				GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().Display(string.Empty, idMessage, new Vector3(0, 0, 0), cutsceneTutoName, true, true);
				GameSingleton.Instance.GameDataManager.UpdateCutScene(cutsceneTutoName);
			}
		}
	}
}
