/*
 * On start, shrinks this object in x and y when the screen is narrower than 1.6:1; for example, a
 * ratio of 1.5 gives scale 0.9375.
 */
using UnityEngine;

public class AssetRatioController : MonoBehaviour {

    public static float DEFAULT_RATIO = 1.6f;

    private void Start() {
        float screenRatio = (float)Screen.width / (float)Screen.height;
        
        if (screenRatio < DEFAULT_RATIO) {
            float shrinkRatio = screenRatio / DEFAULT_RATIO ;
            transform.localScale = new Vector3( shrinkRatio , shrinkRatio , 1);
        }
    }
}
