/*
 * Lists past quest plays from the "data" parameter and opens the log scene for the one selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestHistoryScene : ListSceneObject<GameHistoryListProvider, GameHistoryListData, GameHistoryListItem> {
		
	// Use this for initialization
	void Start ()
	{
		this.is_back_btn = true;
		// The parameter must be an IList, as passed by QuestAreaScene.OnScoreBook.
		this.provider.Set(this.getParam<IList>("data"));
		this.provider.onSelect = this.onSelect;

		this.OnStart();
	}

	protected override void onSelect(GameHistoryListData data)
	{
		Debug.Log(data.name);
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("QuestHistoryLogScene", SGUtil.Hash(new object[] {"data", data}));
	}
}
