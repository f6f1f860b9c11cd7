/*
 * Runs a scripted two-stage boss fight by moving the player along DOTween paths. _01Stage sends
 * the player along path_01 and hides the joystick, and reaching waypoint 4 unlocks stage two. Each
 * allowed _02Stage call runs path_02 once, locks stage two until that tween completes, and counts
 * a hit. Update ends the fight after eight hits: it hides the boss, spawns the death effect and
 * reloads the scene three seconds later.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TestFight_02 : MonoBehaviour {

    GameObject player;
    public Transform[] path_01;
    public Transform[] path_02;
    public ParticleSystem[] effects;
    public GameObject boomEffect;
    public GameObject deathEffect;
    public GameObject boss;
    public Transform boomPosition;
    GameObject joystick;

    float path02Duration = 0.5f;
    bool can2Stage = false;
    int deathCount;
    // Use this for initialization
    void Start () {
        player = GameObject.FindGameObjectWithTag("Player");
        joystick = GameObject.FindGameObjectWithTag("MoveJoystick");
    }
	
	// Update is called once per frame
	void Update () {
        // Raising the count to 9 makes this block run only once.
        if(deathCount==8)
        {
            deathCount += 1;
            boss.SetActive(false);
            Instantiate(deathEffect, boomPosition.position, Quaternion.identity);
            Camera.main.orthographicSize = 9f;
            StartCoroutine(GameOver());
        }
    }

    public void _01Stage()
    {
        // Takes three seconds along a Catmull-Rom curve through the path_01 positions, sampled at
        // resolution 10; waypoint 3 starts the zoom.
        player.transform.DOPath(getPath(path_01), 3, PathType.CatmullRom, PathMode.Ignore, 10).OnWaypointChange(WayPoint_01CallBack);
        joystick.SetActive(false);
    }

    public void _02Stage()
    {
        if(can2Stage && deathCount<8)
        {
            can2Stage = false;
            player.transform.DOPath(getPath(path_02), path02Duration, PathType.Linear, PathMode.Ignore, 10).OnWaypointChange(WayPoint_02CallBack).OnComplete(_02StageComplete);
            // Each run is 0.02 s shorter than the last: 0.5, 0.48 and so on, down to 0.36 for the
            // eighth.
            path02Duration -= 0.02f;
            // After eight runs the camera is 2.4 units smaller, until Update resets it to 9.
            Camera.main.orthographicSize -= 0.3f;
            deathCount += 1;
        }
    }

    public void _02StageComplete()
    {
        can2Stage = true;
    }

    void WayPoint_01CallBack(int waypointIndex)
    {
        switch (waypointIndex)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                StartCoroutine(CameraClose());
                break;
            case 4:
                can2Stage = true;
                break;
        }
    }

   
    void WayPoint_02CallBack(int waypointIndex)
    {
        switch (waypointIndex)
        {
            case 1:
                break;
            case 2:
                Instantiate(boomEffect, boomPosition.position, Quaternion.identity);
                break;
        }
    }

    //浏览场景：镜头逐渐拉近
    IEnumerator CameraClose()
    {
        // Shrinks by 0.1 per frame until the size is 5 or less, so starting from 9 this takes
        // about 40 frames.
        while (Camera.main.orthographicSize > 5)
        {
            Camera.main.orthographicSize -= 0.1f;
            yield return null;
        }
    }

    //游戏结束：boss消失了
    IEnumerator GameOver()
    {
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    Vector3[] getPath(Transform[] path)
    {
        Vector3[] pathArray = new Vector3[path.Length];
        for(int i=0;i<path.Length;i++)
        {
            pathArray[i] = path[i].position;
        }
        return pathArray;
    }
}
