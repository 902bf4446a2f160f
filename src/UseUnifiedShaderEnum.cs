/// <summary>
/// Three choices with Default at 0, so an unset field reads Default.
/// </summary>
public enum UseUnifiedShaderEnum
{
    Default,
    Yes,
    No
}
