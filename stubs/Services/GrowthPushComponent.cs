// Stand-in for the push-notification service wrapper (its SDK is not available here); logs its calls.
using UnityEngine;

public class GrowthPushComponent : SingletonMonoBehaviour<GrowthPushComponent>
{
	public void SetUID(string uid)
	{
		Debug.Log("GrowthPush: SetUID " + uid);
	}
}
