/*
 * fall shows both stone objects by activating them. eject sets the eject trigger on the Animator
 * of the stones object, which must carry one.
 */
using UnityEngine;

public class MalphasStonesController : MonoBehaviour {

    public GameObject stones;
    public GameObject littleStones;

    public void fall()
    {
        stones.SetActive(true);
        littleStones.SetActive(true);
    }

    public void eject()
    {
        stones.GetComponent<Animator>().SetTrigger("eject");
    }
}
