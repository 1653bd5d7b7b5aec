using UnityEngine;


/// <summary>
/// A rajouter sur tout les element de terrain pour lesquels on veut une resonance sonore spécifique
/// </summary>
public class GroundSoundComponent : MonoBehaviour
{
	public enum ObjectMaterialSound
	{
		Carpet,
		Tile,
		Grass,
		Gravel,
		Wood,
		None
	}
	/// <summary>
	/// Indexed by the enum value, so the entries must stay in the same order as
	/// ObjectMaterialSound.
	/// </summary>
	string[] options = { "CARPET", "TILE", "GRASS", "GRAVEL", "WOOD", "NONE"};

	public ObjectMaterialSound materialSound;
	string typeColliderSound;
	public string TypeColliderSound
	{
		get {
			return typeColliderSound;
		}
	}
	// Use this for initialization
	void Start()
	{
		// Set in Start, so TypeColliderSound is null before then.
		typeColliderSound = options [(int)materialSound];
	}
}
