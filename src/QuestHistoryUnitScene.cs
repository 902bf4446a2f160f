/*
 * Shows one unit's entry from a past quest log, using the unit and history passed in by
 * QuestHistoryLogScene.
 */
using UnityEngine;

public class QuestHistoryUnitScene : SceneObject
{
	[SerializeField]
	private ScorebookDetailSubScene scorebook;

	private SBUnitListData unit;

	[SerializeField]
	private UIRoot secondScene;
	
	private GameHistoryListData data;
	
	// Use this for initialization
	void Start ()
	{
		this.is_back_btn = true;
		this.is_hide_footer = true;

		this.unit = this.getParam<SBUnitListData>("unit");
		this.data = this.getParam<GameHistoryListData>("data");

		this.scorebook.Set(this.unit, this.data.log);
		
		this.OnStart();
	}

	private void OnDestroy()
	{
		GameObject.Destroy (this.secondScene.gameObject);
	}

	public override void endMotion()
	{
		base.endMotion ();
		// secondScene is hidden only after the base end motion has run.
		this.secondScene.gameObject.SetActive (false);
	}
}
