/*
 * Sends a leaf across the screen at random intervals. After a delay between timerMin and timerMax,
 * it spawns at a random x inside one zoneSpawn range, triggers the animator, and drifts right
 * while the "leave" state plays. It then parks at x 50 and waits again.
 */
using UnityEngine;

public class LeavesController : MonoBehaviour {

	/// <summary>
	/// Static, so all instances share it. Each Start resets it, and every instance's Update
	/// decrements it, so with several leaves it counts down faster.
	/// </summary>
	protected static float globalDelay = -1;

	public Vector2[] zoneSpawn;
	public float timerMin;
	public float timerMax;

	protected Animator animator;
	protected bool init;
	protected Vector3 pos;
	public float speed = 0.5f;
	protected string anim = "leave";

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		globalDelay = timerMin+(Random.value * (timerMax - timerMin));
	}
	
	// Update is called once per frame
	void Update () {
		if(globalDelay > 0){
			globalDelay -= Time.deltaTime;
		}
		else{
			if(!init){
				InitMove();
			}
			else{
				if(animator.GetCurrentAnimatorStateInfo(0).IsName(anim)){
					Move();
				}
				else{
					init = false; 
					pos.x = 50;
					transform.position = pos;
					globalDelay = timerMin+(Random.value * (timerMax - timerMin));
				}
			}
		}
	}

	protected virtual void InitMove(){
		init = true;
		// This local hides the pos field. Each zoneSpawn entry holds a minimum x in x and a
		// maximum x in y.
		Vector3 pos = transform.position;
		int index = Random.Range (0,zoneSpawn.Length);
		pos.x = Random.Range (zoneSpawn[index].x, zoneSpawn[index].y); 
		transform.position = pos;
		animator.SetTrigger("go");
	}

	protected virtual void Move(){
		pos = transform.position;
		pos.x += speed * Time.deltaTime;
		transform.position = pos;
	}
}
