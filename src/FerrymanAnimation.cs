/*
 * Fades sprites z0 to z4 in from transparent over about one second, then makes z3 pulse forever
 * between full alpha and 0.75, two seconds each way, while z0, z1 and z2 spin around the negative
 * z axis by their speed in degrees every frame. One timer serves both phases and is reset at each
 * switch.
 */
using UnityEngine;

public class FerrymanAnimation : MonoBehaviour
{
	public SpriteRenderer z0;
	public SpriteRenderer z1;
	public SpriteRenderer z2;
	public SpriteRenderer z3;
	public SpriteRenderer z4;
	public float rotationSpeedZ0;
	public float rotationSpeedZ1;
	public float rotationSpeedZ2;
	private Color transparent;
	private Color transparentZ3;
	private bool init;
	private float timer;
	private bool BlinkZ3 = true;

	// Use this for initialization
	private void Start()
	{
		transparent = new Color(1f, 1f, 1f, 0f);
		transparentZ3 = new Color(1f, 1f, 1f, 0.75f);
	}

	// Update is called once per frame
	private void Update()
	{
		// Fade-in phase. z1 is only updated while its alpha is under 0.5, so it stops at roughly
		// half opacity.
		if (z0.color.a < 1f && !init) {
			z0.color = Color.Lerp(transparent, Color.white, timer);
			if (z1.color.a < 0.5f) {
				z1.color = Color.Lerp(transparent, Color.white, timer);
			}
			z2.color = Color.Lerp(transparent, Color.white, timer);
			z3.color = Color.Lerp(transparent, Color.white, timer);
			z4.color = Color.Lerp(transparent, Color.white, timer);

			timer += Time.deltaTime;
			// Color.Lerp clamps t to 1, so z0 reaches exactly alpha 1 once timer passes one
			// second. The blink below then starts in this same frame with timer at 0.
			if (z0.color.a >= 1f) {
				init = true;
				timer = 0f;
			}
		}
		if (BlinkZ3 && init) {
			z3.color = Color.Lerp(Color.white, transparentZ3, timer);
			timer += Time.deltaTime / 2f;
			// The exact float comparison works because Lerp clamps t at 1, which yields exactly
			// transparentZ3.
			if (z3.color.a == transparentZ3.a) {
				BlinkZ3 = false;
				timer = 0f;
			}
		}
		else if (!BlinkZ3 && init) {
			z3.color = Color.Lerp(transparentZ3, Color.white, timer);
			timer += Time.deltaTime / 2f;
			if (z3.color.a == Color.white.a) {
				BlinkZ3 = true;
				timer = 0f;
			}
		}
		z0.transform.Rotate(-Vector3.forward * rotationSpeedZ0);
		z1.transform.Rotate(-Vector3.forward * rotationSpeedZ1);
		z2.transform.Rotate(-Vector3.forward * rotationSpeedZ2);
	}
}
