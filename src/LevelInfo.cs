using UnityEngine;

public class LevelInfo : MonoBehaviour
{
	public bool noFog;
	/// <summary>
	/// Read by GhostieComponent in Awake from the "_controller" object. A value of 1 keeps the
	/// prefab size.
	/// </summary>
	public float echelleGhost = 1;

	//Disable Horizontal Scroll definie si la camera doit se deplacer horizontalement selon i'axe X (le player sort du champ)
	public bool disableHorizontalScroll; // true par défaut sur les salles
	//Disable Vertical Scroll definie si la camera doit se deplacer verticalement selon i'axe Y (le player sort du champ)
	public bool disableVerticalScroll; // true par défaut sur les salles
}
