/*
 * Plays the pull animation chosen by the "anime" parameter and then reveals the result. Awake
 * loads the animation prefab and, when there is no "loop" parameter, sets up a single unit's
 * image, stars and rarity effect; with "loop" it hands the "units" list to gacha10 instead.
 * Playback waits until PullObject triggers StartAnimation. Start registers controller hooks that
 * play sounds and reveal the unit or units. For single pulls a delay or tap then calls __Finish.
 * Next returns to GachaConfirmScene when "gacha2" memory exists, and otherwise to GachaScene or
 * GachaPremiumScene by type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaMotionScene : SceneObject {
	[SerializeField]
	private Texture2D sp_texture, normal_texture;
	private SSController sc = null;
	private int anime = 0;
	private int end_frame = 0;
	[SerializeField]
	private Gacha10Component gacha10;
	private GameObject go_rhea;
	private bool is_update = true;
	private GoTweenChain rhea_effect;
	private int rhea;
	
	private void Awake() {

		base.OnAwake();

		is_hide_footer = true;
		is_hide_header = true;
		is_end_fade = false;
		is_fade = false;
		is_fade_alpha = false;

		int type;
		string master_id;

		// Fixed values let the scene run without parameters in debug mode.
		if (is_debug_only) {
			type = 1;
			anime = 4;
			master_id = "000001";
		} else {
			type = getParam<int>("type");
			anime = getParam<int>("anime");
			master_id = getParam<string>("master_id");
		}

		// Values 3 and 4, and any other value outside 0 to 2, all load the normal animation.
		var prefab = Loader.Load<GameObject>("Animation/" + GetAnimation(anime));
		var view = SingletonMonoBehaviour<Factory>.Instance.createGameObject(prefab,
			transform.FindGo("View"), null);

		sc = view.GetComponent<SSController>();
		// Nothing plays until StartAnimation calls Play.
		sc.auto_play = false;

		if (!existParam("loop")) {
			IDictionary master = Unit.GetMaster(master_id);

			rhea = (int)master["rhea"];
			transform.Find<UnitStars>("UnitStars").SetRhea(rhea);
			Unit.LoadImg(transform.FindTexture("Texture"), master_id, null);

			// Rhea 3 uses Rhea, 4 uses SRhea and anything above 4 uses SSRhea; below 3 there is no
			// effect object, so no tween is built.
			if (rhea == 4) {
				go_rhea = transform.FindGo("SRhea");
			} else if (rhea > 4) {
				go_rhea = transform.FindGo("SSRhea");
			} else if (rhea == 3) {
				go_rhea = transform.FindGo("Rhea");
			}
			
			if (go_rhea != null) {
				rhea_effect = SGTweener.EffectC(go_rhea, null);
			}
		} else {
			gacha10.Init(getParam<IList>("units"));
		}
		
		// バグ対策のためごまかし！
		string mt_name = "bg-parts_MIX";
		var mts = sc.GetMaterials();
		
		// Only the first material with that name is changed; anime 4 gets sp_texture and every
		// other value gets normal_texture.
		foreach (var mt in mts) {
			if (mt.name == mt_name) {
				if (anime == 4) {
					mt.mainTexture = sp_texture;
				} else {
					mt.mainTexture = normal_texture;
				}
				
				break;
			}
		}

		transform.Find<PullObject>("PullObject").OnTrigger = StartAnimation;
	}

	private void StartAnimation() {
		transform.FindGo("PullObject").SetActive(false);
		transform.FindGo("Finger").SetActive(false);
		sc.Play(-1, 1, -1, null);
	}

	/// <summary>
	/// A unit that Score already records goes straight to Next; otherwise its detail scene replaces
	/// this one.
	/// </summary>
	private void __Finish() {
		int unit_bag_id = getParam<int>("unit_bag_id");
		string master_id = getParam<string>("master_id");
		var data = Unit.CreateDetailData(master_id, true);

		if (Score.Exist(Score.UNIT, getParam<string>("master_id"))) {
			Next();
		} else {
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene(
				"UnitDetailScene", 0.5f, SGUtil.Hash("data", data), false);
		}
	}

	public override void DetachScene() {
		gacha10.Next(null);
	}

	/// <summary>
	/// In loop mode it attaches the detail of one popped entry when there is one, then still fades
	/// to the next scene below.
	/// </summary>
	public void Next() {
		if (existParam("loop")) {
			IDictionary result = gacha10.PopNewData();

			if (result != null) {
				SingletonMonoBehaviour<SceneManager>.Instance.AttachFadeScene("UnitDetailScene",
					0.3f, SGUtil.Hash("data", result));
			}
		}
		if (SingletonMonoBehaviour<DataManager>.Instance.existMemory("gacha2")) {
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene(
				"GachaConfirmScene", 0.5f, SGUtil.Hash("data", getParam<GachaListData>
				("data"), "list", getParam<IList>("list"), "arrived", getParam<IDictionary>
				("arrived")), false);
		} else if (getParam<int>("type") == 1) {
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("GachaScene", 0.5f, null, false);
		} else {
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("GachaPremiumScene", 0.5f, null, false);
		}
	}

	private string GetAnimation(int anime) {
		if (anime == 0) {
			return "gacha-free_Control";
		} else if (anime == 1) {
			return "gacha-a_Control";
		} else if (anime == 2) {
			return "gacha-b_Control";
		} else if (anime == 3) {
			return "gacha-normal_Control";
		}

		// 4
		return "gacha-normal_Control";
	}

	/// <summary>
	/// When the playing controller reaches GetFrameEnd(0), Play is called again with that value
	/// minus 15, e.g. an end of 300 passes 285, so playback keeps returning to near the end.
	/// </summary>
	private void Update() {
		if (sc.IsPlaying() && sc.frame == sc.GetFrameEnd(0)) {
			sc.Play(-1, 1, sc.GetFrameEnd(0) - 15, null);
		}
	}

	private void Start() {
		// ボール転がし
		sc.AddHook(37, 1, (data) => {
			SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopSE(SoundManager.SE_LIST.GACHA_BALL, 0f);
		}, null);

		// ストレーク
		sc.AddHook(109, 1, (data) => {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.GACHA_STRAKE, 0f);
		}, null);

		// Animations 1 and 2 reveal at the later hooks 210 and 220 and add sound hooks; other
		// animations reveal at 130 and 136.
		if (anime == 1 || anime == 2) {
			// specialが来るSE
			sc.AddHook(119, 1, (data) => {
				SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopSE(SoundManager.SE_LIST.GACHA_WHICH, 0f);
			}, null);

			// SEストップ
			sc.AddHook(190, 1, (data) => {
				SingletonMonoBehaviour<SoundManager>.Instance.StopSE();
			}, null);

			// ユニット表示
			if (existParam("loop")) {
				sc.AddHook(210, 1, ShowUnitList, null);
			} else {
				sc.AddHook(210, 1, ShowUnit, null);
				sc.AddHook(220, 1, (data) => {
					if (go_rhea != null) {
						go_rhea.SetActive(true);
					}

					// The get sound plays only for rhea 4 and above.
					if (rhea >= 4) {
						SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.GACHA_GET, 0f);
					}
					
					if (rhea_effect != null) rhea_effect.play();

					GetComponent<SGDelayOrTap>().Set(0.5f, 1.5f, __Finish);
				}, null);
			}
		} else {
			if (existParam("loop")) {
				sc.AddHook(130, 1, ShowUnitList, null);
			} else {
				sc.AddHook(130, 1, ShowUnit, null);
				sc.AddHook(136, 1, (data) => {
					if (go_rhea != null) {
						go_rhea.SetActive(true);
					}

					if (rhea >= 4) {
						SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.GACHA_GET, 0f);
					}
					
					if (rhea_effect != null) rhea_effect.play();

					GetComponent<SGDelayOrTap>().Set(0.5f, 1.5f, __Finish);
				}, null);
			}
		}

		base.OnStart();
	}

	private void ShowUnitList(Dictionary<SSController.ANIME_KEYS, object> data) {
		gacha10.Play();
	}

	private void ShowUnit(Dictionary<SSController.ANIME_KEYS, object> data) {
		transform.FindGo("Texture").SetActive(true);
		transform.FindGo("UnitStars").SetActive(true);
	}
}
