/*
 * Holds one exchange-shop offer, which SetData copies from a dictionary row: name, master id,
 * amount, price text and number, icon sprite name and rest text. A missing key, or a non-int
 * amount or price, throws.
 */
using UnityEngine;
using System.Collections;

public class ShopExchangeListData : LabelListData
{
	public string name;
	public string master_id;
	public int amount;
	public string price_str;
	public int price;
	public string rest;
	public string icon;

	public void SetData(IDictionary data)
	{
		this.name = data["name"].ToString();
		this.master_id = data["master_id"].ToString();
		this.amount = (int)data["amount"];
		this.price_str = data["price_str"].ToString();
		this.price = (int)data["price"];
		this.icon = data["icon"].ToString();
		this.rest = data["rest"].ToString();
	}
}
