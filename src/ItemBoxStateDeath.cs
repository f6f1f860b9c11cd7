/*
 * The box's terminal state. On entry it stops the box's coroutines, sets isDeath and disables the
 * collider, then plays one of two endings. Exit undoes the collider, visibility and sorting
 * changes so Relive can bring the box back.
 */
using UnityEngine;

public class ItemBoxStateDeath : FiniteState
{
    private ItemBox self;

    public override void Init()
    {
        self = subject as ItemBox;
        self.StopAllCoroutines();
        self.anim.SetBool("isDeath", true);
        self.m_Collider.enabled = false;
        // This is the fall ending, chosen over a chasm with no ground. Moving the sprite to the
        // "Ground" layer at order -1 draws it beneath the floor as it drops.
        if (self.m_StateEffect.Fall > 0 && self.m_StateEffect.Land == 0)
        {
            self.anim.SetTrigger("toFall");
            SpriteRenderer renderer = self.anim.GetComponent<SpriteRenderer>();
            renderer.sortingLayerName = "Ground";
            renderer.sortingOrder = -1;
            self.audio.PlayFall();
        }
        else if (self.m_StateEffect.Fall == 0 && self.Hp <= 0)  //破碎动画
        {
            self.m_Rigidbody.velocity = Vector2.zero;
            if (self.audio)
            {
                self.audio.PlayBroken();
            }
            GameObject effect = ResLoad.Load("SmokeBroken");
            var effectPS = effect.GetComponent<ParticleSystem>();
            effectPS.transform.position = self.transform.position;
            effectPS.Play();
            //依次执行破碎动画和烟动画
            Immersion.Components.WaitNextFrame(self, () =>
             {
                 self.anim.gameObject.SetActive(false);
             });
            if (self.breakAnim)
            {
                self.breakAnim.gameObject.SetActive(true);
                // When the break animation completes, the break object is hidden again through a
                // delayed WaitToDo call with 2.
                self.breakAnim.state.SetAnimation(0, "animation3", false).Complete += (a, b, c) =>
                {
                    Immersion.Components.WaitToDo(self, () =>
                     {
                         self.breakAnim.gameObject.SetActive(false);
                     }, 2);
                };
            }

        }
    }

    public override void Exit()
    {
        // Restores the sorting layer and order that the fall ending changed, and shows the main
        // sprite that the break ending hid.
        self.m_Collider.enabled = true;
        self.anim.gameObject.SetActive(true);
        SpriteRenderer renderer = self.anim.GetComponent<SpriteRenderer>();
        renderer.sortingLayerName = "Wall.Role.Trigger.Item";
        renderer.sortingOrder = 0;
        if (self.breakAnim)
        {
            self.breakAnim.gameObject.SetActive(false);
        }

    }
}
