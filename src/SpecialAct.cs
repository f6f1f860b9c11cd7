/*
 * Handles grabbing and releasing objects that carry SpecialAction. Q or joystick button 6 calls
 * Cast, which alternates between grab and release. A grab sweeps the player's collider up to
 * distance in the facing direction and holds the first enabled SpecialAction hit. Success raises
 * grabEvt, and failure or release raises releaseEvt. Trigger enter and exit keep a count of nearby
 * actions that also have an IEffect. Each frame ScanSkillBtnEnable uses that count and a similar
 * sweep to switch the special-skill button through Inputs, calling it only when the state changes.
 * Relive, subscribed to the player's revive event, clears the grab state.
 */
using System.Collections.Generic;
using UnityEngine;
using Immersion;
[DisallowMultipleComponent]
public class SpecialAct : MonoBehaviour
{
    [SerializeField, Tooltip("触发的距离")]
    private float distance = 1;
    private List<Transform> actions = new List<Transform>();
    private bool isActive = false;
    private SpecialAction current;
    private SpecialAct.SpecialActState state;

    public event VoidFunc grabEvt;
    public event VoidFunc releaseEvt;

    private PlayerController role;
    /// <summary>
    /// Raised by OnTriggerEnter2D and lowered by OnTriggerExit2D, only for colliders having both
    /// SpecialAction and IEffect, so the two stay paired.
    /// </summary>
    private int actionCount = 0;
    private bool skillBtnEnable = false;
    enum SpecialActState
    {
        Grab,
        Release
    }

    void Start()
    {
        role = GetComponentInParent<PlayerController>();
        role.reliveEvt += Relive;
    }
    public void Cast()
    {
        if (!isActive)
        {
            isActive = true;

            // 判断玩家朝向
            Vector2 dir = Vector2.zero;
            // Any facing other than the four listed leaves dir at zero.
            switch (role.m_Direction)
            {
                case PlayerController.MoveDirection.Up:
                    dir = Vector2.up;
                    break;
                case PlayerController.MoveDirection.Down:
                    dir = Vector2.down;
                    break;
                case PlayerController.MoveDirection.Left:
                    dir = Vector2.left;
                    break;
                case PlayerController.MoveDirection.Right:
                    dir = Vector2.right;
                    break;
            }

            // A failed grab turns isActive off again, so the next Cast tries another grab instead
            // of a release.
            bool isSuccess = RayGrab(dir);
            if (!isSuccess)
            {
                isActive = false;
                ChangeState(SpecialActState.Release);
            }
            else
            {
                ChangeState(SpecialActState.Grab);
            }


        }
        else
        {
            isActive = false;

            // Release is called only if the held action still exists and is enabled, but current
            // is cleared either way.
            if (current != null && current.enabled)
                current.Release();
            current = null;

            ChangeState(SpecialActState.Release);
        }
    }
    private bool RayGrab(Vector2 direction)
    {
        bool isSuccess = false;
        RaycastHit2D[] hits = new RaycastHit2D[10];
        // Cast fills at most 10 hits, and unused entries keep a null collider, which the loop
        // below treats as the end of the results.
        role.GetComponent<Collider2D>().Cast(direction, hits, distance);
        for (int i = 0; i < hits.Length; i++)
        {
            if (!hits[i].collider)
                break;

            SpecialAction action = hits[i].transform.GetComponent<SpecialAction>();
            if (action != null && action.enabled)
            {
                // current is set to the first enabled action hit even if its Grab returns false.
                isSuccess = action.Grab();
                current = action;
                break;
            }

        }
        return isSuccess;
    }

    private void ChangeState(SpecialAct.SpecialActState state)
    {
        this.state = state;
        switch (state)
        {
            case SpecialActState.Grab:
                if (grabEvt != null)
                {
                    grabEvt();
                }
                break;
            case SpecialActState.Release:
                if (releaseEvt != null)
                {
                    releaseEvt();
                }
                break;
        }
    }

    /// <summary>
    /// 人物死亡时重置
    /// </summary>
    public void Relive()
    {
        isActive = false;
        current = null;
    }

    /// <summary>
    /// 监听输入
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Joystick1Button6) || Input.GetKeyDown(KeyCode.Q))
        {
            // On mobile platforms these keys never trigger Cast.
            if (Application.isMobilePlatform == false)
                Cast();
        }

        ScanSkillBtnEnable();
    }

    /// <summary>
    /// 扫描可以特殊操作的按钮是否可用
    /// </summary>
    private void ScanSkillBtnEnable()
    {
        // With no counted action nearby, the sweep is skipped and the button is switched off if it
        // was on.
        if (actionCount <= 0)
        {
            if (skillBtnEnable)
            {
                Inputs.SpecialSkillEnable(false);
                skillBtnEnable = false;
            }

            return;
        }
        else
        {
            Vector2 dir = Vector2.zero;
            switch (role.m_Direction)
            {
                case PlayerController.MoveDirection.Up:
                    dir = Vector2.up;
                    break;
                case PlayerController.MoveDirection.Down:
                    dir = Vector2.down;
                    break;
                case PlayerController.MoveDirection.Left:
                    dir = Vector2.left;
                    break;
                case PlayerController.MoveDirection.Right:
                    dir = Vector2.right;
                    break;
            }

            RaycastHit2D[] hits = new RaycastHit2D[16];
            role.m_Collider.Cast(dir, hits, distance);
            bool found = false;
            // Trigger colliders are looked through, but the first solid collider without
            // SpecialAction ends the search, so a wall hides actions behind it; here any
            // SpecialAction counts, enabled or not.
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider)
                {
                    SpecialAction action = hits[i].transform.GetComponent<SpecialAction>();
                    if (action)
                    {
                        found = true;
                        break;
                    }
                    else if (!hits[i].collider.isTrigger)
                        break;
                }
                else
                    break;
            }

            if (found && skillBtnEnable == false)
            {
                Inputs.SpecialSkillEnable(true);
                skillBtnEnable = true;
            }
            else if (found == false && skillBtnEnable == true && isActive == false)
            {
                Inputs.SpecialSkillEnable(false);
                skillBtnEnable = false;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        SpecialAction action = collision.GetComponent<SpecialAction>();
        if (action)
        {
            IEffect effect = collision.GetComponent<IEffect>();
            // A SpecialAction without an IEffect is neither notified nor counted, here or on exit.
            if (effect == null)
                return;

            SpecialActEffectData data = new SpecialActEffectData();
            data.isEnter = true;
            effect.Affect(EffectType.SpecialActPerceive, data);
            actionCount++;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        SpecialAction action = collision.GetComponent<SpecialAction>();
        if (action)
        {
            IEffect effect = collision.GetComponent<IEffect>();
            if (effect == null)
                return;

            SpecialActEffectData data = new SpecialActEffectData();
            data.isEnter = false;
            effect.Affect(EffectType.SpecialActPerceive, data);
            actionCount--;
        }
    }
}

class SpecialActEffectData : EffectData
{
    /// <summary>
    /// True when sent on trigger enter and false when sent on exit.
    /// </summary>
    public bool isEnter;
}
