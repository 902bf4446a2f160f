/// <summary>
/// Parent is 0 and Self 1; Num, at 2, counts them.
/// </summary>
public enum SsInheritanceType
{
    Parent,
    Self,
    Num
}
