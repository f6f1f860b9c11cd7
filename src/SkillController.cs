/*
 * Scene-wide skill component reached through the static Instance, which each Awake overwrites, so
 * it points to the most recently awakened copy. It defines the skill names and the SkillMessage
 * record that HandleMessage receives. ShootBullet spawns a copy of the bullet prefab.
 */
using Immersion;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillController : MonoBehaviour
{
    public static SkillController Instance;

    public GameObject bullet;
    private Dictionary<int, Queue<SkillName>> skillLists=new Dictionary<int, Queue<SkillName>>();
    private Dictionary<int, Queue<SkillMessage>> skillMessageLists=new Dictionary<int, Queue<SkillMessage>>();

    public enum SkillName
    {
        普通攻击,
        技能攻击1,
    }

    /// <summary>
    /// A value type, so each SkillMessage passed to HandleMessage is an independent copy.
    /// </summary>
    public struct SkillMessage
    {
        public SkillName useSkill;
        public GameObject send;
        public GameObject receiver;
        public float delay;
        public int skillTrack;
        public int skillIndex;
        public bool isEndSkill;
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 技能使用函数
    /// </summary>
    /// <param name="skillMessage"></param>
    public void HandleMessage(SkillMessage skillMessage)
    {
        switch (skillMessage.useSkill)
        {
            case SkillName.普通攻击:
                break;
            case SkillName.技能攻击1:
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 发射子弹
    /// </summary>
    /// <param name="send"></param>
    /// <param name="receiver"></param>
    /// <returns></returns>
    public GameObject ShootBullet(GameManager send,GameObject receiver)
    {
        // Spawns at the given GameManager's transform position with identity rotation.
        return Instantiate(bullet, send.transform.position, Quaternion.identity);
        
    }




}
