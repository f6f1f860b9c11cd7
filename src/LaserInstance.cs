/*
 * Turns on the laser's hit box once the owning monster's fight state machine reaches its laser
 * attack state. Each player that enters the trigger during that state is reported through
 * laserAttackEvent. While anything stays inside, a forward raycast looks for a reflecting object
 * and stores its position in laser_distace_target. The Monster in linkParent supplies every state
 * check.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// UnityEvent that passes the struck collider to its listeners.
/// </summary>
public class LaserAttackEvent : UnityEvent<Collider2D>
{

}
public class LaserInstance : MonoBehaviour
{
    /// <summary>
    /// 激光的终结点，被反射
    /// </summary>
    [HideInInspector]
    public Vector3 laser_distace_target;
    /// <summary>
    /// 激光挂载的作者
    /// </summary>
    public Monster linkParent;

    private BoxCollider2D bx2D;

    /// <summary>
    /// 投射激光攻击方法
    /// </summary>
    [HideInInspector]
    public LaserAttackEvent laserAttackEvent;
  

    /// <summary>
    /// Creates the event in Awake, before any Start runs, so other components can add listeners
    /// without finding it null.
    /// </summary>
    void Awake()
    {
        bx2D = GetComponent<BoxCollider2D>(); 
        if (laserAttackEvent == null)
        {
            laserAttackEvent = new LaserAttackEvent();
        }

    }
    void Start()
    {
        // Stays off until Update sees the laser state; nothing in this class turns it off again.
        bx2D.enabled = false;
    }

    void Update()
    {
       
        if (this.linkParent.m_FightState.m_MonsterFightStateMachine!=null&&this.linkParent.m_FightState.m_MonsterFightStateMachine.m_CurrentState == this.linkParent.m_FightState.m_MonsterSkillLaserAttackState && bx2D.enabled == false)
        {
           
            bx2D.enabled = true;
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "Player" && this.linkParent.m_FightState.m_MonsterFightStateMachine.m_CurrentState == this.linkParent.m_FightState.m_MonsterSkillLaserAttackState)
        {
            laserAttackEvent.Invoke(other);
        }

    }
    void OnTriggerStay2D(Collider2D other)
    {
        // Direction runs from the parent's position to this object's, so the ray continues outward
        // along the beam. Its length is the distance to the touching collider, and only the
        // LaserReflect layer counts.
        Vector2 direction = new Vector2(this.transform.position.x, this.transform.position.y) - new Vector2(this.transform.parent.position.x, this.transform.parent.position.y);
        float distance = Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(other.transform.position.x, other.transform.position.y));
        RaycastHit2D hit = Physics2D.Raycast(this.transform.position, direction, distance, 1 << LayerMask.NameToLayer(ConstValues.LayerName.LaserReflect));
        if (hit.collider != null)
        {
            laser_distace_target = hit.transform.position;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        Vector2 direction = new Vector2(this.transform.position.x, this.transform.position.y) - new Vector2(this.transform.parent.position.x, this.transform.parent.position.y);
        float distance = Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(other.transform.position.x, other.transform.position.y));
        RaycastHit2D hit = Physics2D.Raycast(this.transform.position, direction, distance, 1 << LayerMask.NameToLayer(ConstValues.LayerName.LaserReflect));
        if (hit.collider != null)
        {
            // Zero serves as the no-reflection value when an object on the reflect layer leaves.
            laser_distace_target = Vector3.zero;
        }
    }
}
