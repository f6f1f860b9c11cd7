/*
 * Each frame, turns this particle effect so its up axis points at the Player-tagged object in the
 * XY plane, and stretches particle lifetime with distance so the stream reaches the player.
 */
using UnityEngine;
public class ItemBoxLinkEffectControl : MonoBehaviour {
    PlayerController player;
    ParticleSystem linkParticle;

    void Start()
    {
        Init();
    }

    void Init()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        linkParticle = GetComponent<ParticleSystem>();
    }


    void Update()
    {
        LinkControl();
    }

    #region 特效控制

    /// <summary>
    /// 连线特效
    /// </summary>
    void LinkControl()
    {
        if (player != null)
        {
            // 指向玩家与方块连线旋转
            Vector3 tempenter = new Vector3(transform.up.x, transform.up.y, 0);
            Vector3 tempPos = new Vector3(player.transform.position.x - transform.position.x, player.transform.position.y - transform.position.y, 0);
            // The rotation is skipped when up already points at the player, which shows as
            // all-zero Euler angles.
            if (Quaternion.FromToRotation(tempenter, tempPos).eulerAngles.magnitude != 0)
            {
                transform.Rotate(Quaternion.FromToRotation(tempenter, tempPos).eulerAngles);
                var ef = linkParticle.shape;
                // Uses the up vector from before this frame's rotation. Example: straight up gives
                // 1 - 1/1.8 ≈ 0.44, and sideways gives 1.
                ef.radius = 1 - 1 * (Mathf.Abs(Vector3.Dot(tempenter, Vector3.up)) / 1.8f);
            }

            // 连线长度随距离变化 (粒子生存时间)
            tempenter = new Vector3(transform.position.x, transform.position.y, 0);
            // Works out to 0.2 × distance − 0.25. Example: 10 units gives 1.75. Below 1.25 units
            // the result is zero or negative.
            linkParticle.startLifetime = Vector3.Distance(tempenter, player.transform.position) * 0.1f - 0.25f + Vector3.Distance(tempenter, player.transform.position) * (0.1f);
        }
    }
    #endregion

}
