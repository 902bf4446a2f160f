/// <summary>
/// Blend operations numbered 0 to 4; Num, at 5, equals their count.
/// </summary>
public enum SsAlphaBlendOperation
{
    Non,
    Mix,
    Mul,
    Add,
    Sub,
    Num
}
