/// <summary>
/// Single-bit flags that combine, e.g. Note|Volume = 3, with UserData adding 4.
/// </summary>
[System.Flags]
public enum SsSoundKeyFlags
{
    Note = 1,
    Volume = 2,
    UserData = 4
}
