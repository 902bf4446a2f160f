/// <summary>
/// Holds one value of T and returns that same value from Clone.
/// </summary>
public struct SGClone<T>
{
	private T target;

	public SGClone(T target)
	{
		this.target = target;
	}

	public T Clone()
	{
		return target;
	}
}
