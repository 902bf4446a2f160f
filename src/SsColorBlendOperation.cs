/// <summary>
/// Same 0 to 4 numbering as SsAlphaBlendOperation; Num, at 5, equals the count.
/// </summary>
public enum SsColorBlendOperation
{
    Non,
    Mix,
    Mul,
    Add,
    Sub,
    Num
}
