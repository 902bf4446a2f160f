/*
 * Fills each album thumbnail from its tile data, with the tile's enabled flag driving the
 * silhouette, and keeps the list shifted left with a matching panel clip offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlbumListProvider : ListProvider<TileListData,ThumbItem>
{
	void Start() {
		if (itemRenderer == null) {
			itemRenderer = Loader.Load<GameObject>("Prefabs/List/ThumbItem");
		}
		dy = 76f;
	}

	protected override ThumbItem setItemProperty(ThumbItem item, TileListData data)
	{
		item.SetUnitItem(data.data,true);
		item.silhouette = data.enabled;
		return base.setItemProperty(item, data);
	}

	protected override void Resize(float h)
	{
		base.Resize(h);
		// Runs after base.Resize on every resize, so the -120 shift and the 110 clip x are
		// reapplied each time, while the clip y is kept.
		transform.SetLocalX(-120);
		panel.clipOffset = new Vector2 (110, panel.clipOffset.y);
	}
}
