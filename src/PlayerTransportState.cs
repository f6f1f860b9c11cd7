/*
 * Player state that handles portal and level-exit effects delivered through the controller's
 * affectEvt while it is active. A portal entry plays a start particle, then the enter-portal
 * animation, then a one-point camera cruise to the exit. The cruise point's event calls
 * TransportOut, which moves the player to the exit, plays the arrival effects and changes to Idle
 * or Death. A level exit plays the same start sequence and then invokes the data's NextLevel
 * event. The transport counter stays above zero from entry until arrival, which blocks a second
 * portal in between.
 */
using UnityEngine;
using static Immersion.Components;

public class PlayerTransportState : FiniteState
{
    private PlayerController self;

    public override void Init()
    {
        self = subject as PlayerController;

        // The handler is attached only while this state is active; Exit detaches it.
        self.affectEvt += Affect;

        self.anim.SetBool("isTransport", true);
        // Clears any pending portal triggers, so only the ones set during this transport drive the
        // animator.
        self.anim.ResetTrigger("toEnterPortal");
        self.anim.ResetTrigger("toExitPortal");
    }


    private void TransportIn(TransportEffectData data)
    {
        if (data == null) return;
        // Raised first. AffectPortal ignores portals while the counter is nonzero, and
        // TransportOut lowers it after arrival.
        self.m_StateEffect.transport++;
        self.inputUnit.InputEnable(false);
        // The offset by the rigidbody's centerOfMass puts that point, not the transform pivot, on
        // originPos.
        self.transform.position = data.originPos - self.m_Rigidbody.centerOfMass;


        self.velocity = Vector2.zero;
        self.anim.SetBool("isIdle", true);
        self.shadowAnim.SetTrigger("toIdle");
        data.StartEntranceEffect.Invoke();

        GameObject particle = ResLoad.Load("startTransportParticle");
        Vector3 particlePos = self.m_Collider.bounds.center;
        particlePos.z -= 0.1f;
        particle.transform.position = particlePos;
        float stayTime = particle.GetComponent<ParticleSystem>().main.duration;
        // Example: with a 2 s particle duration, the particle is destroyed at 3 s and the portal
        // animation below starts at 1 s.
        Object.Destroy(particle, stayTime + 1);

        WaitToDo(self, () =>
        {
            self.anim.SetBool("isIdle", false);
            self.anim.SetInteger("faceDir", 4);
            self.anim.SetTrigger("toEnterPortal");
            self.shadowAnim.gameObject.SetActive(false);

            CameraControl.PointEvent camCruPoint = new CameraControl.PointEvent()
            {
                targetPos = data.exit,
                moveDuration = data.cameraCruiseDuration,
                stayTime = 0,
                evt = new UnityEngine.Events.UnityEvent()
            };
            camCruPoint.evt.AddListener(() => { TransportOut(data); });


            // Waits one frame so the animator state info reflects the toEnterPortal trigger before
            // the clip length is read. The cruise then starts once that length has elapsed.
            WaitNextFrame(self, () =>
            {
                WaitToDo(self, () =>
                {
                    GameManager.Instance.MainCamera.ChangeToCruiseState(new CameraControl.PointEvent[] { camCruPoint }, CameraControl.CruiseMode.NoReturn, null);

                }, self.anim.GetCurrentAnimatorStateInfo(0).length);

            });

        }, stayTime * 0.5f);
    }

    private void TransportOut(TransportEffectData data)
    {
        // Applies the same centre-of-mass offset as on entry, this time at the exit's position.
        self.transform.position = (Vector2)data.exit.position - self.m_Rigidbody.centerOfMass;
        // Input stays disabled here; only this state's Exit turns it back on.
        self.inputUnit.InputEnable(false);

        GameObject particle = ResLoad.Load("endTransportParticle");
        Vector3 particlePos = self.m_Collider.bounds.center;
        // The end particle sits 3 units above the collider centre.
        particlePos.y += 3;
        particlePos.z -= 0.1f;
        particle.transform.position = particlePos;
        float stayTime = particle.GetComponent<ParticleSystem>().main.duration;
        Object.Destroy(particle, stayTime + 1);

        self.InvokeTransportEvt();
        WaitToDo(self, () =>
        {
            // Runs after half the end particle's duration. It lowers the counter, which lets the
            // next portal be taken.
            self.m_StateEffect.transport--;
            self.anim.SetTrigger("toExitPortal");
            self.shadowAnim.gameObject.SetActive(true);

            // Arriving on a fall spot kills the player; a player who died on the way stays dead.
            if (self.ScanFallDeath() && self.currentActiveState != Base.ActiveState.Death)
            {
                self.ChangeState(PlayerController.State.Death);
            }
            else if (self.currentActiveState != Base.ActiveState.Death)
            {
                self.ChangeState(PlayerController.State.Idle);
            }
        }, stayTime * 0.5f);
    }

    private void ExitLevel(LevelExitEffectData data)
    {
        if (data == null) return;

        self.inputUnit.InputEnable(false);
        self.transform.position = data.originPos - self.m_Rigidbody.centerOfMass;


        self.velocity = Vector2.zero;
        self.anim.SetBool("isIdle", true);
        self.shadowAnim.SetTrigger("toIdle");

        GameObject particle = ResLoad.Load("startTransportParticle");
        Vector3 particlePos = self.m_Collider.bounds.center;
        particlePos.z -= 0.1f;
        particle.transform.position = particlePos;
        // Example: with a duration of 2, the enter animation starts at 1.6 s and NextLevel fires
        // one second later, at 2.6 s.
        float stayTime = particle.GetComponent<ParticleSystem>().duration;

        WaitToDo(self, () =>
        {
            self.anim.SetBool("isIdle", false);
            self.anim.SetInteger("faceDir", 4);
            self.anim.SetTrigger("toEnterPortal");
            self.shadowAnim.gameObject.SetActive(false);
            WaitToDo(self, () =>
            {
                data.NextLevel.Invoke();
            }, 1);

        }, stayTime * 0.8f);
    }


    //效果
    private void Affect(Immersion.EffectType type, Immersion.EffectData data)
    {
        // Effect types other than Transport and LevelExit are ignored in this state.
        switch (type)
        {
            case Immersion.EffectType.Transport:
                AffectPortal(data as TransportEffectData);
                break;
            case Immersion.EffectType.LevelExit:
                AffectLevelExit(data as LevelExitEffectData);
                break;
            default:
                break;
        }
    }


    private void AffectLevelExit(LevelExitEffectData data)
    {
        ExitLevel(data);
    }


    private void AffectPortal(TransportEffectData data)
    {
        // While a transport is in progress, touching another portal does nothing.
        if (self.m_StateEffect.transport == 0)
        {
            TransportIn(data);
        }
    }

    public override void Exit()
    {
        // Turns input back on after TransportIn, TransportOut or ExitLevel disabled it.
        self.inputUnit.InputEnable(true);
        self.affectEvt -= Affect;
        self.anim.SetBool("isTransport", false);
    }

}
