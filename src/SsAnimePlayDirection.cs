/// <summary>
/// Four play directions numbered 0 to 3; Forward, at 0, is the default.
/// </summary>
public enum SsAnimePlayDirection
{
    Forward,
    Reverse,
    RoundTrip,
    ReverseRoundTrip
}
