/*
 * A button-order code mini-game. checkCode toggles each button name in currentCode, and once the
 * length equals code's length it either wins or resets. A win also needs every enigma in
 * enigmasPrerec to be solved. It may then show a message, triggers the enigma and calls quit,
 * which also fires journalEnigmaAfterOpen.
 */
using System;
using UnityEngine;
using System.Linq;

namespace Goetia
{
	public class MiniGameCodeOrder : MiniGameComponent
	{
		
		public GameObject[] buttons;

		public string code;
		public string currentCode;
		
		public string[] enigmasPrerec = null;

		public EnigmaComponent journalEnigmaAfterOpen;
		
		public string idMessMiniGameOk;
		public string idMessMiniGameNok;
		protected bool msgWinIsShow = false;
		protected bool msgFailIsShow = false;
		protected bool forceQuit;
		public override void Start()
		{
			base.Start();
			forceQuit = false;
			currentCode = string.Empty;
			
		}
		
		public override void Update()
		{
			base.Update();
		}
		
		/// <summary>
		/// Pressing a button a second time removes it. Example with code "AB": A then B gives "AB"
		/// and wins. A, A, B gives "B" and waits for more input.
		/// </summary>
		public virtual void checkCode(string newButtonName)
		{
			if (!currentCode.Contains(newButtonName))
			{
				currentCode += newButtonName;
			}
			else 
			{
				currentCode=currentCode.Replace(newButtonName, string.Empty);
			}
			
			if(currentCode.Length == code.Length)
			{
				if(currentCode == code)
				{
					CodeIsCorrect();
				}
				else
				{
					CodeIsNotCorrect();
				}
			}
		}

		private void CodeIsCorrect()
		{
			bool isOk = true;
			if (enigmasPrerec != null)
			{
				GameDataManager gdm = GameSingleton.Instance.GameDataManager;
				foreach (string str in enigmasPrerec)
				{
					if (!gdm.Enigmas.Contains(str))
					{
						isOk = false;
					}
				}
			}
			// If a prerequisite is missing, a correct code does nothing: currentCode stays full
			// and the buttons stay checked.
			if(isOk)
			{
				if(idMessMiniGameOk != string.Empty)
				{
					GetComponent<MessageBoxComponent>().Display(string.Empty, idMessMiniGameOk);
					msgWinIsShow = true;
				}
				enigma.GetComponent<EnigmaComponent>().activTrigg();
				quit();
			}
			
		}
		
		private void CodeIsNotCorrect()
		{
			
			if(idMessMiniGameNok != string.Empty)
			{
				GetComponent<MessageBoxComponent>().Display(string.Empty, idMessMiniGameNok);
				msgFailIsShow = true;
			}
			// A wrong code clears the input and unchecks every button that has a ButtonComponent,
			// ready for a new attempt.
			currentCode = string.Empty;
			foreach(GameObject go in buttons) 
			{
				if ((go).GetComponent<ButtonComponent>()!=null)
				{
					(go).GetComponent<ButtonComponent>().unCheck();
				}
			}
		}
		
		public override void quit()
		{
			this.fadeOut = true;
			this.forceQuit = true;
			if (journalEnigmaAfterOpen != null)
			{
				journalEnigmaAfterOpen.activTrigg();
			}
			
		}
		
	}
}
