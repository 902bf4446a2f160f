/*
 * Shows the score book for one past quest and opens a unit's detail over it, hiding a second UI
 * root until that detail is closed.
 */
using UnityEngine;

public class QuestHistoryLogScene : SceneObject
{
	[SerializeField]
	private ScorebookSubScene scorebook;

	[SerializeField]
	private UIRoot secondScene;

	private GameHistoryListData data;

	void Start () {
		this.is_back_btn = true;

		this.data =  this.getParam<GameHistoryListData>("data");

		this.scorebook.SetName(User.GetName(), this.data.name);
		this.scorebook.SetData(this.data.log);
		
		this.scorebook.OnSelect = this.OnSelect;
		
		this.OnStart();
	}

    private void OnSelect(SBUnitListData data)
    {
		// The same history data goes along with the unit, so the detail scene can read its log.
		SingletonMonoBehaviour<SceneManager>.Instance.attachScene("QuestHistoryUnitScene", SGUtil.Hash(new object[] {"unit", data, "data", this.data}));
		this.secondScene.gameObject.SetActive (false);
    }

	public override void DetachScene ()
	{
		this.secondScene.gameObject.SetActive (true);
	}

	private void OnDestroy()
	{
		// secondScene is destroyed explicitly together with this scene.
		GameObject.Destroy (this.secondScene.gameObject);
	}
}
