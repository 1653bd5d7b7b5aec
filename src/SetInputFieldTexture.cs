/*
 * A MonoBehaviour whose Start and Update have empty bodies, so it does nothing each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetInputFieldTexture : MonoBehaviour {	
	void Start ()
	{
	}
	
	void Update ()
	{
	    
	}
}
