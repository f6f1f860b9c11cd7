/*
 * Catches bullets in its trigger, stores their names in a queue and fires them back out, one per
 * Release call, from the muzzle transform matching the current direction. Direction changes by
 * name or by one clockwise step; each change looks up the muzzle in dirpos and raises redirectEvt,
 * which the RedirectorView built in Awake turns into animator parameters. Caught bullets raise
 * rollingEvt. The queue, direction and rolling flag are saved as an "init" snapshot in Start and
 * restored on Relive.
 */
using Immersion;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/机关/子弹转向器/子弹转向器")]
public class Redirector : Mechanism, IRelive
{
    #region 变量
    /// <summary>
    /// Names of caught bullets in arrival order; Release fires the oldest first.
    /// </summary>
    private Queue<string> bulletContainer = new Queue<string>();
    public Animator anim;
    public direction shootDir;
    /// <summary>
    /// Muzzle transform for shootDir, set by SetShootPos.
    /// </summary>
    private Transform shootPos;
    [SerializeField]
    private DirPos[] dirpos;
    private RedirectorView view;
    private bool isRolling = false;
    public RedirectorAudioUnit audio;
    #endregion

    #region 事件
    public VoidFunc rollingEvt;
    public VoidFunc redirectEvt;
    #endregion

    #region 派发
    protected override void Awake()
    {
        base.Awake();
        // The view subscribes to the events here, before Start's SetShootPos raises redirectEvt.
        view = new RedirectorView(this);
        audio = GetComponentInChildren<RedirectorAudioUnit>();
    }
    protected void Start()
    {
        // The muzzle is resolved before the snapshot is taken.
        SetShootPos();
        CreateMem("init");
    }

    /// <summary>
    /// 射出子弹
    /// </summary>
    public void Release()
    {
        // An empty queue fires nothing and plays no sound.
        if (bulletContainer.Count > 0)
        {
            // The stored name is the key passed to PrefabPool.Create, and the spawned Bullet
            // starts from shootPos.
            PrefabPool.Create(bulletContainer.Dequeue()).GetComponent<Bullet>().InitWhenFire(shootPos);
            if (audio)
            {
                audio.PlayShoot();
            }
        }
    }
    public void Rolling()
    {
        // Effects are raised only when something is queued; right after a catch the queue is never
        // empty.
        if (bulletContainer.Count > 0)
        {
            if (rollingEvt != null)
            {
                rollingEvt();
            }
            if (audio)
            {
                audio.PlayRolling();
            }
        }
    }

    /// <summary>
    /// 改变发射方向
    /// </summary>
    /// <param name="dir"></param>
    public void ChangeShootDir(string dir)
    {
        // Matching is case-insensitive and accepts either word order, e.g. "upLeft" becomes
        // "UPLEFT" and maps to LeftUp. Unknown strings keep the current direction but still
        // refresh the muzzle and raise redirectEvt.
        switch (dir.ToUpperInvariant())
        {
            case "LEFTUP":
                shootDir = direction.LeftUp;
                break;
            case "UPLEFT":
                shootDir = direction.LeftUp;
                break;
            case "UP":
                shootDir = direction.Up;
                break;
            case "RIGHTUP":
                shootDir = direction.RightUp;
                break;
            case "UPRIGHT":
                shootDir = direction.RightUp;
                break;
            case "LEFTDOWN":
                shootDir = direction.LeftDown;
                break;
            case "DOWNLEFT":
                shootDir = direction.LeftDown;
                break;
            case "DOWN":
                shootDir = direction.Down;
                break;
            case "DOWNRIGHT":
                shootDir = direction.RightDown;
                break;
            case "RIGHTDOWN":
                shootDir = direction.RightDown;
                break;
            default:
                break;
        }
        SetShootPos();
    }

    /// <summary>
    /// 顺时针变换发射方向
    /// </summary>
    public void ChangeShootDirClockwise()
    {
        // Six-step ring: LeftUp, Up, RightUp, RightDown, Down, LeftDown, then back to LeftUp.
        switch (shootDir)
        {
            case direction.LeftUp:
                shootDir = direction.Up;
                break;
            case direction.Up:
                shootDir = direction.RightUp;
                break;
            case direction.RightUp:
                shootDir = direction.RightDown;
                break;
            case direction.LeftDown:
                shootDir = direction.LeftUp;
                break;
            case direction.Down:
                shootDir = direction.LeftDown;
                break;
            case direction.RightDown:
                shootDir = direction.Down;
                break;
            default:
                break;
        }
        SetShootPos();
    }
    #endregion


    private void SetShootPos()
    {
        // Scans every entry; the last one whose dir matches wins. With no match, shootPos keeps
        // its previous value.
        for (int i = 0; i < dirpos.Length; i++)
        {
            if (shootDir == dirpos[i].dir)
            {
                shootPos = dirpos[i].pos;
            }
        }
        if (redirectEvt != null)
        {
            redirectEvt();
        }
        // Logs only in the editor.
        if (shootPos == null && Application.isEditor)
        {
            Debug.LogError("未设置该方向");
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Only objects with a Bullet component are caught; the bullet is removed via Death and
        // only its name is kept.
        Bullet bullet = collision.GetComponent<Bullet>();
        if (bullet)
        {
            bulletContainer.Enqueue(bullet.name);
            bullet.Death();
            Rolling();
        }
    }

    public void Relive()
    {
        RestoreMem("init");
    }

    public override void CreateMem(string name)
    {
        base.CreateMem(name);
        // Count first, then one key per bullet in queue order, so RestoreMem can rebuild the same
        // firing order.
        GameManager.Instance.archive.Save(id + "_bulletCount", bulletContainer.Count);
        string[] bullets = bulletContainer.ToArray();
        for (int i = 0; i < bullets.Length; i++)
        {
            GameManager.Instance.archive.Save(id + "_bullet_" + i, bullets[i]);
        }
        GameManager.Instance.archive.Save(id + "_isRolling", isRolling);
        // Stored as the enum's integer value, so reordering direction members changes what an
        // existing snapshot restores to.
        GameManager.Instance.archive.Save(id + "_shootDir", (int)shootDir);
    }
    public override void RestoreMem(string name)
    {
        base.RestoreMem(name);
        // Cleared before reloading, so bullets caught since the snapshot are dropped.
        bulletContainer.Clear();
        int count = 0;
        GameManager.Instance.archive.Load(id + "_bulletCount", ref count);
        string bulletName = string.Empty;
        for (int i = 0; i < count; i++)
        {
            GameManager.Instance.archive.Load(id + "_bullet_" + i, ref bulletName);
            bulletContainer.Enqueue(bulletName);
        }
        int shootDirValue = 0;
        GameManager.Instance.archive.Load(id + "_shootDir", ref shootDirValue);
        shootDir = (direction)shootDirValue;
        GameManager.Instance.archive.Load(id + "_isRolling", ref isRolling);
        // Refreshes the muzzle and animation for the restored direction.
        SetShootPos();
    }

    /// <summary>
    /// Inspector pairing of a direction with its muzzle transform.
    /// </summary>
    [System.Serializable]
    private struct DirPos
    {
        public direction dir;
        public Transform pos;
    }
    /// <summary>
    /// Integer values also drive the animator DIRECTION parameter, so member order matters.
    /// </summary>
    public enum direction
    {
        LeftUp,
        Up,
        RightUp,
        LeftDown,
        Down,
        RightDown,
    }
}
