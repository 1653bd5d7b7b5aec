/*
 * Holds button state that callers read through IsButtonDown, IsButtonUp and IsButtonPressed.
 */
using UnityEngine;

public class SteamControllerInput : MonoBehaviour {
	
#region private var
	bool isButtonUp, isButtonDown, ButtonState, lastState;
#endregion
#region public methodes
	/// <summary>
	/// Resets all four state flags to false, so every query returns false afterwards.
	/// </summary>
	public void init(string handleName)
	{
		isButtonUp = false;
		isButtonDown = false;
		ButtonState = false;
		lastState = false;
	}
	
	void Update () {
	}
	
	public bool IsButtonDown()
	{
		return isButtonDown;
	}
	
	public bool IsButtonUp()
	{
		return isButtonUp;
	}
	
	public bool IsButtonPressed()
	{
		return ButtonState;
	}
#endregion
}
