/*
 * Shows a skill cut-in banner for either side. Awake makes two BBCutinItem copies of Item and
 * hides everything; the left copy serves turn true and the right serves turn false. Cutin
 * positions and fills one item and returns a chain of its Begin, Wait and Finish tweens. Finish
 * returns a flow that fades out any item still playing and the whole object. is_playing is true
 * from Cutin until Finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBCutin : MonoBehaviour
{
	public GameObject Item;

	BBCutinItem left, right;

	public bool is_playing;

	void Awake()
	{
		left = SingletonMonoBehaviour<Factory>.Instance.createGameObject(Item, gameObject).GetComponent<BBCutinItem>();
		right = SingletonMonoBehaviour<Factory>.Instance.createGameObject(Item, gameObject).GetComponent<BBCutinItem>();

		gameObject.SetActive(false);
		left.gameObject.SetActive(false);
		right.gameObject.SetActive(false);
	}

	void Start ()
	{

	}

	public GoTweenChain Cutin(bool turn, string master_id, string skill)
	{
		is_playing = true;
		gameObject.SetActive(true);

		BBCutinItem item = turn ? left : right;
		// The left banner sits 120 below the centre and the right 120 above.
		item.transform.SetLocalY( turn ? -120 : 120, false);
		item.gameObject.SetActive(true);

		item.Init(turn);
		item.SetText(GetSkillName(skill));
		item.SetTexture(master_id);

		GoTweenChain c = Factory.GoChain();

		// The returned chain runs the item's entry, hold and exit in that order.
		c.append(item.Begin()).append(item.Wait());
		c.append(item.Finish());

		return c;
	}

	public GoTweenFlow Finish()
	{
		is_playing = false;
		GoTweenFlow flow = Factory.GoFlow();

		if(left.IsPlaying()) {
			flow.insert(0f, __FadeOut(true));
		}
		if(right.IsPlaying()) {
			flow.insert(0f, __FadeOut(false));
		}

		flow.insert(0f, SGTweener.Fade(gameObject, 0.2f, 0f));

		return flow;
	}

	AbstractGoTween __FadeOut(bool turn)
	{
		BBCutinItem item = turn ? left : right;
		return item.Finish();
	}

	/// <summary>
	/// Before the scene manager is awake a placeholder name is returned, so no master data is read.
	/// </summary>
	string GetSkillName(string skill)
	{
		if(!SceneManager.is_awake){
			return "aaaa";
		}
		// The skill string must have at least six characters; those six, prefixed with "id", form
		// the key into the active skill master.
		string skill_id = skill.Substring(0,6);
		IDictionary iskill = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.unit_skill_active_master["id"+skill_id];
		return iskill["name"] as string;
	}

	void onComplete()
	{
		gameObject.SetActive(false);
	}
}
