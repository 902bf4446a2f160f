// Stand-in for the SpriteStudio 5 player Script_SpriteStudio_PartsRoot and its Library_SpriteStudio types: a played animation ends on the next frame (the art is missing).
using UnityEngine;

namespace Library_SpriteStudio
{
	public delegate bool FunctionCallBackPlayEnd(GameObject objectControl);

	public class AnimationInformationPlay
	{
		public int FrameEnd;
	}
}

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
	public enum PlayStyle { NO_CHANGE }

	// The animation data is missing: each animation is taken to run from frame 0 to this frame.
	const int PlaceholderFrameEnd = 999;

	public Library_SpriteStudio.AnimationInformationPlay[] ListInformationPlay { get; set; } = { new Library_SpriteStudio.AnimationInformationPlay { FrameEnd = PlaceholderFrameEnd } };
	public Material[] TableMaterial { get; set; } = new Material[0];
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;
	public bool FlagHideForce;
	public int OffsetFrameStart;
	// 0 plays for ever.
	public int PlayTimes;
	public int FrameNoNow;

	int animationNo;
	bool playing, paused;
	float playTime;

	// No below 0 keeps the current animation, frameInitial below 0 starts from the start offset.
	public void AnimationPlay(int no, int timesPlay, int frameInitial, float rateTime, PlayStyle style, string labelStart = "")
	{
		if (no >= 0) animationNo = no;
		PlayTimes = timesPlay;
		FrameNoNow = frameInitial >= 0 ? frameInitial : OffsetFrameStart;
		playing = true;
		paused = false;
		playTime = Time.time;
	}

	public void AnimationStop()
	{
		playing = false;
	}

	public void AnimationPause(bool flagSwitch)
	{
		paused = flagSwitch;
	}

	public bool AnimationCheckPause()
	{
		return paused;
	}

	// The names of the missing animations are unknown.
	public int AnimationGetIndexNo(string name)
	{
		return -1;
	}

	void Update()
	{
		if (!playing || paused || PlayTimes == 0 || Time.time <= playTime) return;
		playing = false;
		FrameNoNow = ListInformationPlay[animationNo < ListInformationPlay.Length ? animationNo : 0].FrameEnd;
		if (FunctionPlayEnd != null) FunctionPlayEnd(gameObject);
	}
}
