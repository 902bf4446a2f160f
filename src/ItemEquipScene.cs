/*
 * Lists items for equipping, and shows the NoList object when the provider's list starts out
 * empty.
 */
using UnityEngine;

public class ItemEquipScene : ListSceneObject<ItemEquipListProvider, ItemEquipListData, ItemEquipListItem> {
    [SerializeField]
    private GameObject NoList;

	// Use this for initialization
	void Awake () {

		OnAwake ();
	}
	
	// Use this for initialization
	void Start () {
        is_back_btn = true;

        OnStart();

		provider.InitList (0, 0);

        if(provider.data_list.Count == 0) {
            NoList.SetActive(true);
        }
	}

	/// <summary>
	/// While sell mode is on, back only leaves that mode and returns false, so the scene stays.
	/// </summary>
	public override bool backScene () {
		if(provider.sell_mode) {
			provider.ChangeMode ();
            return false;
        }

        return base.backScene();
	}
}
