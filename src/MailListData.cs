/*
 * Holds the fields of one mail row: title, description, interval text, received flag, and the
 * attached item's id, type and count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailListData : ListData
{
	public int id;
	public string title;
	public string description;
	public string interval;
	public bool receive_flag;
	public string item_id;
	public int item_type;
	public int item_count;

	public MailListData() : base()
	{
	}

	public void SetData(IDictionary data)
	{

	}

}
