/*
 * Shows one unit tile in a pooled list. Start hooks the pool: returning the item destroys its
 * thumb and bg sprites but keeps their GameObjects and atlas, and borrowing it rebuilds them at
 * fixed depth and size. SetData fills the background, the level or blinking level text and the
 * enabled tint, and for real units also the captain mark, image, lock, status label and stars. The
 * mode sets the label position, the collider size and whether stars appear, and click is ignored
 * while the item is disabled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TileListItem : ListItem<TileListData>
{
	public bool is_captain_view;
	public GameObject cap;
	public GameObject unitstars;

	[SerializeField]
	private GameObject UseLabel;
	[SerializeField]
	private UILabel level;
	[SerializeField]
	private UISprite thumb;
	[SerializeField]
	private UISprite bg;

	private GameObject _captain;
	private UILabel use_label;
	private UnitStars _stars;
	private PoolObject pool;

	/// <summary>
	/// These hold what OnReturn strips off, so that OnBorrow can rebuild the sprites on the same
	/// objects.
	/// </summary>
	private GameObject _thumb;
	private GameObject _bg;
	private UIAtlas _bg_atlas;
	private string master_id = string.Empty;
	protected bool _item_enabled = true;

	public UILabel GetLevelLabel()
	{
		return this.level;
	}

	public UnitStars GetStars()
	{
		return this._stars;
	}

	void Start()
	{
		pool = GetComponent<PoolObject>();
		pool.OnBorrow = OnBorrow;
		pool.OnReturn = OnReturn;
	}

	void OnBorrow()
	{
		// Reads _thumb, _bg and _bg_atlas, which only OnReturn fills, so a borrow must follow a
		// return. The 48x48 thumb at depth 2 sits under the 256x256 bg at depth 3, with Bg2 at
		// depth 1.
		thumb = _thumb.AddComponent<UISprite>();
		thumb.depth = 2;
		thumb.SetDimensions(48, 48);
		bg = _bg.AddComponent<UISprite>();
		bg.atlas = _bg_atlas;
		bg.depth = 3;
		bg.SetDimensions(256, 256);

		transform.FindSprite("Bg2").depth = 1;
	}

	void OnReturn()
	{
		_thumb = thumb.gameObject;
		_bg = bg.gameObject;
		_bg_atlas = bg.atlas;

		// Only the UISprite components are destroyed, and their GameObjects stay for the next
		// borrow.
		Destroy(thumb);
		Destroy(bg);

		if (use_label != null)
		{
			Destroy(use_label.gameObject);
		}
		use_label = null;
	}

	public void Init()
	{
		level.GetComponent<SGBlink>().Reset();
		level.GetComponent<SGBlinkSwitchLabel>().Reset();

	}

	/// <summary>
	/// タップしたときの振る舞い
	/// </summary>
	public override void click()
	{
		// A disabled tile takes no tap.
		if (!_item_enabled) return;
		base.click();
	}

	public bool item_enabled
	{
		set
		{
			// Unlike ThumbItem, the tint is applied on every set, even when the value is
			// unchanged.
			this.thumb.color = (value ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f));
			this.bg.color = (value ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f));
			_item_enabled = value;
		}
		get { return _item_enabled; }
	}

	public void ChangeSort(TileListData.SORT sort)
	{
		// Gives the blinking label two texts: the level string and a second text chosen by sort.
		// ATTR and CHARA put an NGUI colour tag before the localized name, and any other sort uses
		// the nickname.
		if (sort == TileListData.SORT.ATTR)
		{
			level.GetComponent<SGBlinkSwitchLabel>().texts = GetStringList(Unit.GetLevelString(data.data, "Lv"), "[fea873]" + data.attr_name);
		}
		else if (sort == TileListData.SORT.CHARA)
		{
			level.GetComponent<SGBlinkSwitchLabel>().texts = GetStringList(Unit.GetLevelString(data.data, "Lv"), "[fea873]" + data.character_name);
		}
		else
		{
			level.GetComponent<SGBlinkSwitchLabel>().texts = GetStringList(Unit.GetLevelString(data.data, "Lv"), data.nickname);
		}
	}

	override protected void SetData(TileListData value)
	{
		base.SetData(value);
		// With no data the tile keeps only what the base class set.
		if (value.data == null)
		{
			return;
		}
		IDictionary d = value.data;

		SGUtil.SetThumbBg(this.bg, d);

		//lebel
		if (!value.hide_level && d.Contains("level"))
		{
			// SINGLE mode shows fixed level text, and other modes alternate the text through
			// ChangeSort. hide_level or a missing level key blanks the label.
			if (value.mode == TileListData.MODE.SINGLE)
			{
				this.level.text = Unit.GetLevelString(d, "Lv");
			}
			else
			{
				ChangeSort(value.sort);
			}
		}
		else
		{
			this.level.text = string.Empty;
		}
		
		this.transform.FindSprite("Bg2").depth = 1;

		// Going through the property makes the tint follow the enabled flag.
		item_enabled = value.enabled;

		//idが存在しなければreturn(ダミーの場合がある)
		if (!d.Contains("master_id"))
		{
			return;
		}

		// With is_captain_view set, the tile's data must hold a bool captain key or the cast
		// throws.
		SetCaptain();

		if (master_id != d["master_id"].ToString())
		{
			master_id = d["master_id"].ToString();
		}
		SGUtil.SetThumbImg(this.thumb, d);

		// Lock, status badge, then mode, which may add stars last.
		__SetLock(value);
		__SetStatus(value);
		__SetMode(value);
	}

	public void SetCaptain()
	{
		if (is_captain_view && (bool)_data.data["captain"])
		{
			// The captain mark is created once, then shown or hidden on later calls.
			if(_captain == null)
				this._captain = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.cap, this.gameObject, null);
			this._captain.SetActive(true);
			this._captain.transform.SetLocalXY(15, 15);
			this._captain.transform.SetLocalScaleXY(0.6f, 0.6f);
		}
		else if (_captain != null)
		{
			this._captain.SetActive(false);
		}

	}

	private void __SetLock(TileListData value)
	{
		if (value.show_lock && value.is_lock)
		{
			// The Lock child is optional, and a tile without one is skipped.
			if (this.transform.Find("Lock"))
			{
				this.transform.FindGo("Lock").SetActive(true);
			}
		}
		else
		{
			if (this.transform.Find("Lock"))
			{
				this.transform.FindGo("Lock").SetActive(false);
			}
		}
	}
	
	private void __SetMode(TileListData value)
	{
		// TILE always shows stars, with the label at y -34 and a 60x70 collider. SINGLE uses y -22
		// and 60x60, and shows stars only when show_rhea is set. Any other mode keeps the label
		// and collider as they are.
		if (value.mode == TileListData.MODE.TILE)
		{
			level.transform.SetLocalY(-34);

			if (GetComponent<BoxCollider2D>() != null)
			{
				GetComponent<BoxCollider2D>().size = new Vector2(60, 70);
			}

			__ShowRhea(value);

		}
		else if (value.mode == TileListData.MODE.SINGLE)
		{
			level.transform.SetLocalY(-22);
			if (GetComponent<BoxCollider2D>() != null)
			{
				GetComponent<BoxCollider2D>().size = new Vector2(60, 60);
			}

			if (value.show_rhea)
			{
				__ShowRhea(value);
			}
		}
		else
		{
			if (value.show_rhea)
			{
				__ShowRhea(value);
			}
		}
	}

	private void __ShowRhea(TileListData value)
	{
		// The stars are created once per tile and reused, and their depth is taken again as the
		// next free depth on every call.
		if (_stars == null)
		{
			_stars = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.unitstars, this.gameObject, "UnitStars").GetComponent<UnitStars>();

		}
		_stars.SetRhea((int)value.data["rhea"]);
		_stars.SetDepth(NGUITools.CalculateNextDepth(this.gameObject));
		_stars.transform.SetLocalXY(-20f, -20f);
	}

	private void __SetStatus(TileListData value)
	{
		// A new label is made on each call with a status; the earlier one goes first.
		if (use_label != null)
		{
			Destroy(use_label.gameObject);
		}
		// The three statuses differ only in their localized text key.
		if (value.status == TileListData.STATUS.USE)
		{
			use_label = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.UseLabel, this.gameObject, null).GetComponent<UILabel>();
			use_label.depth = 101;
			use_label.transform.SetLocalScaleXY(0.5f, 0.5f);
			use_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_use");
		}
		else if (value.status == TileListData.STATUS.SKILL_EQUIP)
		{
			use_label = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.UseLabel, this.gameObject, null).GetComponent<UILabel>();
			use_label.depth = 101;
			use_label.transform.SetLocalScaleXY(0.5f, 0.5f);
			use_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_equip_skill");
		}
		else if (value.status == TileListData.STATUS.SKILL_USE)
		{
			use_label = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.UseLabel, this.gameObject, null).GetComponent<UILabel>();
			use_label.depth = 101;
			use_label.transform.SetLocalScaleXY(0.5f, 0.5f);
			use_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_use_skill");
		}
	}

	private List<string> GetStringList(string a, string b)
	{
		return new List<string> { a, b };
	}

	/// <summary>
	/// Empty override, so base.update does not run for tiles.
	/// </summary>
	public override void update()
	{
	}
}
