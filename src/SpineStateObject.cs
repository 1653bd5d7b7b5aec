using UnityEngine;


//Permit the controllation and the use of unlimited state pattern thanks to an array of spine State and little enigma usage.
[System.Serializable]
public class SpineStateObject
{
    /// <summary>
    /// Serializable plain class, so states and their nested transitions are edited inline in the
    /// Inspector of whatever component holds them.
    /// </summary>
    public string animationState;
    public bool isLooping;
    [SerializeField]
    public SpineTransitionObject[] transitions;
}
