/*
 * Three conditions numbered 0 to 2; DoNothing, at 0, is the default value.
 */
namespace AnimationOrTween
{
    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay,
        IgnoreDisabledState
    }
}
