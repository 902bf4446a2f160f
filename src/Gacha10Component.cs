using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Result of a ten-unit draw: the drawn units as thumbnails that pop in one after another. After
/// a tap (or a short wait) every unit not seen before opens its detail page in turn, the way a
/// single draw does; when none is left the motion scene moves on.
/// </summary>
public class Gacha10Component : MonoBehaviour
{
	[SerializeField]
	private GameObject thumbitem;
	[SerializeField]
	private GameObject grid;

	private IList units;
	private int cursor = 0;
	private List<GameObject> thumbs = new List<GameObject>();
	private bool is_played = false;
	private int max_rhea = 0;

	/// <summary>
	/// units is the draw reply's gacha_units; each entry holds the unit_master_id drawn. The
	/// thumbnails stay at scale 0 until Play.
	/// </summary>
	public void Init(IList units)
	{
		this.units = units;
		cursor = 0;
		int n = 0;
		foreach (IDictionary unit in units)
		{
			IDictionary master = Unit.GetMaster(unit["unit_master_id"].ToString());
			ThumbItem thumb = SingletonMonoBehaviour<Factory>.Instance.createGameObject(thumbitem, grid, "Unit" + n.ToString()).GetComponent<ThumbItem>();
			thumb.SetUnitItem(master, true);
			max_rhea = System.Math.Max(max_rhea, (int)master["rhea"]);
			// Two rows of five.
			thumb.transform.SetLocalXY(-120f + 60f * (n % 5), 40f - 80f * (n / 5));
			thumb.transform.SetLocalScaleXY(0f, 0f);
			thumbs.Add(thumb.gameObject);
			n++;
		}
	}

	public void Play()
	{
		if (is_played)
		{
			return;
		}
		is_played = true;
		gameObject.SetActive(true);

		GoTweenChain chain = Factory.GoChain();
		foreach (GameObject go in thumbs)
		{
			chain.append(SGTweener.Scale(go, 0.15f, 1f, GoEaseType.BackOut));
			chain.appendDelay(0.05f);
		}
		chain.setOnCompleteHandler(Factory.GoComplete(() =>
		{
			// As for a single draw, the get sound is kept for rarity 4 and above.
			if (max_rhea >= 4)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.GACHA_GET, 0f);
			}
			GetComponent<SGDelayOrTap>().Set(0.5f, 3.0f, () => Next(null));
		}));
		chain.play();
	}

	/// <summary>
	/// The next drawn unit that is not in the unit score yet, as detail data, or null when none is
	/// left. Each unit is looked at once; a unit drawn twice is new only the first time, because
	/// its detail page records it.
	/// </summary>
	public IDictionary PopNewData()
	{
		if (units == null)
		{
			return null;
		}
		while (cursor < units.Count)
		{
			IDictionary unit = (IDictionary)units[cursor];
			cursor++;
			string master_id = unit["unit_master_id"].ToString();
			if (!Score.Exist(Score.UNIT, master_id))
			{
				return Unit.CreateDetailData(master_id, true);
			}
		}
		return null;
	}

	/// <summary>
	/// Opens the detail page of the next new unit over the motion scene; the scene calls this
	/// again when that page is closed. With no new unit left the scene's Next leaves.
	/// </summary>
	public void Next(AbstractGoTween gt)
	{
		IDictionary data = PopNewData();
		if (data != null)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.AttachFadeScene("UnitDetailScene", 0.3f, SGUtil.Hash("data", data));
			return;
		}
		GachaMotionScene scene = (GachaMotionScene)SingletonMonoBehaviour<SceneManager>.Instance.CurrentScene();
		scene.Next();
	}
}
