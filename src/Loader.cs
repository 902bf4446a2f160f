/*
 * Sets up UI atlases and starts asset loads ahead of use. The atlas helpers clone the shared
 * Material and a prefab, give both the atlas name, hide the clone and store it with
 * PrefabManager.Save. The asset helpers start asynchronous AssetLoader loads. ReadyPrologue calls
 * its callback once nine unit loads have answered. Ready passes its callback only to _ReadyDeck,
 * so background, stage and equipment work is not awaited.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Loader
{
	public static T Load<T>(string path) where T : UnityEngine.Object
	{
		// Paths are relative to Prefabs under Resources. The result is null when nothing of type T
		// is found there.
		return UnityEngine.Resources.Load ("Prefabs/" + path, typeof(T)) as T;
	}

	public static void ReadyPrologue(EventDelegate.Callback callback)
	{
		// The prologue needs only the first unit atlas, Unit1.
		_ReadyThumbnail(1);

		int count = 0;
		
		List<string> ary = new List<string>();
		ary.Add("000001");
		ary.Add("000002");
		ary.Add("000003");
		ary.Add("000004");
		ary.Add("000005");
		ary.Add("000006");
		ary.Add("000007");
		ary.Add("000008");
		ary.Add("000009");
		
		foreach (string target in ary) {
			SingletonMonoBehaviour<AssetLoader>.Instance.loadAsset("unit_"+target, (int result, Object data)=>{
				++count;
				// The callback fires when the ninth load answers, whatever its result. The 9 must
				// match the number of ids in ary.
				if (count == 9) {
					callback();
				}
			}, string.Empty);
		}
	}

	public static void Ready(EventDelegate.Callback callback)
	{
		int max = SingletonMonoBehaviour<DataManager>.Instance.unit_max_thumb_number;
		// Builds atlases Unit1 through Unit{max}. A max of 0 or less builds none.
		_ReadyThumbnail(max);

		UIAtlas atlas = SingletonMonoBehaviour<PrefabManager>.Instance.Load("Banner").GetComponent<UIAtlas>();
		SGUtil.SetAtlasNoCache(atlas, "Banner");

		// This is the only step whose completion reaches the callback.
		_ReadyDeck(callback);
		// Only AREA1 is created here.
		_ReadyArea(1);
		_ReadyBG();
		_ReadyStage();
		_ReadyEquip();

		Debug.Log("Ready");
	}

	private static void _ReadyBG()
	{
		List<string> ary = new List<string>();
		ary.Add("bg_quest");
		ary.Add("bg_quest_no");
		ary.Add("bg_quest_ev");
		
		foreach (string target in ary) {
			SingletonMonoBehaviour<AssetLoader>.Instance.loadAsset(target, (int result, Object data)=>{
				// The result is ignored; this call only starts the load.
				return;
			}, string.Empty);
		}
	}

	private static void _ReadyArea(int max)
	{
		for (int i=1; i<=max; ++i) {
			Material mat = SingletonMonoBehaviour<Factory>.Instance.Create<Material>(SingletonMonoBehaviour<PrefabManager>.Instance.LoadMaterial("Material"));
			GameObject node = SingletonMonoBehaviour<Factory>.Instance.Create<GameObject>(SingletonMonoBehaviour<PrefabManager>.Instance.Load("AREA"));
			// The material and the node share one name, for example AREA1, and SetAtlasNoCache
			// receives that name too.
			mat.name = node.name = "AREA" + i.ToString();
			node.GetComponent<UIAtlas>().spriteMaterial = mat;
			SGUtil.SetAtlasNoCache(node.GetComponent<UIAtlas>(), node.name);
			// The clone is deactivated before it is saved, so it stays hidden until something
			// activates it.
			node.SetActive(false);

			SingletonMonoBehaviour<PrefabManager>.Instance.Save(node);
		}
	}

	private static void _ReadyEquip()
	{
		Material mat = SingletonMonoBehaviour<Factory>.Instance.Create<Material>(SingletonMonoBehaviour<PrefabManager>.Instance.LoadMaterial("Material"));
		GameObject node = SingletonMonoBehaviour<Factory>.Instance.Create<GameObject>(SingletonMonoBehaviour<PrefabManager>.Instance.Load("Equip"));
		mat.name = node.name = "Equip";
		node.GetComponent<UIAtlas>().spriteMaterial = mat;
		SGUtil.SetAtlasNoCache(node.GetComponent<UIAtlas>(), node.name);
		node.SetActive(false);
		
		SingletonMonoBehaviour<PrefabManager>.Instance.Save(node);
	}

	private static void _ReadyThumbnail(int max)
	{
		for (int i=1; i<=max; ++i) {
			Material mat = SingletonMonoBehaviour<Factory>.Instance.Create<Material>(SingletonMonoBehaviour<PrefabManager>.Instance.LoadMaterial("Material"));
			GameObject node = SingletonMonoBehaviour<Factory>.Instance.Create<GameObject>(SingletonMonoBehaviour<PrefabManager>.Instance.Load("UnitAtlas"));
			mat.name = node.name = "Unit" + i.ToString();
			node.GetComponent<UIAtlas>().spriteMaterial = mat;
			SGUtil.SetAtlasNoCache(node.GetComponent<UIAtlas>(), node.name);
			node.SetActive(false);

			SingletonMonoBehaviour<PrefabManager>.Instance.Save(node);
		}
	}
	
	private static void _ReadyStage()
	{
		int now = 1;
		// Walks area1.bg, area2.bg and so on, and stops at the first number missing from
		// save_data. If area1 and area2 exist but area3 does not, two loads start, even if area4
		// exists.
		while (SingletonMonoBehaviour<UpdateManager>.Instance.save_data.Contains("area" + now.ToString() + ".bg")) {
			SingletonMonoBehaviour<AssetLoader>.Instance.loadAsset("area" + now.ToString() + ".bg", (int result, Object res)=>{
				return;
			}, string.Empty);
			++now;
		}
	}

	// デッキ編成に利用する画像を取得する
	private static void _ReadyDeck(EventDelegate.Callback callback)
	{
		int count = 0;
		Debug.Log("ReadyDeck");
		// The unit image and the mask share one counter, so each deck unit counts twice. With an
		// empty deck no load starts and the callback never runs.
		foreach (IDictionary unit in Unit.GetActiveDeck()) {
			SingletonMonoBehaviour<AssetLoader>.Instance.loadAsset("unit_" + unit["master_id"].ToString(), (int result, Object data)=>{
				++count;
				// Two assets per deck unit, so a nine-unit deck completes at 18.
				if (count == Unit.GetActiveDeck().Count * 2) {
					callback();
				}
			}, string.Empty);
			// Loads the mask that goes with the unit image: the same id with .msk appended.
			SingletonMonoBehaviour<AssetLoader>.Instance.loadAsset("unit_" + unit["master_id"].ToString() + ".msk", (int result, Object data)=>{
				++count;
				if (count == Unit.GetActiveDeck().Count * 2) {
					callback();
				}
			}, string.Empty);
		}
	}
}
