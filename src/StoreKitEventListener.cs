using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;


/// <summary>
/// Holds callback fields only; nothing in this class assigns or fires them.
/// </summary>
public class StoreKitEventListener : MonoBehaviour
{
	// Fired when product info is received from iTunes Store
	public Action<List<SGProductData>> ProductListReceived;
	
	// Fired when a purchase is successful
	public Action<string> PurchaseSuccessful;
	
	// Fired when the iTunes Store fails to reply with product data
	public Action<string> ProductListRequestFailed;
	
	// Fired when a purchase fails
	public Action<string> PurchaseFailed;
	
	// Fired when a purchase is cancelled by the user
	public Action<string> PurchaseCancelled;
}
