using UnityEngine;

/// <summary>
/// One part of the prologue ("Port", then "Ground"): it plays its SpriteStudio animation once and
/// then calls back, once only, so that PrologueScene moves on to the next part.
/// </summary>
public class PrologueSubScene : MonoBehaviour
{
	[SerializeField]
	private PrologueController controller;

	private EventDelegate.Callback on_finish;
	private bool is_finished;

	public void Play(EventDelegate.Callback onFinish)
	{
		on_finish = onFinish;
		is_finished = false;
		controller.ss.FunctionPlayEnd = __PlayEnd;
		// Animation 0, played one time from frame 0.
		controller.ss.AnimationPlay(0, 1, 0, 1.0f, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE);
	}

	private bool __PlayEnd(GameObject obj)
	{
		if (is_finished)
		{
			return true;
		}
		is_finished = true;
		on_finish();
		return true;
	}
}
