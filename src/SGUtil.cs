using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by every scene: parameter tables for windows, scenes and requests, area
/// lookups, and the thumbnail and atlas set-up. Not static, so that Com.Game.Util.SGUtil can
/// derive from it and reach the same members.
/// </summary>
public class SGUtil
{
	// Unit thumbnails held by each of the Unit1, Unit2... atlases.
	private const int UNITS_PER_ATLAS = 100;

	/// <summary>
	/// Builds a table from key, value pairs: ("type", 1, "title", "x") gives {type:1, title:"x"}.
	/// Null values are kept, because readers test Contains before they cast. A trailing key with no
	/// value is left out.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>
	/// The same table with a leading flag, which changes nothing: the pairs after it are read as
	/// in Hash(params object[]).
	/// </summary>
	public static Hashtable Hash(bool flag, params object[] args)
	{
		return Hash(args);
	}

	/// <summary>
	/// Builds request parameters from key, value pairs. Each call gives a new dictionary, because
	/// NetworkManager writes the session fields into the one it is given.
	/// </summary>
	public static Dictionary<string, string> StringDictionary(params string[] args)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			dic[args[i]] = args[i + 1];
		}
		return dic;
	}

	/// <summary>
	/// The place number of an area (its "place"), the N of its "areaN.bg" background and "areaN"
	/// icon. The id may be an area's master_id or a stage's; a stage gives the place of the area
	/// that holds it.
	/// </summary>
	public static int GetAreaPlace(string master_id)
	{
		IDictionary area = Quest.GetArea(master_id);
		if (area == null)
		{
			IDictionary quest = Quest.GetQuest(master_id);
			area = Quest.GetArea(quest["area_master_id"].ToString());
		}
		return (int)area["place"];
	}

	/// <summary>
	/// Gives the atlas the texture of the downloaded bundle with the same name, through the
	/// atlas's own material, so the shared cached material of the prefab is left untouched. An
	/// atlas whose bundle is not in the download table, or that has no material, keeps the texture
	/// it has.
	/// </summary>
	public static void SetAtlasNoCache(UIAtlas atlas, string name)
	{
		IDictionary bundles = SingletonMonoBehaviour<UpdateManager>.Instance.save_data;
		if (bundles == null || !bundles.Contains(name))
		{
			return;
		}

		SingletonMonoBehaviour<AssetLoader>.Instance.loadAsset(name, (int result, UnityEngine.Object data) => {
			Material material = atlas.spriteMaterial;
			if (material != null)
			{
				material.mainTexture = data as Texture2D;
			}
		}, string.Empty);
	}

	/// <summary>
	/// The frame behind a thumbnail follows the unit's attribute, e.g. attr 2 gives "thumb_2";
	/// data without an attribute gets the plain "thumb_bg".
	/// </summary>
	public static void SetThumbBg(UISprite bg, IDictionary master)
	{
		if (master.Contains("attr"))
		{
			bg.spriteName = "thumb_" + master["attr"].ToString();
		}
		else
		{
			bg.spriteName = "thumb_bg";
		}
	}

	/// <summary>
	/// Unit thumbnails are spread over the atlases Unit1, Unit2... that Loader builds, 100 units to
	/// an atlas: master_id "000001" to "000100" are in Unit1, "000101" in Unit2. The sprite is
	/// named after the unit, e.g. "unit_000101.png". When that atlas was not built the sprite keeps
	/// its atlas.
	/// </summary>
	public static void SetThumbImg(UISprite thumb, IDictionary master)
	{
		string master_id = master["master_id"].ToString();
		int n = (int.Parse(master_id) - 1) / UNITS_PER_ATLAS + 1;

		GameObject node = SingletonMonoBehaviour<PrefabManager>.Instance.Load("Unit" + n.ToString());
		if (node != null)
		{
			thumb.atlas = node.GetComponent<UIAtlas>();
		}
		thumb.spriteName = "unit_" + master_id + ".png";
	}

	/// <summary>
	/// Replaces or adds one entry, e.g. a bundle's {v, crc} in the saved update table.
	/// </summary>
	public static void SetData(IDictionary dict, string key, object value)
	{
		dict[key] = value;
	}

	/// <summary>
	/// Writes every key and value to the log, one line each.
	/// </summary>
	public static void debug(IDictionary d)
	{
		foreach (DictionaryEntry entry in d)
		{
			Debug.Log(entry.Key + "=" + entry.Value);
		}
	}
}

namespace Com.Game.Util
{
	/// <summary>
	/// The same helpers under their namespaced name; every member is the global SGUtil's.
	/// </summary>
	public class SGUtil : global::SGUtil
	{
	}
}
