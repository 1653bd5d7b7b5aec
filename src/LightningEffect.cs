/*
 * Flashes a sprite like lightning. After a wait it jumps to alpha 0.3, then 0.05 to 0.1 seconds
 * later to 0.8. Between flashes the alpha drops by 0.05 per frame, so from 0.8 it reaches zero in
 * 16 frames.
 */
using System;
using UnityEngine;

public class LightningEffect : MonoBehaviour
{
	float timerLight; 
	float NextLightning;
	SpriteRenderer sprite;
	float alphaFirstFlash = 0.3f;
	float alphaSecondFlash = 0.8f;
	bool secondLight;
	// Use this for initialization
	void Start()
	{
		// The int overload of Random.Range excludes its maximum, so waits are whole seconds from 2
		// to 19.
		NextLightning = UnityEngine.Random.Range(2, 20);
		sprite = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (NextLightning < timerLight) {
			Color cSprite = sprite.color;
			if (!secondLight) {
				cSprite.a = alphaFirstFlash;
				NextLightning = UnityEngine.Random.Range(0.05f, 0.1f);
				secondLight = true;
			}
			else {
				cSprite.a = alphaSecondFlash;
				NextLightning = UnityEngine.Random.Range(2, 20);
				secondLight = false;
			}
			sprite.color = cSprite;
			timerLight = 0;
		}
		else {
			if (sprite.color.a > 0) {
				Color c = sprite.color;
				c.a -= 0.05f;
				sprite.color = c;
			}
			timerLight += Time.deltaTime;
		}
	}
}
