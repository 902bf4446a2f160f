/*
 * MonoBehaviour whose Start and Update are both empty.
 */
using UnityEngine;

public class PaymentAndroid : MonoBehaviour
{	
	void Start()
	{
	}
	
	void Update()
	{
	
	}
	
}
