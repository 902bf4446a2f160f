/*
 * Awake attaches the manager components to this object, then fills PrefabManager with the prefabs,
 * background textures and a material loaded from Resources, and adds SceneManager only once that
 * art is stored.
 */
using UnityEngine;

/// <summary>
/// The boot scene: holds the managers that every screen reaches through Instance, and the art
/// that PrefabManager hands out by name. SceneManager.Start then opens the first scene.
/// </summary>
public class FrameScene : MonoBehaviour
{
	private static readonly string[] prefabs = { "Banner", "Equip", "UnitAtlas", "AREA", "AREA1" };
	private static readonly string[] textures = { "home.bg", "shop.bg", "gacha.bg", "game.bg", "mission.bg" };

	void Awake()
	{
		gameObject.AddComponent<DataManager>();
		gameObject.AddComponent<LanguageManager>();
		gameObject.AddComponent<Factory>();
		gameObject.AddComponent<UIRootScale>();
		gameObject.AddComponent<PoolManager>();
		gameObject.AddComponent<PrefabManager>();
		gameObject.AddComponent<AssetLoader>();
		gameObject.AddComponent<UpdateManager>();
		gameObject.AddComponent<TimeManager>();
		gameObject.AddComponent<NetworkManager>();
		gameObject.AddComponent<WindowManager>();
		gameObject.AddComponent<LayoutManager>();
		gameObject.AddComponent<SoundManager>();
		gameObject.AddComponent<DownLoadComponent>();
		gameObject.AddComponent<PaymentComponent>();
		gameObject.AddComponent<GrowthPushComponent>();
		gameObject.AddComponent<PartytrackComponent>();
		gameObject.AddComponent<EEAFComponent>();

		// Reached through the singleton, which needs the PrefabManager added above to exist
		// already.
		PrefabManager prefab = SingletonMonoBehaviour<PrefabManager>.Instance;
		foreach (string name in prefabs)
		{
			// A name missing from Resources loads as null, and that null is what Save receives.
			prefab.Save(Resources.Load(name, typeof(GameObject)) as GameObject);
		}
		foreach (string name in textures)
		{
			// Textures are appended in array order, so their positions in _textures follow the
			// textures list.
			prefab._textures.Add(Resources.Load(name, typeof(Texture2D)) as Texture2D);
		}
		prefab.SaveMaterial(Resources.Load("Material", typeof(Material)) as Material);

		// Added last, after every manager and all the stored art are in place.
		gameObject.AddComponent<SceneManager>();
	}
}
