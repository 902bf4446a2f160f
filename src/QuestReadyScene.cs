/*
 * Draws the tournament bracket shown before a quest battle and then starts that battle. Awake
 * picks the background and asks the loader for each unit in the current step's log. Start builds
 * the entry list, groups it into matches and blocks, and spawns grey lines, thumbnails and labels.
 * Red overlay lines for rounds already reached are spawned too, and some are queued in steps to
 * grow in. SetBattleDeck chooses the opponent for this step, and StartAnimation plays the line
 * growth and intro tweens. It then hands off through Playball and PlayballFinish to OnFinish,
 * which opens GameScene with the matching log entry and opponent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestReadyScene : SceneObject {
	public GameObject border;
	public GameObject vlabel;
	public GameObject thumb;
	public GameObject rborder;

	/// <summary>
	/// Segments that grow in during StartAnimation, one list per animated round; index 0 plays
	/// before index 1.
	/// </summary>
	private List<List<GameObject>> steps;
	private float scale;
	/// <summary>
	/// Opponent entries read from the "seeds" memory in Start; GetList, SetBattleDeck and OnFinish
	/// all depend on it being set first.
	/// </summary>
	private IList seeds = null;
	/// <summary>
	/// Opponent picked by SetBattleDeck; OnFinish reads its deck, prologue and ending.
	/// </summary>
	private IDictionary battle_seed = null;

	/// <summary>
	/// 1-based round number from the "step" scene param; selects which red lines are drawn and
	/// queued.
	/// </summary>
	private int step = 0;

	private void Awake() {
		is_hide_footer = true;
		is_hide_header = true;
		is_fade = false;
		is_end_fade = false;
		OnAwake();

		string id = (string)DataManager.Instance.getMemory("quest_master_id");
		// A background already in memory is used directly; otherwise the area background is loaded
		// and assigned when the load completes.
		if(DataManager.Instance.existMemory("quest_bg")) {
			bg_forward = DataManager.Instance.getMemory("quest_bg") as Texture2D;
		} else {
			AssetLoader.CompleteHandler completeHandler = delegate(int result, Object res) {
				bg_forward = res as Texture2D;
			};

			AssetLoader.Instance.loadAsset("area"+SGUtil.GetAreaPlace(id)+".bg", completeHandler);
		}
		ReadyGame();
	}

	/// <summary>
	/// Requests "unit_&lt;mid&gt;" for every unit in both decks of logs[step-1], so the log list is
	/// indexed from a 1-based step. Mids seen in either deck are tracked in keys, so a unit shared
	/// by both decks is requested once. The callbacks are empty, so nothing is done with the result
	/// here.
	/// </summary>
	public void ReadyGame() {
		int _step = getParam<int>("step");
		IList _data_list = (IList)DataManager.Instance.getMemory("logs");
		IDictionary _step_data = (IDictionary)_data_list[_step-1];
		IDictionary _deck1_data = (IDictionary)_step_data["deck1"];
		IDictionary _deck2_data = (IDictionary)_step_data["deck2"];
		int no = 0;
		List<string> keys = new List<string>();
		foreach(string key in _deck1_data.Keys) {
			IDictionary data = (IDictionary)_deck1_data[key];
			string _id = data["mid"].ToString();
			if(keys.Contains(_id)) {
				continue;
			}

			keys.Add(_id);
			AssetLoader.Instance.loadAsset("unit_"+data["mid"].ToString(), delegate(int result, Object asset) {
			});
		}
		foreach(string key in _deck2_data.Keys) {
			IDictionary data = (IDictionary)_deck2_data[key];
			string _id = data["mid"].ToString();
			if(keys.Contains(_id)) {
				continue;
			}

			keys.Add(_id);
			AssetLoader.Instance.loadAsset("unit_"+data["mid"].ToString(), delegate(int result, Object asset) {
			});
		}
	}

	void Start () {
		OnStart();
		float x_dim = 2;
		float max = 280-20;

		bool is_battle_flag = true;
		int count = 0;

		// Must be read before GetList, which iterates seeds.
		seeds = (IList)DataManager.Instance.getMemory("seeds");
		Debug.Log("seeds"+seeds.Count);

		GameObject seed = transform.FindGo("Seed");

		List<IDictionary> list = GetList();
		steps = new List<List<GameObject>>();

		steps.Add(new List<GameObject>());

		step = getParam<int>("step");
		// A second round list only exists from step 2 on; at step 1 only steps[0] is filled.
		if(step > 1) {
			steps.Add(new List<GameObject>());
		}

		SetTournament();

		List<IList> bracket = new List<IList>();

		// Pairs entries by position: the flag flips on every entry, so an odd-position entry
		// closes its group as a pair, and a seed closes its group even at an even position. For
		// example, user, A, B, C with no seeds gives [user,A] and [B,C]. If B is a seed, it gives
		// [user,A], [B] and [C].
		List<IDictionary> tmp = new List<IDictionary>();
		foreach(IDictionary dic in list) {
			tmp.Add(dic);
			Debug.Log((bool)dic["is_battle"]);
			if(is_battle_flag || (bool)dic["is_seed"]) {
				if((bool)dic["is_seed"]) {
					bracket.Add(tmp);
					tmp = new List<IDictionary>();
					count++;
				}
			} else {
				bracket.Add(tmp);
				tmp = new List<IDictionary>();
				count++;
			}
			is_battle_flag = !is_battle_flag;
		}
		// Slot count uses two slots per group. For example, 2 groups gives range 4 and offset
		// 260/3 ≈ 86.7.
		int range = GetOffsetRange(bracket.Count*2);
		bracket = deepStep(bracket);
		// Line height shrinks as blocks are added. For example, 1 block gives 40/4 = 10.
		scale = 40f / (bracket.Count+3);

		Debug.Log("range="+range);
		Debug.Log("max="+max);

		float offset = GetOffset(max, range);
		int i=0;
		int j=0;
		int k=0;

		GameObject box;
		UILabel label;
		GameObject rbox;
		ThumbItem thumb;

		foreach(List<IList> block in bracket) {
			j = 0;
			// Each block is four offsets wide. GetDX moves a block holding a single group over by
			// half an offset so it stays centred.
			float x = GetDX(i * (offset*4), offset, block);
			Debug.Log("a");
			List<bool> sei_battles = new List<bool>();
			foreach(List<IDictionary> group in block) {
				// Group positions are shifted left by max/2 so the bracket centres on x = 0.
				float bx  = GetDX(j * offset * x_dim + x - (max/2), offset, block);
				Debug.Log(bx);
				k = 0;
				bool battles = false;
				foreach(IDictionary data in group) {
					Debug.Log(data["name"].ToString());
					GameObject go1 = Factory.Instance.createGameObject(border, seed, null);
					go1.transform.SetLocalScaleY(scale);
					// A lone entry in a group is shifted by offset/2 so it sits under its group's
					// vertical line.
					float x1 = GetDX(bx + offset * k - x_dim, offset, group);
					go1.transform.SetLocalX(x1);

					thumb = Factory.Instance.createGameObject(this.thumb, seed, null).GetComponent<ThumbItem>();
					thumb.transform.SetLocalScaleXY(0.5f, 0.5f);
					thumb.transform.SetLocalXY(x1 + x_dim, -10);
					thumb.SetUnitItem(data["captain"] as IDictionary);

					label = Factory.Instance.createGameObject(vlabel, seed, null).GetComponent<UILabel>();
					label.transform.SetLocalScaleXY(0.5f, 0.5f);
					label.GetComponent<UILabel>().SetVerticalText(data["name"] as string, 6);
					label.transform.SetLocalXY(x1 + x_dim, -25);

					rbox = Factory.Instance.createGameObject(rborder, seed, null);
					rbox.GetComponent<UIWidget>().depth = 10;
					rbox.transform.SetLocalX(x1);
					rbox.transform.SetLocalScaleY(scale);

					// Only at step 1 do the entrants' own red lines grow in; at later steps they
					// appear at full height right away.
					if(step == 1) {
						steps[0].Add(rbox);
					}

					// Marks the group as containing the entrant who fought. At block level, only
					// the first group's flag (sei_battles[0]) picks the bar direction at step 3.
					if((bool)data["is_battle"]) {
						battles = true;
					}
					k++;
				}

				sei_battles.Add(battles);

				box = Factory.Instance.createGameObject(border, seed, null);
				box.transform.SetLocalScaleY(scale);
				box.transform.SetLocalXY(bx + offset/2 - x_dim, scale * 4);

				// From step 2, the group's upper line is overlaid in red. It is queued to grow
				// only at step 2, as the second phase.
				if(step > 1) {
					rbox = Factory.Instance.createGameObject(rborder, seed, null);
					rbox.GetComponent<UIWidget>().depth = 10;
					rbox.transform.SetLocalXY(bx + offset/2 - x_dim, scale * 4);
					rbox.transform.SetLocalScaleY(scale);
					if(step == 2) {
						steps[1].Add(rbox);
					}
				}

				// A two-entry group gets a connecting bar. From step 2, its red half runs from the
				// left entrant if group[0] fought, else from the right with the opposite rotation.
				if(group.Count == 2) {
					Debug.Log("####"+j);
					box = Factory.Instance.createGameObject(border, seed, null);
					box.transform.SetLocalScaleY(offset/4);
					box.transform.SetLocalRotatinZ(-1);
					box.transform.SetLocalXY(bx-x_dim, scale * 4);

					if(step > 1) {
						rbox = Factory.Instance.createGameObject(rborder, seed, null);
						rbox.GetComponent<UIWidget>().depth = 10;
						if((bool)group[0]["is_battle"]) {
							rbox.transform.SetLocalRotatinZ(-1);
							rbox.transform.SetLocalXY(bx-x_dim, scale * 4);
							rbox.transform.SetLocalScaleY(offset/7.25f);
						} else {
							rbox.transform.SetLocalRotatinZ(1);
							rbox.transform.SetLocalXY(bx + offset + x_dim, scale * 4 - (x_dim*2));
							rbox.transform.SetLocalScaleY(offset/7.25f);
						}
						if(step == 2) {
							steps[0].Add(rbox);
						}
					}
				}

				j++;
			}
			

			// A two-group block gets a second-level vertical line and bar; at step 3 both are
			// overlaid in red, the bar growing first. A one-group block gets only the vertical
			// line, and only when there is more than one block.
			if(block.Count == 2) {
				box = Factory.Instance.createGameObject(border, seed, null);
				box.transform.SetLocalScaleY(scale);
				box.transform.SetLocalXY(offset/2 + offset + x - (max/2) - x_dim, scale * 8);

				box = Factory.Instance.createGameObject(border, seed, null);
				box.transform.SetLocalScaleY(offset/2);
				box.transform.SetLocalRotatinZ(-1);
				box.transform.SetLocalXY(offset/2 + x - (max/2) - x_dim, scale * 8);

				if(step == 3) {
					rbox = Factory.Instance.createGameObject(rborder, seed, null);
					rbox.transform.SetLocalScaleY(scale);
					rbox.transform.SetLocalXY(offset/2 + offset + x - (max/2) - x_dim, scale * 8);
					steps[1].Add(rbox);

					rbox = Factory.Instance.createGameObject(rborder, seed, null);
					rbox.transform.SetLocalScaleY(offset/4);
					if(sei_battles[0]) {
						rbox.transform.SetLocalRotatinZ(-1);
						rbox.transform.SetLocalXY(offset/2 + x - (max/2) - x_dim, scale * 8);
					} else {
						rbox.transform.SetLocalRotatinZ(1);
						rbox.transform.SetLocalXY(offset/2 + offset*2 + x - (max/2) - x_dim, scale * 8 - (x_dim*2));
					}
					steps[0].Add(rbox);
				}
			} else if(bracket.Count > 1) {
				box = Factory.Instance.createGameObject(border, seed, null);
				box.transform.SetLocalScaleY(scale);
				box.transform.SetLocalXY(offset + x - (max/2) - x_dim, scale * 8);

				if(step == 3) {
					rbox = Factory.Instance.createGameObject(rborder, seed, null);
					rbox.transform.SetLocalScaleY(scale);
					rbox.transform.SetLocalXY(offset + x - (max/2) - x_dim, scale * 8);
					steps[1].Add(rbox);
				}
			}

			i++;
		}

		// The top level joining blocks is drawn only when there are at least two blocks. It has no
		// red overlay.
		if(bracket.Count > 1) {
			box = Factory.Instance.createGameObject(border, seed, null);
			box.transform.SetLocalScaleY(scale);
			box.transform.SetLocalXY(-x_dim, scale*12);

			box = Factory.Instance.createGameObject(border, seed, null);
			box.transform.SetLocalScaleY(offset);
			box.transform.SetLocalRotatinZ(-1);
			box.transform.SetLocalXY(-(offset*2)-x_dim, scale * 12);
		}

		SetBattleDeck(this.step);
		StartAnimation();
	}

	/// <summary>
	/// Walks seeds counting battle entries and takes the entry at which the count first equals
	/// step. For example, with seeds battle, non-battle, battle and step 2, the third entry is
	/// taken. If the count never reaches step, seeds[step] is used. The pick fills the deck panel,
	/// whose thumbs are found by each unit's "no".
	/// </summary>
	protected void SetBattleDeck(int step) {
		Debug.Log("step"+step);
		IDictionary data = null;

		int tmp = 0;
		foreach(IDictionary dict in seeds) {
			if((bool)dict["is_battle"]) {
				tmp++;  
			}
			if(tmp == step) {
				data = dict;
				break;
			}
		}

		if(data == null) {
			data = (IDictionary)seeds[step];
		}
		battle_seed = data;
		IList deck1 = GetDeck(data);

		transform.FindLabel("Deck/Label").text = data["name"] as string;
		foreach(IDictionary unit in deck1) {
			ThumbItem thumb = transform.FindGo("Deck/Thumb"+unit["no"].ToString()).GetComponent<ThumbItem>();
			Unit.MergeUnitMaster(unit, "unit_master_id");
			thumb.SetUnitItem(unit);
		}
	}

	/// <summary>
	/// E1 and E2 are moved to x = 320 and made transparent, and Deck is flattened, so the tweens
	/// below can bring them in. Each round's segments are reset to zero height and all grow
	/// together, inserted at time 0 of one flow. Rounds run one after another because the flows are
	/// appended to the chain.
	/// </summary>
	protected void StartAnimation() {
		Vector3 pos = transform.Find("E1").localPosition;
		transform.Find("E1").SetLocalX(320);
		transform.Find("E2").SetLocalX(320);
		transform.Find("Deck").SetLocalScaleXY(1, 0);
		transform.FindWidget("E1").alpha = 0;
		transform.FindWidget("E2").alpha = 0;

		GoTweenChain chain = Factory.GoChain();

		foreach(List<GameObject> round in this.steps) {
			GoTweenFlow flow = new GoTweenFlow();

			foreach(GameObject segment in round) {
				float y = segment.transform.localScale.y;
				segment.transform.SetLocalScaleY(0);

				GoTween tween = new GoTween (segment.transform, 0.8f, Factory.GoC ().vector3YProp ("localScale", y));
				flow.insert(0, tween);
			}


			chain.append(flow);
		}

		GoTween tween1 = new GoTween (transform.Find("E1"), 0.2f, Factory.GoC().localPosition(pos).setEaseType(GoEaseType.QuintOut));
		GoTween tween2 = new GoTween (transform.FindWidget("E1"), 0.3f, Factory.GoC().floatProp("alpha", 1f).setEaseType(GoEaseType.QuintOut));
		GoTween tween3 = new GoTween (transform.Find("Deck"), 0.2f, Factory.GoC().vector3YProp ("localScale", 1));
		GoTweenChain chain2 = new GoTweenChain();
		// Order: 1 s pause, bracket growth, 0.2 s, deck panel unfolds, 1 s, E1 slides back and
		// fades in, 0.5 s, then Playball.
		chain2.appendDelay(1.0f).append(chain).appendDelay(0.2f).append(tween3).appendDelay(1.0f).append(Factory.GoFlow(tween1, tween2, null, null)).appendDelay(0.5f);
		chain2.setOnCompleteHandler(Factory.GoComplete(Playball));
		chain2.play();
	}

	private void Playball() {
		GameObject go2 = transform.FindGo("E2");

		Factory.GoFlow(
			SGTweener.TweenX(go2, 0.2f, 0, GoEaseType.QuadOut, false),
			SGTweener.Fade(go2, 0.3f),
			null, null
		).play();

		// When the Playball sprite animation finishes, PlayballFinish is called with the sprite.
		transform.Find<SSObject>("Playball").Play(PlayballFinish);
	}

	private void PlayballFinish(SsSprite sp) {
		GetComponent<SGDelayOrTap>().Set(0.3f, 0.7f, OnFinish);
	}

	/// <summary>
	/// Even spacing of len slots across max. For example, max 260 with len 4 gives 86.7.
	/// </summary>
	protected float GetOffset(float max, int len) {
		return max / (len-1);
	}

	/// <summary>
	/// Rounds a slot count up to 2, 4 or 8; any count above 4 gives 8.
	/// </summary>
	protected int GetOffsetRange(int len) {
		int range;
		if(len <= 2) {
			range = 2;
		} else if(len <= 4) {
			range = 4;
		} else {
			range = 8;
		}
		return range;
	}

	/// <summary>
	/// Groups matches into blocks. One or two groups form a single block. Otherwise groups are
	/// paired by position, and an odd-position group closes its block alone only when it is past
	/// range/2 and there are fewer groups than range. For example, 3 groups (range 4) give
	/// [g1,g2],[g3], and 4 groups give [g1,g2],[g3,g4].
	/// </summary>
	protected List<IList> deepStep(List<IList> list) {
		List<IList> ret = new List<IList>();


		if(list.Count == 2) {
			ret.Add(list);
			return ret;
		}

		if(list.Count == 1) {
			ret.Add(list);
			return ret;
		}

		bool flag = true;
		List<IList> block = null;
		int range = GetOffsetRange(list.Count);
		int l = list.Count - range;

		int j = 1;

		block = new List<IList>();

		Debug.Log("#### L"+l);
		foreach(IList group in list) {
			block.Add(group);

			if(flag) {
				if(j > range/2 && l < 0) {
					Debug.Log("dic "+block.Count);
					ret.Add(block);
					block = new List<IList>();
				}
			} else {
				Debug.Log("dic "+block.Count);
				ret.Add(block);
				block = new List<IList>();
			}
			flag = !flag;
			j++;
		}
		return ret;
	}

	protected IList GetDeck(IDictionary data) {
		IList deck = (IList)data["deck"];

		foreach(IDictionary d in deck) {
			Unit.MergeUnitMaster(d, "unit_master_id");
		}

		return deck;
	}

	protected List<IDictionary> GetList() {
		List<IDictionary> list = new List<IDictionary>();
		// The player is always the first entry and is marked as a battle entry. Each seed follows,
		// with the first unit of its deck as captain.
		list.Add(GetListData(User.GetTeamName(), Unit.GetCaptain(), false, true, true));
		foreach(IDictionary data in seeds) {
			IList deck1 = (IList)data["deck"];
			IDictionary unit = (IDictionary)deck1[0];
			Unit.MergeUnitMaster(unit, "unit_master_id");

			list.Add(GetListData(data["name"] as string, unit, (bool)data["is_seed"], (bool)data["is_battle"], false, deck1));
		}

		return list;
	}

	/// <summary>
	/// Builds the entry dictionary whose keys Start reads when drawing each slot.
	/// </summary>
	protected IDictionary GetListData(string name, IDictionary captain, bool is_seed, bool is_battle, bool is_user = false, IList deck = null) {
		return new Dictionary<string, object>() {
			{ "is_seed",  is_seed },
			{ "name", name },
			{ "captain", captain},
			{ "is_user", is_user},
			{ "is_battle", is_battle},
			{ "deck", deck}
		};
	}

	/// <summary>
	/// Adds half an offset only when the list has exactly one element, which centres a lone child
	/// under its parent line.
	/// </summary>
	protected float GetDX(float x, float offset, IList list) {
		if(list.Count == 1) {
			x += offset/2;
		}
		return x;
	}

	void OnFinish() {
		int step = getParam<int>("step");
		IList _data = (IList)DataManager.Instance.getMemory("logs");
		IList _drops = (IList)DataManager.Instance.getMemory("drops");

		// Both logs and drops are indexed by step-1. finish is true when this step is the last log
		// entry.
		IDictionary data = (IDictionary)_data[step-1];
		IDictionary drop = null;
		if(_drops[step-1] != null) {
			drop = (IDictionary)_drops[step-1];
		} else {
			drop = null;
		}
		bool finish = (step == _data.Count);

		// The seed is the opponent SetBattleDeck picked by battle count, so the prologue and
		// ending come from the team shown.
		IDictionary seed = battle_seed;
		IList deck1 = (IList)seed["deck"];

		IDictionary unit_data = (IDictionary)deck1[0];

		transform.FindGo("Playball").SetActive(false);

		Debug.Log("prologue="+seed["prologue"].ToString());
		SceneManager.Instance.ChangeTransitionScene("GameScene", 0.5f, SGUtil.Hash(new object[] {
				"type", 1, "data", data, "finish", finish, "step", step, "drop", drop, "prologue_unit", unit_data["unit_master_id"], "prologue", seed["prologue"], "ending", seed["ending"]}),
			false);
	}

	/// <summary>
	/// The last step always shows the "tournament3" sprite, whatever its number; earlier steps use
	/// "tournament" plus the step.
	/// </summary>
	private void SetTournament() {
		IList logs = (IList)DataManager.Instance.getMemory("logs");
		if(logs.Count == this.step) {
			transform.FindSprite("E1/Sprite").spriteName = "tournament3";
		} else {
			transform.FindSprite("E1/Sprite").spriteName = "tournament"+this.step.ToString();
		}
	}
}
