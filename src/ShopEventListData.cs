/*
 * Reads cnt, master_id and need_cnt straight from the wrapped dictionary on each access, so data
 * must be set first.
 */
using UnityEngine;
using System.Collections;

public class ShopEventListData : ListData
{
	public IDictionary data;

	public int cnt { get { return (int)data["cnt"]; } }
	public string master_id { get { return data["master_id"].ToString(); } }
	public int need_cnt { get { return (int)data["need_cnt"]; } }
}
