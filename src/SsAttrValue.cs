/// <summary>
/// Attribute value contract: a set-or-not flag, a settable RefKeyIndex and an untyped setter.
/// </summary>
public interface SsAttrValue
{
    bool HasValue { get; }
    int RefKeyIndex { get; set; }
    void SetValue(object v);
}
