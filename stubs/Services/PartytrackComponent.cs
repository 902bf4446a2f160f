// Stand-in for the ad-tracking service wrapper (its SDK is not available here); logs its calls.
using UnityEngine;

public class PartytrackComponent : SingletonMonoBehaviour<PartytrackComponent>
{
	public void Send(int eventId)
	{
		Debug.Log("Partytrack: Send " + eventId);
	}
}
