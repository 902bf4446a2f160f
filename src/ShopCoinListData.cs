/*
 * Holds one coin-shop offer, which SetData copies out of a dictionary row: its name, item
 * identity, type and count, its price as text and as a number, the soldout flag and the rest text.
 */
using UnityEngine;
using System.Collections;

public class ShopCoinListData : LabelListData
{
	public string name;
	public string item_id;
	public string master_id;
	public int item_type;
	public int item_cnt;
	public string price_str;
	public int price;
	public bool soldout;
	public string rest;

	/// <summary>
	/// A missing key or a value of another type makes ToString or the unbox cast throw.
	/// </summary>
	public void SetData(IDictionary data)
	{
		this.name = data["name"].ToString();
		this.item_id = data["item_id"].ToString();
		this.master_id = data["master_id"].ToString();
		this.item_type = (int)data["item_type"];
		this.item_cnt = (int)data["item_cnt"];
		this.price_str = data["price_str"].ToString();
		this.price = (int)data["price"];
		this.soldout = (bool)data["soldout"];
		this.rest = data["rest"].ToString();
	}
}
