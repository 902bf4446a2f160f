using UnityEngine;

/// <summary>
/// Scene with no behaviour beyond the shared OnStart start-up.
/// </summary>
public class WorkScene : SceneObject
{
	// Use this for initialization
	void Start () {
		OnStart();
	}

	public void OnRegist()
	{

	}
}
