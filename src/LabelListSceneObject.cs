/*
 * Base for label menus. Selecting a row switches to the scene name stored at that row's index in
 * scenes, which subclasses fill. SetBadge places a count badge on a row, offset by 100 and scaled
 * to 0.7 by default.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelListSceneObject : ListSceneObject<LabelListProvider, LabelListData, LabelListItem> {
	protected List<string> scenes;

	// Use this for initialization
	void Start () {

        OnStart();
        
	}

    override protected void onSelect(LabelListData data) {
        if(SceneManager.is_awake) {
            SingletonMonoBehaviour<SceneManager>.Instance.changeScene(scenes[data.index]);
        }
    }

	protected void SetBadge(int index, int cnt, float dx = 100f, float scale = 0.7f){
		provider.getItem (index).transform.GetComponent<SGBadge> ()
			.SetBadge(cnt).SetXY(dx,0f).SetScale(scale);
	}
}
