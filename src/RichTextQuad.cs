/*
 * Gives the Text's canvas renderer one material slot per entry in materials, assigned by index. It
 * then writes a rich-text sentence whose quad tag draws material 0 inline, logging the material
 * count before and after.
 */
using UnityEngine;
using UnityEngine.UI;

public class RichTextQuad : MonoBehaviour {

	public Material[] materials;
	CanvasRenderer cr;
	Text t;

	void Start () {
		cr = GetComponent<CanvasRenderer>();
		t = GetComponent<Text>();
		Debug.Log(cr.materialCount);
		int index = 0;
		cr.materialCount = materials.Length;
		foreach (Material material in materials) {
			cr.SetMaterial(material, index);
			index++;
		}
		t.text = "Appuyez sur <quad material=0 size=10 x=0 y=0 width=1 height=1 /> pour l'afficher.";
		Debug.Log(cr.materialCount);
	}

	void Update () {

	}
}
