using UnityEngine;

public class MonsterFlowerInterface
{
    /// <summary>
    /// Every bullet prefab the cannons fire must have a component that implements this.
    /// </summary>
    public interface Init
    {
        /// <summary>
        /// 初始化子弹
        /// </summary>
        /// <param name="moveCure">运动AnimationCurve</param>
        /// <param name="direction">子弹的方向</param>
        void InitBullet(AnimationCurve moveCure, Vector3 direction);

    }
}
