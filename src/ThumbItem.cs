/*
 * Draws one square thumbnail for a reward or a unit. SetItem dispatches on the item type to a
 * setter: most setters hide thumb and put an atlas sprite on bg, while the unit setters fill both
 * through SGUtil and add a UnitStars child. The star child is created once and reused, and
 * SetDepth restacks the widgets around a base depth. silhouette and item_enabled share one flag
 * that tints thumb and bg. When is_show_count is on, SetItem also writes the count label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThumbItem : ListItem<TileListData>
{
	public GameObject unitstars;
	[SerializeField]
	private UILabel clabel;
	[SerializeField]
	private UISprite thumb;
	[SerializeField]
	private UISprite bg;
	[SerializeField]
	protected GameObject Currency;
	[SerializeField]
	protected GameObject ItemEvolve;
	private UnitStars star;

	public bool is_show_count = false;
	protected bool _item_enabled = true;

	public bool silhouette
	{
		set
		{
			// Shares _item_enabled with item_enabled, so setting one changes what the other
			// returns. False blacks out thumb and greys bg, true restores white, and setting the
			// current value does nothing.
			if (_item_enabled != value)
			{
				thumb.color = (value ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 1f));
				bg.color = (value ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f));
				_item_enabled = value;
			}
		}
		get { return _item_enabled; }
	}
	public bool item_enabled
	{
		set
		{
			if (_item_enabled != value)
			{
				// Unlike silhouette, false greys thumb instead of blacking it out.
				thumb.color = (value ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f));
				bg.color = (value ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f));
				_item_enabled = value;
			}
		}
		get { return _item_enabled; }
	}

	/// <summary>
	/// サムネイルのレイヤーを変更する
	/// </summary>
	/// <param name="layer"></param>
	public void SetLayer(int layer, GameObject go = null)
	{
		if (go == null)
		{
			go = this.gameObject;
		}
		go.layer = layer;
		// Children that have children of their own are recursed into, and leaf children are set
		// directly, so the whole subtree ends up on the layer.
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Transform child = go.transform.GetChild(i);
			if (child.childCount > 0)
			{
				SetLayer(layer, child.gameObject);
			}
			else
			{
				child.gameObject.layer = layer;
			}
		}
	}

	public void SetEquipItem(IDictionary master)
	{
		this.thumb.gameObject.SetActive(false);
		this.bg.atlas = SingletonMonoBehaviour<PrefabManager>.Instance.Load("Equip").GetComponent<UIAtlas>();
		// The sprite name uses the first two characters of master_id, so a master_id shorter than
		// two characters makes Substring throw.
		this.bg.spriteName = "equip_" + master["master_id"].ToString().Substring(0, 2) + ".png";

		if (this.star == null)
		{
			this.star = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.unitstars, this.gameObject, "UnitStars").GetComponent<UnitStars>();
		}
		Debug.Log("equip_" + master["master_id"].ToString());

		// The star depth here is fixed at 5, while SetUnitItem takes the next free depth.
		this.star.SetDepth(5);
		this.star.SetRhea((int)master["rhea"]);
		this.star.transform.SetLocalXY(-20f, -20f);
	}

	public void SetUnitItem(IDictionary master, bool is_rhea = true)
	{
		SGUtil.SetThumbBg(this.bg, master);
		SGUtil.SetThumbImg(this.thumb, master);
		if (is_rhea)
		{
			if (this.star == null)
			{
				this.star = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.unitstars, this.gameObject, "UnitStars").GetComponent<UnitStars>();
			}
			this.star.SetDepth(NGUITools.CalculateNextDepth(this.gameObject));
			this.star.SetRhea((int)master["rhea"]);
			this.star.transform.SetLocalXY(-20f, -20f);
		}
		// A fresh TileListData wrapping the master replaces this.data, so later reads of data see
		// this unit.
		this.data = new TileListData();
		this.data.data = master;
	}

	/// <summary>
	/// The count is ignored, and every coin amount shows coin_s.
	/// </summary>
	public void SetCoinItem(int item_count)
	{
		this.thumb.gameObject.SetActive(false);
		this.bg.atlas = Currency.GetComponent<UIAtlas>();
		this.bg.spriteName = "coin_s";
	}

	public void SetSprite(string name)
	{
		this.thumb.gameObject.SetActive(false);
		this.bg.atlas = Currency.GetComponent<UIAtlas>();
		this.bg.spriteName = name;
	}

	public void SetPremiumItem(int item_count)
	{
		this.thumb.gameObject.SetActive(false);
		this.bg.atlas = Currency.GetComponent<UIAtlas>();
		string name = string.Empty;
		// Buckets the count into a sprite name: 49 gives p_10, 50 gives p_60, 299 gives p_120, 800
		// or more gives p_800, and a negative count gives p_10.
		if (item_count < 50)
		{
			name = "p_10";
		}
		else if (item_count < 100)
		{
			name = "p_60";
		}
		else if (item_count < 300)
		{
			name = "p_120";
		}
		else if (item_count < 600)
		{
			name = "p_300";
		}
		else if (item_count < 800)
		{
			name = "p_600";
		}
		else
		{
			name = "p_800";
		}
		this.bg.spriteName = name;
	}


	public void SetEvolveItem(string master_id)
	{
		this.thumb.gameObject.SetActive(false);
		this.bg.atlas = this.ItemEvolve.GetComponent<UIAtlas>();
		this.bg.spriteName = "item_evolve_" + master_id;
	}

	public void SetFriendPointItem(int item_count)
	{
		this.thumb.gameObject.SetActive(false);
		this.bg.atlas = Currency.GetComponent<UIAtlas>();
		this.bg.spriteName = "f";
	}

	public void SetTicketItem(string master_id)
	{
		this.thumb.gameObject.SetActive(false);
		this.bg.atlas = Currency.GetComponent<UIAtlas>();
		this.bg.spriteName = "ticket_" + master_id;
	}

	public void SetItem(int item_type, string item_id, int item_count)
	{
		// A type that matches no branch changes nothing here, but it still gets the count label
		// when is_show_count is set.
		if (item_type == Config.ITEM_TYPE_COIN)
		{
			SetCoinItem(item_count);
		}
		else if (item_type == Config.ITEM_TYPE_PREMIUM)
		{
			SetPremiumItem(item_count);
		}
		else if (item_type == Config.ITEM_TYPE_EVOLVE)
		{
			SetEvolveItem(item_id);
		}
		else if (item_type == Config.ITEM_TYPE_FRENDPOINT)
		{
			SetFriendPointItem(item_count);
		}
		else if (item_type == Config.ITEM_TYPE_UNIT)
		{
			// The unit master is keyed by "id" plus item_id and cast with as, so a value that is
			// not a dictionary reaches SetUnitItem as null.
			SetUnitItem(SingletonMonoBehaviour<DataManager>.Instance.unit_master["id" + item_id] as IDictionary);
		}
		else if (item_type == Config.ITEM_TYPE_EQUIP)
		{
			SetEquipItem(Equip.GetMaster(item_id));
		}
		else if (item_type == Config.ITEM_TYPE_TICKET)
		{
			SetTicketItem(item_id);
		}
		else if (item_type == Config.ITEM_TYPE_EVENT)
		{
			// Event items reuse the unit drawing, then switch Bg2 to the event background, clear
			// bg's sprite and show the Tag child.
			this.transform.FindSprite("Bg2").spriteName = "item_event_bg";
			SetUnitItem(SingletonMonoBehaviour<DataManager>.Instance.unit_master["id" + item_id] as IDictionary);
			bg.spriteName = string.Empty;
			GameObject tag = transform.FindGo("Tag");
			tag.SetActive(true);
		}
		
		if (this.is_show_count)
		{
			this.clabel.text = "x" + item_count.ToString();
		}
	}

	public void Shadow()
	{
		this.bg.color = new Color(0f, 0f, 0f);
		this.thumb.color = new Color(0f, 0f, 0f);
	}

	public void SetDepth(int depth)
	{
		// Stacks Bg2 at the given depth, thumb at +1, bg at +2 and Tag at +3. For example, depth
		// 10 gives 10, 11, 12 and 13.
		transform.Find<UIWidget>("Bg2").depth = depth;
		this.bg.depth = depth + 2;
		this.thumb.depth = depth + 1;
		transform.Find<UIWidget>("Tag").depth = depth + 3;
		if (this.star == null) return;
		for (int i = 0; i < this.star.transform.childCount; i++)
		{
			// Star widgets get depth+2 added to their current depth rather than set to it, so with
			// depth 10 a star at 5 moves to 17, and each call raises them further.
			this.star.transform.GetChild(i).GetComponent<UIWidget>().depth += (depth + 2);
		}
	}

	public void SetDummy()
	{
		// Draws a placeholder unit from a fixed dictionary. The star it makes is a local, not
		// this.star, so SetDepth leaves it where it is and each call adds another one.
		Dictionary<string, object> d = new Dictionary<string, object>();
		d.Add("rhea", 1);
		d.Add("master_id", "000001");
		d.Add("attr", 1);
		SGUtil.SetThumbBg(this.bg, d);
		UnitStars star = SingletonMonoBehaviour<Factory>.Instance.createGameObject(unitstars, this.gameObject, "UnitStars").GetComponent<UnitStars>();
		star.SetRhea((int)d["rhea"]);
		star.transform.SetLocalXY(-15f, -20f);
	}
}
