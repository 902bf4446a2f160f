/*
 * Forwards Borrow and Return to optional callbacks; when a callback is unset, the call does
 * nothing.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
	public EventDelegate.Callback OnBorrow;
	public EventDelegate.Callback OnReturn;

	public void Borrow()
	{
		if(OnBorrow != null)
		{
			OnBorrow();
		}
	}
	public void Return()
	{
		if(OnReturn != null)
		{
			OnReturn();
		}
	}
}
