/*
 * Two plain records for store data. SGProductData fills its product fields either from a keyed
 * dictionary or from a Google purchase plus its SKU info, and ReceiptData holds a receipt with its
 * signature and SKU.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public struct SGProductData
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;
	public string currencyCode;
	public string formattedPrice;
	public string signature;
	public string purchaseToken;

	/// <summary>
	/// Only id, title, price and both currency fields are written; description, formattedPrice,
	/// signature and purchaseToken keep their previous values.
	/// </summary>
	public void SetProduct(string id, IDictionary product)
	{
		productIdentifier = id;
		title = product["title"].ToString();
		price = product["price"].ToString();
		currencySymbol = product["currencySymbol"].ToString();
		currencyCode = product["currencyCode"].ToString();
	}

	public void SetProductForRestore(GooglePurchase product, GoogleSkuInfo info)
	{
		productIdentifier = product.productId;
		title = info.title;
		description = info.description;
		price = info.price;
		currencySymbol = "¥";
		currencyCode = info.priceCurrencyCode;
		signature = product.signature;
		purchaseToken = product.purchaseToken;
	}
}

public struct ReceiptData
{
	public string receipt;
	public string signature;
	public string sku;

	public void Set(string receipt, string signature)
	{
		this.receipt = receipt;
		this.signature = signature;
	}
}
