/// <summary>
/// Six cast types numbered 0 to 5; Num, at 6, counts them.
/// </summary>
public enum SsKeyCastType
{
    Int,
    Float,
    Bool,
    Hex,
    Degree,
    Other,
    Num
}
