using UnityEngine;

//Permit the controllation and the use of unlimited state pattern thanks to an array of spine State and little enigma usage.
[System.Serializable]
public class SpineTransitionObject
{
    /// <summary>
    /// Serializable so transition arrays can be edited inline inside a SpineStateObject in the
    /// Inspector.
    /// </summary>
    public int indexFinal;
    public bool EnigmaCondition;
    public bool noCondition;
    
}
