using System;
using UnityEngine;

/// <summary>
/// Ce script permet à par exemple cannaille de bouger soit de faire une petite deformation en scale directement programmé dans le jeu
/// </summary>
public class GlowScaleEffect : MonoBehaviour
{
	//plage de variable entre 0 et 100
	public float RandRange;
	/// <summary>
	/// Seconds taken by each deform step.
	/// </summary>
	public float timeDeform;

	Vector3 scale;
	Vector3 originScale;
	Vector3 ScaleDeform;
	float timer;
	// Use this for initialization
	void Start()
	{
		scale = transform.localScale;
		originScale = scale;
		//distance minimal va de tantX-tantX*0-100 a   tantX+tantX*100 (en float)
		float rangedX = UnityEngine.Random.Range(scale.x - (scale.x * RandRange), scale.x + (scale.x * RandRange));
		float rangedY = UnityEngine.Random.Range(scale.y - (scale.y * RandRange), scale.y + (scale.y * RandRange));
		ScaleDeform = new Vector3 (rangedX, rangedY, scale.z);
	}
	
	// Update is called once per frame
	void Update()
	{
		// Each cycle lerps from the previous target to a new one, so the scale changes without
		// jumps.
		transform.localScale = Vector3.Lerp(originScale, ScaleDeform, timer/timeDeform);
		if (timer > timeDeform) {
			timer = 0;
			originScale = ScaleDeform;
			// New targets are drawn around the original scale, not the current one, so the
			// deformation stays centred.
			float rangedX = UnityEngine.Random.Range(scale.x - (scale.x * RandRange), scale.x + (scale.x * RandRange));
			float rangedY = UnityEngine.Random.Range(scale.y - (scale.y * RandRange), scale.y + (scale.y * RandRange));
			ScaleDeform = new Vector3 (rangedX, rangedY, scale.z);
		}
		else {
			timer += Time.deltaTime;
		}
	
	}
}
