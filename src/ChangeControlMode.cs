/*
 * Keeps a count of trigger zones the Player-tagged object is inside, stored on its
 * m_StateEffect.FourDirectionState. Start forces the required BoxCollider2D to be a trigger.
 * Entering adds one and leaving subtracts one, so overlapping zones stack, and the count stays
 * positive until the player has left every one of them.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class ChangeControlMode : MonoBehaviour
{
    private PlayerController player;

    void Start()
    {
        GetComponent<Collider2D>().isTrigger = true;

        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(player.gameObject == collision.gameObject)
        {
            player.m_StateEffect.FourDirectionState++;
            if (player.m_StateEffect.FourDirectionState>0)
            {
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (player.gameObject == collision.gameObject)
        {
            player.m_StateEffect.FourDirectionState--;
            if (player.m_StateEffect.FourDirectionState <= 0)
            {
            }
        }
    }
}
