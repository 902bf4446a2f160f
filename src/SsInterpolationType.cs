/// <summary>
/// Four interpolation kinds numbered 0 to 3; Num, at 4, counts them.
/// </summary>
public enum SsInterpolationType
{
    None,
    Linear,
    Hermite,
    Bezier,
    Num
}
