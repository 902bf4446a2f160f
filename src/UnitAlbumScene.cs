using UnityEngine;
using System.Collections;

/// <summary>
/// Album: every unit of the master data, the ones never owned as silhouettes.
/// </summary>
public class UnitAlbumScene : ListSceneObject<AlbumListProvider, TileListData, ThumbItem>
{
	void Start()
	{
		is_back_btn = true;
		back_scene = "UnitScene";
		foreach (string key in DataManager.Instance.unit_master.Keys)
		{
			TileListData data = new TileListData();
			data.data = (IDictionary)DataManager.Instance.unit_master[key];
			data.enabled = Unit.IsHaved(data.data["master_id"].ToString());
			provider.data_list.Add(data);
		}
		provider.apply();
		OnStart();
	}
}
