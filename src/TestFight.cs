/*
 * Runs a crystal pickup and bullet duel. When an object whose name contains "Player" touches the
 * crystal while it has no parent, the crystal attaches to that object's "Test" child, halves its
 * sprite colour and calls PlayBoss on tgc. Red bullets then multiply the colour by 1.5 and other
 * bullets by 0.9. Once alpha passes 0.95, a camera shake zooms in, homing bullets then fly at
 * random bosses for about three seconds, and the scene reloads.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TestFight : MonoBehaviour
{
    SpriteRenderer crystalRenderer;
    bool isEndGame = false;

    public TestGameControl tgc;
    public GameObject bullet_01;
    public GameObject[] boss;

    GameObject joystick;
    float timeDelta = 0;
    // Use this for initialization
    void Awake()
    {
        this.crystalRenderer = this.GetComponentInChildren<SpriteRenderer>();
        this.joystick = GameObject.FindGameObjectWithTag("MoveJoystick");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //被碰撞调用的方法
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.name.Contains("Player") && this.transform.parent==null)
        {
            this.transform.SetParent(other.transform.FindChild("Test"));
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;

            // Colour maths scales all four channels: for example, alpha 1 becomes 0.5 here, then
            // 0.75 and 1.125 after two red hits, and that ends the game.
            this.crystalRenderer.color /= 2f;

            tgc.PlayBoss();
        }
        else if(other.transform.name.Contains("Bullet") && !isEndGame){
            if(other.GetComponent<SpriteRenderer>().color==Color.red)
            {
                this.crystalRenderer.color *= 1.5f;
                Destroy(other.gameObject,0.2f);

                Debug.Log(this.crystalRenderer.color.a);
                if(this.crystalRenderer.color.a>0.95f)
                {
                    isEndGame = true;
                    joystick.SetActive(false);
                    // Shakes for 2 s. EndGame shrinks the camera by 0.05 on each tween update, and
                    // KillThem runs when the shake ends.
                    Camera.main.DOShakePosition(2,3,10,90).OnUpdate(EndGame).OnComplete(KillThem);
                }
            }
            else
            {
                this.crystalRenderer.color *= 0.9f;
                Destroy(other.gameObject,0.2f);
            }
            
        }
    }

    void EndGame()
    {
        Camera.main.orthographicSize -= 0.05f;
    }

    void KillThem()
    {
        Camera.main.orthographicSize = 9f;
        joystick.SetActive(true);
        StartCoroutine(Kill());
    }

    IEnumerator Kill()
    {
        // timeDelta grows by 0.2 per round, with a 0.2 s wait between rounds, giving about 15
        // rounds of nine bullets.
        while (timeDelta<3)
        {
            GenerateBullet(Quaternion.identity);
            GenerateBullet(Quaternion.identity);
            GenerateBullet(Quaternion.identity);
            GenerateBullet(Quaternion.identity);
            GenerateBullet(Quaternion.identity);
            GenerateBullet(Quaternion.identity);
            GenerateBullet(Quaternion.identity);
            GenerateBullet(Quaternion.identity);
            GenerateBullet(Quaternion.identity);
            timeDelta += 0.2f;
            yield return new WaitForSeconds(0.2f);
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    
    GameObject GenerateBullet(Quaternion originAngle)
    {
        GameObject go = Instantiate(bullet_01,this.transform.position, originAngle);
        go.GetComponent<SpriteRenderer>().color = Color.black;
        go.GetComponent<GunBullet>().isFollow = true;
        // Integer Random.Range excludes the top, so any boss index can be chosen.
        go.GetComponent<GunBullet>().target = boss[Random.Range(0, boss.Length)].transform;
        go.GetComponent<GunBullet>().MoveSpeed = 9;
        return go;
    }

}
