/*
 * DisableAfterReverse is -1, so DoNotDisable gets 0, the enum's default, and DisableAfterForward
 * 1.
 */
namespace AnimationOrTween
{
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable,
        DisableAfterForward
    }
}
