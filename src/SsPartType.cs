/// <summary>
/// Five part kinds numbered 0 to 4; Num, at 5, counts them.
/// </summary>
public enum SsPartType
{
    Normal,
    Root,
    Null,
    Bound,
    Sound,
    Num
}
