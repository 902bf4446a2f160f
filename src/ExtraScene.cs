/*
 * Builds the extra menu from localized rows. When the DataManager flag tested below is false, it
 * adds three more rows and their placeholders, and it adds debug rows when the stage is ALPHA.
 * onSelect sends debug rows to their own handlers by their offset from debug_index. Other rows go
 * by fixed index: some open the info web view, the community view or external pages, and the rest
 * change to the scene stored in scenes.
 */
using System.Collections.Generic;
using System.Collections;

public class ExtraScene : LabelListSceneObject {

	private int debug_index		= 0;

	private void Awake() {
		is_back_btn	= true;

		OnAwake();

		provider.menues		= new List<string>();
		scenes				= new List<string>();

		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_extra_info"));
		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_extra_option"));
		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_extra_help"));
		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_extra_support"));
		if(!SingletonMonoBehaviour<DataManager>.Instance.in_review) {
			provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_extra_lobi"));
			provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_extra_site"));
			provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_extra_twitter"));
		}

		// scenes gets one entry per localized row, and null marks the rows that onSelect handles
		// directly instead of by a scene change.
		scenes.Add(null);
		scenes.Add("OptionScene");
		scenes.Add("HelpScene");
		scenes.Add("SupportScene");
		if(!SingletonMonoBehaviour<DataManager>.Instance.in_review) {
			scenes.Add(null);
			scenes.Add(null);
			scenes.Add(null);
		}

		// debug_index is read from scenes.Count before the debug rows are added, and they go into
		// menues only, so it is the index of the first debug row. For example, it is 7 with all
		// rows present and 4 when the flag is set. Debug rows have no scenes entry.
		debug_index = scenes.Count;
		// Debug rows and their handling exist only when Config.GetStage() is STAGE.ALPHA.
		if(Config.GetStage() == Config.STAGE.ALPHA) {

			provider.menues.Add("Heal");
			provider.menues.Add("Add Coin");
			provider.menues.Add("Add Premium");
			provider.menues.Add("Add GachaPoint");
			provider.menues.Add("Add Evolve Package");
			provider.menues.Add("Add Unit");
			provider.menues.Add("Prologue");
			provider.menues.Add("Prologue Before");
			provider.menues.Add("Work");
			provider.menues.Add("Clear Cache!!");
			provider.menues.Add("Gacha");
		}
	}

	protected override void onSelect(LabelListData data) {
		// A row at or past debug_index is a debug row, and this branch keeps such rows from
		// reaching scenes[data.index], which has no entry for them.
		if(Config.GetStage() == Config.STAGE.ALPHA && debug_index <= data.index) {
			string url = string.Empty;

			if(data.index == debug_index + 0) {		url = "debug/user_heal";
			} else if(data.index == debug_index + 1) {	url = "debug/add_coin";
			} else if(data.index == debug_index + 2) {	url = "debug/add_premium";
			} else if(data.index == debug_index + 3) {	url = "debug/add_friendpoint";
			} else if(data.index == debug_index + 4) {	url = "debug/add_evolve_package";
			} else if(data.index == debug_index + 5) {	url = "debug/add_unit";
			} else if(data.index == debug_index + 6) {
				SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("PrologueMovieScene", 1f);
				return;
			} else if(data.index == debug_index + 7) {
				SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("PrologueScene", 1f,
					new Hashtable() {
						{ "index",			0 },
					});
				return;
			} else if(data.index == debug_index + 8) {
				SingletonMonoBehaviour<SceneManager>.Instance.changeScene("WorkScene");
				return;
			} else if(data.index == debug_index + 9) {
				// Clearing the asset cache also drops the stored "v" and "bundles" records, so the
				// saved bundle versions no longer describe cached files.
				UnityEngine.Caching.CleanCache();
				SingletonMonoBehaviour<DataManager>.Instance.delete("v");
				SingletonMonoBehaviour<DataManager>.Instance.Remove("bundles");
				return;
			} else if(data.index == debug_index + 10) {
				SingletonMonoBehaviour<DataManager>.Instance.is_gacha2 = false;
				SingletonMonoBehaviour<SceneManager>.Instance.changeScene("GachaScene");
				return;
			}
			// The first six debug rows only choose a URL and fall through to this GET. The
			// response goes to SetAllData, and errors are ignored.
			SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl(url),
				delegate(int result, IDictionary res) {
					SingletonMonoBehaviour<DataManager>.Instance.SetAllData(res);
				},
				delegate(int result) {
				}, true);
			return;
		}

		// Indices 4 to 6 exist as ordinary rows only when the flag is false. With it set, outside
		// ALPHA there are just four rows, and in ALPHA index 4 is the first debug row and is
		// handled above.
		if(data.index == 0) {
			SingletonMonoBehaviour<WindowManager>.Instance.createWebView( Config.getUrl( "info/index" ) );
		} else if(data.index == 4) {
			NativePlugin.OpenCommunity();
		} else if(data.index == 5) {
			UnityEngine.Application.OpenURL("https://portal.example/");
		} else if(data.index == 6) {
			UnityEngine.Application.OpenURL("https://twitter.com/example_account");
		} else {
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene(scenes[data.index]);
		}
	}
}
