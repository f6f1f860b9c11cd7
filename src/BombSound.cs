/*
 * Plays the bomb's soundCountdown clip, looped, on the inherited src from Countdown until
 * StopCountdown; the clip is read from the Bomb on each call.
 */
using UnityEngine;

/// <summary>
/// <see cref="Bomb"/>
/// </summary>
public class BombSound : BaseSound
{
    private Bomb bomb;
    public BombSound(Bomb bomb) : base(bomb)
    {
        this.bomb = bomb;
    }

    /// <summary>
    /// 倒计时的滴答声，循环到 StopCountdown
    /// </summary>
    public void Countdown()
    {
        src.clip = bomb.soundCountdown;
        src.loop = true;
        src.Play();
    }

    public void StopCountdown()
    {
        src.Stop();
    }
}
