using UnityEngine;

/// <summary>
/// The host's line over the prize wheel. The wheel reply brings one line for each moment: jpm1
/// while waiting, jpm2 once the wheel turns, jpm3 when it is stopped and jpm4 with the prize.
/// </summary>
public class JackpotMessage : MonoBehaviour
{
	[SerializeField]
	private UILabel label;

	private string start_message;
	private string stop_message;
	private string finish_message;

	public void SetMessage(string jpm1, string jpm2, string jpm3, string jpm4)
	{
		start_message = jpm2;
		stop_message = jpm3;
		finish_message = jpm4;
		__Show(jpm1);
	}

	public void WheelStart()
	{
		__Show(start_message);
	}

	public void WheelStop()
	{
		__Show(stop_message);
	}

	public void WheelFinish()
	{
		__Show(finish_message);
	}

	private void __Show(string message)
	{
		label.text = message;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE2(SoundManager.SE_LIST.TEXT_MOTION, 0f);
	}
}
