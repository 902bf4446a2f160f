/*
 * Finds and caches a scene component of type T on first use, logging an error and returning null
 * when none exists.
 */
using UnityEngine;

public class SingletonMonoBehaviour <T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;
	
	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				
				if(instance == null)
				{
					Debug.LogError(typeof(T) + "is nothing");
				}
			}
			
			return instance;
		}
	}
}
