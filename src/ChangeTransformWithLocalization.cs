/*
 * Moves, scales and resizes this object's collider to suit the current language at start. The
 * index of Localization.language in Localization.LANGUAGES picks the matching entries from
 * positions, scales and colliderSizes.
 */
using UnityEngine;

public class ChangeTransformWithLocalization : MonoBehaviour {

    public Vector3[] positions;
    public Vector3[] scales;
    public Vector2[] colliderSizes;
    // Use this for initialization
    void Start () {
        // cpt counts the languages passed so far. If the current language is not in the list,
        // nothing is changed.
        int cpt = 0;
        foreach(string str in Localization.LANGUAGES)
        {
            if (str == Localization.language)
            {
                transform.localPosition = positions[cpt];
                transform.localScale = scales[cpt];
                GetComponent<BoxCollider2D>().size = colliderSizes[cpt];
                break;
            }
            cpt++;
            
        }
	}
}
