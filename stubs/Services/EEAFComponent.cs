// Stand-in for the analytics (conversion) service wrapper (its SDK is not available here); logs its calls.
using UnityEngine;

public class EEAFComponent : SingletonMonoBehaviour<EEAFComponent>
{
	public void CPA(string cpa)
	{
		Debug.Log("EEAF: CPA " + cpa);
	}
}
