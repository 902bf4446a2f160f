/// <summary>
/// Shares values with SsAnimeFormatVersion's like-named members, e.g. V315 = 201984 = 0x31500.
/// </summary>
public enum SsSceneFormatVersion
{
    V300 = 196608,
    V315 = 201984,
    V320 = 204800,
    V332 = 209408
}
