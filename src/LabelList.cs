/*
 * Label rows whose text may start with an emoticon tag, which is shown as a sprite left of the
 * text, plus sub and rest labels and an optional background sprite.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SolvoVan;

public class LabelListData : ListData
{
	public string text;
	public IDictionary data;
	public string sub = string.Empty;
	public string rest = string.Empty;
	public string bg = string.Empty;

	public LabelListData()
	{
	}
}

public class LabelListItem : ListItem<LabelListData>
{
	void Start ()
	{
	}

	public override void update()
	{
		string txt = data.text;
		UILabel label = transform.FindLabel("Label");
		if( txt.IndexOf("[em") > -1 ) {
			// Tag layout: the three characters after "[em" name the sprite and the text starts at
			// position 7, e.g. "[em012]Hi" gives sprite em012 and text "Hi".
			string num = txt.Substring(3 ,3);
			txt = txt.Substring( 7 );
			UISprite emo = label.transform.FindSprite("Emo");
			// The label is shifted only when the sprite turns on, so repeated updates do not shift
			// it again.
			if( ! emo.gameObject.activeSelf) {
				emo.gameObject.SetActive(true);
				emo.transform.SetLocalX( - (label.fontSize + label.spacingX) * txt.Length /2 - emo.width / 2 );
				label.transform.SetLocalX(label.fontSize * label.transform.localScale.x - 8, true);
			}
			emo.spriteName = "em" + num;
		} else {
			// A reused row that showed a tag hides its sprite and moves its label back.
			UISprite emo = label.transform.FindSprite("Emo");
			if( emo.gameObject.activeSelf ) {
				emo.gameObject.SetActive(false);
				label.transform.SetLocalX( - (label.fontSize * label.transform.localScale.x - 8), true);
			}
		}
		label.text = txt;
		transform.FindLabel("SubLabel").text = data.sub;
		transform.FindLabel("RestLabel").text = data.rest;

		// An empty bg leaves the renderer's own background sprite.
		if( data.bg != string.Empty ) {
			UISprite bg = transform.FindSprite("Bg");
			bg.spriteName = data.bg;
		}
	}

}
