using UnityEngine;

//Change the speed of animation of the animated sprite depending of the distance between player and it
public class ChangeTimeScaleComponent : MonoBehaviour {
    public SkeletonAnimation sk;
    private GameObject player;

	// Use this for initialization
	void Start () {
        player = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
        float distance = Vector3.Distance(player.transform.position, this.transform.position);
        // Outside this range timeScale keeps its last value. Inside it, e.g. distance 0.3 with
        // player z 0 gives 1 - 0.3 + 0 = 0.7.
        if (distance - Mathf.Abs(player.transform.position.z) < 1f)
        {
            sk.timeScale = 1f - distance + Mathf.Abs(player.transform.position.z);
        }
	}
}
