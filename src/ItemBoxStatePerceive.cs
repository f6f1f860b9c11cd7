/// <summary>
/// A state that, on entry, clears both animator triggers and fires toPerceive.
/// </summary>
public class ItemBoxStatePerceive : FiniteState
{
    private ItemBox self;

    public override void Init()
    {
        self = subject as ItemBox;
        self.anim.ResetTrigger("toPerceive");
        self.anim.ResetTrigger("toIdle");
        self.anim.SetTrigger("toPerceive");
    }
}
