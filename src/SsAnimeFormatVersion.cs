/// <summary>
/// Most format versions read as their name in hexadecimal, e.g. V320 = 204800 = 0x32000.
/// </summary>
public enum SsAnimeFormatVersion
{
    V100 = 65648,
    V199 = 104704,
    V200 = 131072,
    V300 = 196608,
    V315 = 201984,
    V320 = 204800,
    V332 = 209408,
    V400 = 262144
}
