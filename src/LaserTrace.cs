/*
 * Draws the path that a BossLaser-tagged trigger sweeps across an object named BossPlane, using
 * the LineRenderer on the first child. Entering pins both line ends where a ray along the laser
 * meets BossPlane, and staying pushes the far end outward. Leaving clones the drawn line, destroys
 * the clone after DestoryTraceTime and resets the original. Update separately raycasts for
 * obstacles and exposes the result in isTouchedWall.
 */
using UnityEngine;
using System.Collections;

public class LaserTrace : MonoBehaviour
{
    GameObject laserTraceInstace;
    LineRenderer laserLineRender;

  Vector3 laserOrigin;
    public bool isTouchedWall=false;
    Vector2 trace_00;
    Vector2 trace_01;

    /// <summary>
    /// Seconds the cloned trace survives after the laser leaves.
    /// </summary>
    public float DestoryTraceTime;
    void Awake()
    {
        laserTraceInstace = transform.GetChild(0).gameObject;//轨迹终点
        laserLineRender = laserTraceInstace.GetComponent<LineRenderer>();
        laserLineRender.enabled = false;
    }
    void Update()
    {

        // Casts 10 units along the x axis, signed by the z of transform.forward, against the
        // Obstacle layer only; the flag is refreshed every frame.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), new Vector2(transform.forward.z, 0), 10f, 1 << LayerMask.NameToLayer(ConstValues.LayerName.Obstacle));
        if (hit.collider != null)
        {
            isTouchedWall = true;

        }
        else
        {
            isTouchedWall = false;
        }
    }
    void OnDrawGizmos()
    {
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "BossLaser")
        {

            laserLineRender.enabled = true;
            laserOrigin = laserTraceInstace.transform.position;
            // Takes the laser's aim as the vector from its parent to itself, with no length limit
            // on the ray. The first result named BossPlane sets both ends to one point, a
            // zero-length line that OnTriggerStay2D then stretches.
            Vector2 direction = new Vector2(other.transform.position.x, other.transform.position.y) - new Vector2(other.transform.parent.position.x, other.transform.parent.position.y);
            RaycastHit2D[] hits = Physics2D.RaycastAll(other.transform.position, direction);
            foreach (RaycastHit2D hit in hits)
            {

                if (hit.transform.name == "BossPlane")
                {
                    trace_00 = hit.point;
                    laserLineRender.SetPosition(0, new Vector3(hit.point.x, hit.point.y, 0));
                    laserLineRender.SetPosition(1, new Vector3(hit.point.x, hit.point.y, 0));
                    break;
                }
               
            }
           
        }
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.transform.tag == "BossLaser")
        {
            Vector2 direction = new Vector2(other.transform.position.x, other.transform.position.y) - new Vector2(other.transform.parent.position.x, other.transform.parent.position.y);
            RaycastHit2D[] hits = Physics2D.RaycastAll(other.transform.position, direction);
            foreach (RaycastHit2D hit in hits)
            {
                if (hit.transform.name == "BossPlane")
                {
                    // A zero trace_01 means no end point has been stored yet, so the first hit is
                    // taken as it is.
                    if (trace_01 == Vector2.zero)
                    {
                        trace_01 = hit.point;

                    }
                    else
                    {
                        // The end only moves farther from trace_00. With trace_00 at (0,0) and
                        // trace_01 at (3,0), a hit at (2,0) gives 3 > 2 and returns, while a hit
                        // at (4,0) replaces the end and redraws.
                        float disTo_00 = Vector2.Distance(hit.point, trace_00);
                        float dis01to_00 = Vector2.Distance(trace_00, trace_01);
                        if (dis01to_00 > disTo_00)
                        {
                            return;
                        }
                        else
                        {
                            trace_01 = hit.point;
                        }
                    }
                    laserLineRender.SetPosition(1, new Vector3(hit.point.x, hit.point.y, 0));
                    break;
                }
                
            }

           
            
        }

    }
    IEnumerator DrawTrace(Vector3 target)
    {
        yield return new WaitForSeconds(1f);
        laserTraceInstace.SetActive(true);
        laserTraceInstace.transform.position = target;
        laserLineRender.enabled = true;
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform.tag == "BossLaser")
        {
            trace_00 = Vector2.zero;
            trace_01 = Vector2.zero;
            // Cloning before the two SetPosition calls keeps the swept segment on the copy, which
            // then outlives the reset original for DestoryTraceTime seconds.
            GameObject tempLaser=GameObject.Instantiate(laserLineRender.gameObject);
            laserLineRender.SetPosition(0, trace_00);
            laserLineRender.SetPosition(1, trace_01);


            GameObject.Destroy(tempLaser, this.DestoryTraceTime);

        }
    }
}
