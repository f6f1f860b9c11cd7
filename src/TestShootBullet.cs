/*
 * Fires a copy of bullet_01 from this object on a repeating timer and sometimes marks a shot. Each
 * cycle fires when timeDelta is exactly 0 and then counts up. Once past half of shoutRate it rolls
 * once for a 10% chance to show the child "Orbit" and fade its alpha to 0.1. A shot fired while
 * the orbit is armed is red. Each bullet is destroyed after 5 s.
 */
using UnityEngine;
using DG.Tweening;

public class TestShootBullet : MonoBehaviour {
    //放在预制体上 辅助设计弹幕

    public GameObject bullet_01;
    public GameObject bullet_02;
    public GameObject bullet_03;
    float timeDelta = 0;
    public float shoutRate = 3;
    GameObject player;
    GameObject orbit;
    bool isOrbit = false;
    bool hasRandomOribit = false;

    // Use this for initialization
    void Start () {
        player = GameObject.FindGameObjectWithTag("Player");
        orbit = this.transform.FindChild("Orbit").gameObject;
        orbit.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        ShootBullet();
    }

    void ShootBullet()
    {
        if(timeDelta==0)
        {
            Vector3 target = new Vector3(player.transform.position.x-this.transform.position.x,player.transform.position.y-this.transform.position.y,0);
            GameObject bullet = GenerateBullet(Quaternion.identity);
            if(isOrbit)
            {
                bullet.GetComponent<SpriteRenderer>().color = Color.red;
            }
            Destroy(bullet,5);
            hasRandomOribit = false;
            // Both branches give false, so each arming colours only one bullet.
            isOrbit = isOrbit ? !isOrbit : isOrbit;
            orbit.SetActive(false);
        }
        if (timeDelta > shoutRate)
        {
            
            // Resetting to exactly 0 makes the next frame fire, so with shoutRate 3 shots come
            // just over 3 s apart.
            timeDelta = 0;
        }
        else
        {
            timeDelta += Time.deltaTime;
            if (timeDelta > shoutRate * 0.5f && !hasRandomOribit)
            {
                // Integer Random.Range gives 0 to 99, so 10 of the 100 values arm the orbit.
                if(Random.Range(0,100)<10)
                {
                    isOrbit = true;
                    orbit.SetActive(true);
                    Color _col = orbit.GetComponent<SpriteRenderer>().color;
                    orbit.GetComponent<SpriteRenderer>().DOColor(new Color(_col.r, _col.g, _col.b, 0.1f), shoutRate * 0.2f).SetLoops(1, LoopType.Restart);
                }
                hasRandomOribit = true;
            }
        }
    }

    GameObject GenerateBullet(Quaternion originAngle)
    {
        return Instantiate(bullet_01, this.transform.position, originAngle);
    }
   
}
