/*
 * Builds a sector mesh from the owning monster's detection distance and angle, and turns its
 * MeshRenderer on only while the monster is patrolling or following back.
 */
using UnityEngine;

public class DeteAreaShow : MonoBehaviour
{
    private Monster m_Monster;
    void Awake()
    {
        // The Monster is found two levels up the hierarchy, on this object's grandparent.
        m_Monster = transform.parent.parent.GetComponent<Monster>();//父物体及父物体的父物体上公共的脚本类  
    }
    void Start()
    {
        if (m_Monster != null)
        {
            //此处必须使用m_Monster的检测距离与检测角度
            Immersion.Components.CreateSectorMesh(this, m_Monster.DetectionDistance, m_Monster.DetectionAngle);
        }
    }
    void OnEnable()
    {
        // OnEnable can run before the monster's state machine exists. Until then it only returns,
        // and Update refreshes visibility later.
        if (m_Monster.m_StateMachine==null)
        {
            return;
        }
        else
        {
            ChangeMeshRenderVisble();
        }
    }

    void Update()
    {
        ChangeMeshRenderVisble();
    }

    void ChangeMeshRenderVisble()
    {
        // The renderer is set only when its state differs, so each frame costs one comparison.
        if (m_Monster.m_StateMachine.m_CurrentState == m_Monster.m_PatrolState || m_Monster.m_StateMachine.m_CurrentState == m_Monster.m_FollowBackState)
        {
            if (transform.GetComponent<MeshRenderer>().enabled == false)
            {
                transform.GetComponent<MeshRenderer>().enabled = true;
            }
        }
        else
        {
            if (transform.GetComponent<MeshRenderer>().enabled)
            {
                transform.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }
}
