/// <summary>
/// Value type wrapping one int, index; a default instance has index 0.
/// </summary>
public struct MenuListData
{
    public int index;
}
