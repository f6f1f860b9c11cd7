/*
 * Each frame rotates the object about its z axis by speed degrees; SpeedChange and Stop only
 * change speed.
 */
using UnityEngine;

public class rotationTest : MonoBehaviour
{
    public float speed;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, speed));
    }

    public void SpeedChange(float newSpeed)
    {
        speed = newSpeed;
    }

    public void Stop()
    {
        speed = 0;
    }


}
