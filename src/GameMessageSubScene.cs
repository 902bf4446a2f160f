/*
 * Shows a unit portrait with a paged message: the text is split on '&' into pages queued in
 * _bodies, the portrait image is loaded, and the panel fades in before the first page plays. When
 * a page finishes, a tap handler is registered. Each tap plays the next page after 0.2 seconds or,
 * once no pages remain, fades the panel out, resets the message, hides the panel and calls the
 * stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using TweenEngine;

public class GameMessageSubScene : MonoBehaviour
{
	SGMessage mes;
	EventDelegate.Callback Callback;
	List<string> _bodies = new List<string>();

	public void Play (string unit_master_id, string message, EventDelegate.Callback callback){
		mes = transform.Find<SGMessage>("Message");
		Callback = callback;

		string[] bodies = message.Split ('&');
		foreach(string b in bodies){
			_bodies.Add (b);
		}

		var ut = transform.FindTexture ("Unit");
		Unit.LoadImg (ut, unit_master_id, () =>
		{
			gameObject.SetActive(true);
			var unit = Unit.GetMaster (unit_master_id);

			GetComponent<UIWidget> ().alpha = 0.0f;

			var flow = Factory.GoFlow (SGTweener.Fade (gameObject, 0.4f, 1.0f));
			flow.setOnCompleteHandler(Factory.GoComplete (() =>
				{
					__PlayMessage();
				}));
			flow.play ();


		});


	}

	void __OnTap() {
		if (_bodies.Count > 0) {
			Invoke ("__PlayMessage", 0.2f);
		} else {
			OnFinish ();
		}
	}

	void __PlayMessage () {
		string b = _bodies [0];
		// Pages are taken from the front, so _bodies holds only the pages not yet shown.
		_bodies.Remove (b);
		mes.SetMessage (LanguageManager.Instance.lang("boss_appearance"), b).Play(Finish);
	}

	void Finish () {
		GetComponent<SGTap> ().Set(__OnTap, true);
	}

  void OnFinish()
  {
    var flow = Factory.GoFlow(SGTweener.Fade(gameObject, 0.4f, 0.0f));
    flow.setOnCompleteHandler(Factory.GoComplete(() =>
      {
        mes.Refresh();
        gameObject.SetActive(false);
        Callback();
      }));
    flow.play();
  }
}
