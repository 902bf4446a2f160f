/// <summary>
/// Non is 0 and Mul 1; Mul shifted left by 8 equals SsShaderType.MulMatColor (0x100).
/// </summary>
public enum SsMaterialColorBlendOperation
{
    Non,
    Mul,
    Num
}
