/*
 * Starts stage one of TestFight_02 when an object tagged Player enters this trigger, and requests
 * stage two at the start of each single-finger touch.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TestGameBegin : MonoBehaviour
{

    public TestFight_02 tf_02;
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.transform.tag=="Player")
        {
            tf_02._01Stage();
        }
    }

    void Update()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                tf_02._02Stage();
            }
        }
    }
}
