/*
 * Base row data: a position index, the view bound to it and a free tag.
 */
using UnityEngine;

public class ListData
{
	public int index;
	public object view;
	public object tag;

	public ListData()
	{
	}

	public T GetView<T>()
	{
		return (T)view;
	}

}
