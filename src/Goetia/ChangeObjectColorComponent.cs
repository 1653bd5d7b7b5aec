/*
 * Tints every active object tagged "Posessible" and named "ObjSprite" with newColor while the
 * enigma named by enigmaChangeColor is missing from the game data's Enigmas, and turns them back
 * to opaque white once it is present. Start applies the tint once. Update rescans the tagged
 * objects every frame and applies whichever branch matches.
 */
using UnityEngine;

namespace Goetia {
    public class ChangeObjectColorComponent : MonoBehaviour {

        public Color newColor;

        public string enigmaChangeColor;

        GameDataManager gdm;

        // Use this for initialization
        void Start () {
            gdm = GameSingleton.Instance.GameDataManager;

            if (!gdm.Enigmas.Contains(enigmaChangeColor))
            {
                GameObject[] objectList = GameObject.FindGameObjectsWithTag("Posessible");

                for (int i = 0; i < objectList.Length; i++ )
                {
                    if( objectList[i].name == "ObjSprite")
                        objectList[i].GetComponent<SpriteRenderer>().color = newColor;
                }
            }
        }

        // Update is called once per frame
        void Update () {
            GameObject[] objectList = GameObject.FindGameObjectsWithTag("Posessible");
            if (!gdm.Enigmas.Contains(enigmaChangeColor))
            {
                for (int i = 0; i < objectList.Length; i++)
                {
                    if (objectList[i].name == "ObjSprite")
                        objectList[i].GetComponent<SpriteRenderer>().color = newColor;
                }
            }
            else
            {
                for(int i = 0; i < objectList.Length; i++)
                {
                    if (objectList[i].name == "ObjSprite")
                        if( objectList[i].GetComponent<SpriteRenderer>().color == newColor)
                            objectList[i].GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
                }
            }
        }
    }
}
