/*
 * Plays the "starSparkling2" animator state over and over, waiting a random number of seconds
 * between minTime and maxTime before each play.
 */
using System.Collections;
using UnityEngine;

public class StarBlink : MonoBehaviour {

    private Animator anim;
    [SerializeField] private float minTime;
    [SerializeField] private float maxTime;
    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();
        StartCoroutine(BlinkCoroutine());
	}

    private IEnumerator BlinkCoroutine()
    {
        while(true)
        {
            // WaitForSeconds runs on scaled time, so blinking stops while Time.timeScale is 0.
            yield return new WaitForSeconds(Random.Range(minTime,maxTime));
            anim.Play("starSparkling2");
        }
    }
}
