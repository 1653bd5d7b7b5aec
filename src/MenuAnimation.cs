/*
 * Feeds the Animator's cpt float with the seconds spent in the Waiting state and resets it to 0
 * when MenuBackground plays; other states leave it unchanged.
 */
using UnityEngine;

public class MenuAnimation : MonoBehaviour {

	public Animator anim;
	
	private float cpt = 0f;

	// Update is called once per frame
	void Update () {
		if (anim.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.Waiting"))
		{
			cpt += Time.deltaTime;
			anim.SetFloat("cpt", cpt);
		}
		else if (anim.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.MenuBackground"))
		{
			cpt = 0f;
			anim.SetFloat("cpt", cpt);
		}
	}
}
