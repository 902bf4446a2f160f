/// <summary>
/// Targets numbered 0 to 2 with None first; Num, at 3, counts them.
/// </summary>
public enum SsColorBlendTarget
{
    None,
    Overall,
    Vertex,
    Num
}
