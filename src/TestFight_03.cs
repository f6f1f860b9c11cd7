/*
 * Lets the player knock balls that float on ConstantForce2D. Every frame each force eases back
 * toward (0, 5). A touch on a ball named "EnemyBall" adds a random kick to its force along the
 * axis the pointer last moved most on, spawns a one-second hit effect and lightens the ball's
 * sprite. The macOS editor uses the held right mouse button instead of touches. LateUpdate stores
 * the pointer after all Update work, so the next frame measures one frame of pointer movement.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TestFight_03 : MonoBehaviour {

    public ConstantForce2D[] m_CF2D;
    public GameObject boomEffect;
    Vector3 mousePosition;

    Vector2 originForce;
    // Use this for initialization
    void Start()
    {
        this.originForce = new Vector2(0, 5);
        GameObject.FindGameObjectWithTag("MoveJoystick").SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            AttackTest();
            
        }
        else if (Input.touchCount > 0)
        {
            Attack();
        }
        for (int i = 0; i < m_CF2D.Length; i++)
        {
            // Lerps by deltaTime*10. At 60 fps t is about 0.17, so an x force of 4 drops to about
            // 3.3 the next frame and fades out within about a second.
            m_CF2D[i].force = Vector2.Lerp(m_CF2D[i].force, originForce, Time.deltaTime*10);
        }
    }

    void LateUpdate()
    {
        // Read in the next Update as the previous pointer position.
        this.mousePosition = Input.mousePosition;
    }

    void Attack()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            // RaycastAll returns every 2D collider along the ray through the touch point, not only
            // the nearest one.
            RaycastHit2D[] hit2D = Physics2D.RaycastAll(ray.origin, ray.direction);

            for (int j = 0; j < hit2D.Length; j++)
            {
                if (hit2D[j].transform.name == "EnemyBall")
                {
                    for (int k = 0; k < m_CF2D.Length; k++)
                    {
                        // Matches the ball to its force component by position; the first matching
                        // entry in the array wins.
                        if (hit2D[j].transform.position == m_CF2D[k].transform.position)
                        {
                            // When horizontal pointer movement is larger than vertical the kick
                            // goes on x; ties and vertical movement kick y.
                            if (Mathf.Abs(Input.mousePosition.x - this.mousePosition.x) > Mathf.Abs(Input.mousePosition.y - this.mousePosition.y))
                            {
                                float newx = this.m_CF2D[k].force.x;
                                // Integer Random.Range excludes the top, so the kick is a whole
                                // number from -5 to 4.
                                newx += Random.Range(-5, 5);
                                this.m_CF2D[k].force = new Vector2(newx, this.m_CF2D[k].force.y);
                            }
                            else
                            {
                                float newy = this.m_CF2D[k].force.y;
                                newy += Random.Range(-5, 5);
                                this.m_CF2D[k].force = new Vector2(this.m_CF2D[k].force.x, newy);
                            }
                            GameObject effect = Instantiate(this.boomEffect, hit2D[j].transform.position, this.boomEffect.transform.rotation);

                            SpriteRenderer sr = hit2D[j].transform.GetComponent<SpriteRenderer>();
                            Color col = sr.color;
                            // Adds 0.06 to each colour channel over 0.1 s; the three-argument
                            // Color sets alpha to 1.
                            sr.DOColor(new Color(col.r + 0.06f, col.g + 0.06f, col.b + 0.06f), 0.1f);
                             
                            Destroy(effect, 1f);
                            break;
                        }
                    }
                    // Entries before the first EnemyBall hit are skipped over.
                    break;
                }
            }
        }
    }

    void AttackTest()
    {
        if (Input.GetMouseButton(1))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D[] hit2D = Physics2D.RaycastAll(ray.origin, ray.direction);
            for (int i = 0; i < hit2D.Length; i++)
            {
                if (hit2D[i].transform.name == "EnemyBall")
                {
                    for (int j = 0; j < m_CF2D.Length; j++)
                    {
                        if (hit2D[i].transform.position == m_CF2D[j].transform.position)
                        {
                            if (Mathf.Abs(Input.mousePosition.x - this.mousePosition.x) > Mathf.Abs(Input.mousePosition.y - this.mousePosition.y))
                            {
                                float newx = this.m_CF2D[j].force.x;
                                newx += Random.Range(-5, 5);
                                this.m_CF2D[j].force = new Vector2(newx, this.m_CF2D[j].force.y);
                            }
                            else
                            {
                                float newy = this.m_CF2D[j].force.y;
                                newy += Random.Range(-5, 5);
                                this.m_CF2D[j].force = new Vector2(this.m_CF2D[j].force.x, newy);
                            }
                            GameObject effect = Instantiate(this.boomEffect, hit2D[i].transform.position, this.boomEffect.transform.rotation);

                            SpriteRenderer sr = hit2D[i].transform.GetComponent<SpriteRenderer>();
                            Color col = sr.color;
                            sr.DOColor(new Color(col.r + 0.06f, col.g + 0.06f, col.b + 0.06f), 0.001f);

                            Destroy(effect, 1f);
                            break;
                        }
                    }
                    // Only the first EnemyBall along the ray is handled, even when no force
                    // matched its position.
                    break;
                }
            }
        }
    }

}
