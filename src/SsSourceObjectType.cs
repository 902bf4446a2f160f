/// <summary>
/// Anim, Root and Null numbered 0 to 2; Num, at 3, counts them.
/// </summary>
public enum SsSourceObjectType
{
    Anim,
    Root,
    Null,
    Num
}
