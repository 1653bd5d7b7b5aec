/*
 * Raises the alpha of every sprite under fog by one fifth per second until the first sprite
 * reaches the limit given to setAlphaFog; limitAlpha starts at 0, so nothing fades before a limit
 * is set.
 */
using UnityEngine;

public class FogMalphasBehaviour : MonoBehaviour
{
	public GameObject fog;
	SpriteRenderer[] sprites;
	float limitAlpha;
	void Start()
	{
		sprites = fog.GetComponentsInChildren<SpriteRenderer>();

	}
	
	// Update is called once per frame
	void Update()
	{
		if(sprites[0].color.a < limitAlpha){
			for (int i = 0; i < sprites.Length; i++) {
				Color c = sprites[i].color;
				c.a += Time.deltaTime/5;
				sprites[i].color = c;
			}
		}
	}

	public void setAlphaFog(float limit){
		limitAlpha = limit;
	}

}
