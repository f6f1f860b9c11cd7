/*
 * Draws a reflected beam while a BossLaser-tagged trigger overlaps this object, copying that
 * laser's line material. Each physics step, a ray along the laser's local right axis, filtered by
 * LASER_REFLECT, finds the reflection point. From there a 30-unit horizontal line runs right or
 * left by isRight. Leaving the trigger or disabling the object collapses and hides the line.
 */
using UnityEngine;

/// <summary>
/// 激光反射
/// </summary>
public class LaserReflect : MonoBehaviour {
    private LineRenderer line;
    [SerializeField]
    private bool isRight = true;//true-right|false-left
    RaycastHit2D hitBossLaser;
    RaycastHit2D[] hitsReflectLaser;

	void Start ()
    {
        line = gameObject.AddComponent<LineRenderer>();
        line.SetWidth(0.15f, 0.15f);
        line.enabled = false;
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("BossLaser"))
        {
            line.enabled = true;
            line.material = collision.GetComponent<LineRenderer>().material;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("BossLaser"))
        {
            // The laser's local +X is turned into a world direction. If this ray hits nothing,
            // point stays at zero, so the beam starts at the world origin.
            hitBossLaser = Physics2D.Raycast(collision.bounds.center, collision.transform.localToWorldMatrix.MultiplyVector(Vector2.right), 1000, ConstValues.LayerName.LASER_REFLECT);
            hitsReflectLaser = Physics2D.RaycastAll(hitBossLaser.point, Vector2.right);
            for (int i = 0; i < hitsReflectLaser.Length; i++)
            {
                if (hitsReflectLaser[i].collider.CompareTag("Boss"))
                {
                }
            }

            // Both ends sit at z = -5 whatever depth the hit point had.
            line.SetPosition(0, new Vector3(hitBossLaser.point.x, hitBossLaser.point.y, -5));
            line.SetPosition(1, new Vector3(hitBossLaser.point.x + (isRight ? 30 : -30), hitBossLaser.point.y, -5));
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.CompareTag("BossLaser"))
        {
            line.SetPosition(0,ConstValues.ConstVectorValue.ConstVectorValue_Vector2);
            line.SetPosition(1, ConstValues.ConstVectorValue.ConstVectorValue_Vector2);
            line.enabled = false;
        }
    }

    void OnDisable()
    {
        // The check covers a disable that happens before Start has created the line.
        if (line)
        {
            line.SetPosition(0, ConstValues.ConstVectorValue.ConstVectorValue_Vector2);
            line.SetPosition(1, ConstValues.ConstVectorValue.ConstVectorValue_Vector2);
            line.enabled = false;
        }
    }
}
