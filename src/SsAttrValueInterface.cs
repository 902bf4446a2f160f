/// <summary>
/// Lets an implementer return a copy of itself typed as this interface.
/// </summary>
public interface SsAttrValueInterface
{
    SsAttrValueInterface Clone();
}
