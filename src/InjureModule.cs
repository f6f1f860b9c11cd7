/*
 * Takes damage for a Base and fires events tied to health-percentage bands. Each HpEvtStruct
 * covers a [min, max) band of current over full hp. Its event fires once when a hit moves health
 * into the band from outside it. self falls back to the parent's Base, then to this object's own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
public class InjureModule : MonoBehaviour {
    [System.Serializable]
    private struct HpEvtStruct
    {
        /// <summary>
        /// 事件是否可触发
        /// </summary>
        private bool isEvtValid;
        /// <summary>
        /// 血量百分比范围
        /// </summary>
        [SerializeField, Range(0, 100)]
        private int minPercent, maxPercent;
        [SerializeField]
        private UnityEvent evt;

        /// <summary>
        /// 尝试触发事件
        /// </summary>
        /// <param name="hp"></param>
        /// <param name="fullHp"></param>
        public void CastEvent(int hp, int fullHp)
        {
            // Example: hp 45 of 100 gives 0.45. Scaled to 45, it falls inside a band of 40 to 50.
            float percent = (float)hp / (float)fullHp;

            // isEvtValid starts false and is set only by ScanEvtValid, so CastEvent fires only
            // after a scan has seen health outside the band.
            if (percent * 100 >= minPercent && percent * 100 < maxPercent && isEvtValid)
            {//进入百分比区域
                isEvtValid = false;
                if (evt != null)
                    evt.Invoke();
            }
        }

        /// <summary>
        /// 扫描事件有效性
        /// </summary>
        /// <param name="hp"></param>
        /// <param name="fullHp"></param>
        public void ScanEvtValid(int hp, int fullHp)
        {
            float percent = (float)hp / (float)fullHp;
            // Example with a band of 40 to 50: a hit from 60 to 45 fires the event and disarms it.
            // A later hit from 45 to 42 does not fire, because the pre-hit scan saw 45 inside the
            // band.
            if (percent < minPercent / 100f || percent >= maxPercent / 100f)
            {
                isEvtValid = true;
            }
        }
    }

    [SerializeField]
    private HpEvtStruct[] hpEvts; //受击触发事件集合
    [SerializeField]
    private Base self;

    void Start()
    {
        if (self == null)
        {
            // Preferring the parent's Base lets this collider sit on a child object.
            var parentBase = transform.parent != null ? transform.parent.GetComponent<Base>() : null;
            if (parentBase != null)
            {
                self = parentBase;
            }
            else
            {
                self = GetComponent<Base>();
            }
        }
    }

    public void Hit(int damage)
    {
        if (self == null)
            return;

        for (int i = 0; i < hpEvts.Length; i++)
        {
            // Scanning before the damage and casting after it lets one hit crossing into a band
            // trigger that band. hp is floored and full hp ceiled before the percentage is taken.
            hpEvts[i].ScanEvtValid(Mathf.FloorToInt(self.Hp), Mathf.CeilToInt(self.FullHp));
        }
        self.Hp -= damage;
        for (int i = 0; i < hpEvts.Length; i++)
        {
            hpEvts[i].CastEvent(Mathf.FloorToInt(self.Hp), Mathf.CeilToInt(self.FullHp));
        }
    }
}
