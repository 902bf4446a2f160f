/*
 * Builds a stacked list of skill-name cut-ins. Activate destroys the previous batch, creates one
 * copy of cutinS per skill, and slides each in from the side set by is_left while pushing earlier
 * copies upward. After a 0.5s hold, all copies fade out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBCutinS : MonoBehaviour {
	public GameObject cutinS;
	List<GameObject> baffa = new List<GameObject>();
	public bool is_left = true;

	// Use this for initialization
	void Start () {
	}

	void Reset(){
		foreach (var item in baffa) {
			Destroy(item);
		}
		baffa = new List<GameObject>();
	}


	public AbstractGoTween Activate(List<string> skills){
		Reset();

		float dt = 0f;
		int num = 0;
		var f1 = Factory.GoFlow ();
		var s1 = new List<GameObject>();

		foreach (var skill in skills) {
			var go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(cutinS, gameObject);
			go.transform.FindLabel ("Label").text = GetSkillName(skill);
			var f2 = Factory.GoChain();
			var dx = is_left ? -150 :150;
			f2.append(SGTweener.FadeInX(go, 0.2f, dx));

			f1.insert(dt, f2);


			if (s1.Count > 0) {
				var n = s1.Count;
				foreach (var s in s1) {
					// The oldest copy gets the largest offset, so with two earlier copies they
					// move to Y 56 and 28.
					f1.insert(dt, SGTweener.TweenY(s, 0.2f, 28f*n));
					n--;
				}
			}

			++num;
			// The step grows with the count, so copies start at 0, 0.3, 0.9 and 1.8s.
			dt += num * 0.3f;


			s1.Add (go);
		}


		var f3 = Factory.GoChain ().append (f1).appendDelay (0.5f);

		var f4 = Factory.GoFlow();
		var c = 0;
		foreach (var s in s1) {
			f4.insert (0.5f, SGTweener.FadeOutY (s, 0.3f, 28f * (s1.Count - c)));
			++c;
		}

		// f4 is started from f3's completion handler and is not part of the returned tween, so
		// waiting on f3 does not wait for the fade-out.
		f3.setOnCompleteHandler(Factory.GoComplete (()=>{
			f4.play ();
		}));

		return f3;
	}

	string GetSkillName(string skill){
		// The key is the first six characters of the skill string, and a shorter string makes
		// Substring throw.
		var active_master_id = skill.Substring (0, 6);
		var master = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.unit_skill_active_master ["id" + active_master_id];
		return master ["name"] as string;
	}

}
