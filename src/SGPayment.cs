/*
 * Base for store payment classes: it keeps the product identifiers passed to Init and holds
 * callbacks that subclasses raise; RestoreRefresh and Consume do nothing here.
 */
using UnityEngine;
using System;

// Payment Base Class
public class SGPayment
{
	protected string[] productIdentifiers;
	
	// payment callback
	public Action<ReceiptData> PurchaseSuccess;
	public Action<string> PurchaseFail;
	public Action<string> PurchaseCancel;
	public Action ConsumeSuccess;
	
	// initialize
	public virtual void Init(string[] productIdentifiers, string rsa)
	{
		this.productIdentifiers = productIdentifiers;
	}
	
	public virtual void RestoreRefresh()
	{
	}
	
	public virtual void Consume(string identifier)
	{
	}
	
	// failed
	protected void PurchaseFailed( string error )
	{
		// Each callback is raised only when one is assigned.
		if(PurchaseFail != null) 
			PurchaseFail(error);
	}
	
	// cancelled
	protected void PurchaseCancelled( string error )
	{
		if(PurchaseCancel != null)
			PurchaseCancel(error);
	}
}
